/*
 * Code-behind for a systems view that maps a routed close-all command onto its view model,
 * outlines a header label while the mouse is over it, and opens context menus on mouse down. The
 * view model is read from DataContext by cast, so any other data context makes the close-all
 * handler throw.
 */
using System.Windows.Input;
using System.Windows.Media;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Utils;

namespace BelnoVia.Mvvm.Views
{
    /// <summary>
    ///     Interaction logic for SystemsView.xaml.
    /// </summary>
    public partial class SystemsView
    {
        public SystemsView()
        {
            this.InitializeComponent();

            // Binds the static routed command to this view, so command sources inside it reach
            // CloseAllWidgets.
            CommandBindings.Add(new CommandBinding(CloseAllCommand, CloseAllWidgets));
        }

        void CloseAllWidgets(object sender, ExecutedRoutedEventArgs e)
        {
            this.GetViewModel().CloseAllCommand.Execute(null);
        }

        private SystemsViewModel GetViewModel()
        {
            return (SystemsViewModel)this.DataContext;
        }

        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            this.HeaderLabel.BorderBrush = new SolidColorBrush(BelnoViaConstants.VelrolioBlue);
        }
        
        private void Label_MouseLeave(object sender, MouseEventArgs e)
        {
            this.HeaderLabel.BorderBrush = new SolidColorBrush(BelnoViaConstants.BodyLightForeground);
        }
        
        /// <summary>
        /// Shared by all instances; each view adds its own binding for it.
        /// </summary>
        public static RoutedCommand CloseAllCommand = new RoutedCommand();
        
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            OpenContextMenuUtils.OpenContextMenu(sender, e);
        }
    }
}
