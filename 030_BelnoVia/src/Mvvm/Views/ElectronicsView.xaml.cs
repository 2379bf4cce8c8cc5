/*
 * Code-behind for the electronics panel: the constructor binds four static routed commands used by
 * the right-click menu to handlers that each run the matching command on the ElectronicsViewModel
 * in DataContext with a null parameter. It also changes the header label's border colour on hover
 * and opens a context menu on mouse down through OpenContextMenuUtils.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Utils;

namespace BelnoVia.Mvvm.Views;

public partial class ElectronicsView : UserControl
{
    /// <summary>
    /// The command objects are static and shared by every ElectronicsView, while each view adds its
    /// own CommandBindings for them in the constructor.
    /// </summary>
    public static RoutedCommand RenamingCommand = new RoutedCommand();
    public static RoutedCommand DisconnectAllCommand = new RoutedCommand();
    public static RoutedCommand DisconnectCommand = new RoutedCommand();
    public static RoutedCommand ShowPropertiesCommand = new RoutedCommand();


    public ElectronicsView()
    {
        InitializeComponent();
        //Adding the right click menu
        CommandBindings.Add(new CommandBinding(RenamingCommand, ExecuteRenaming));
        CommandBindings.Add(new CommandBinding(DisconnectAllCommand, ExecuteDisconnectAll));
        CommandBindings.Add(new CommandBinding(DisconnectCommand, Disconnect));
        CommandBindings.Add(new CommandBinding(ShowPropertiesCommand, ExecuteShowingProperties));
    }

    private void ExecuteRenaming(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().OpenRenameDialogCommand.Execute(null);
    }

    private void ExecuteShowingProperties(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().ShowPropetiesCommand.Execute(null);
    }

    private void ExecuteDisconnectAll(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().DisconnectAllElectronicsCommand.Execute(null);
    }

    private void Disconnect(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().DisconnectElectronicCommand.Execute(null);
    }

    /// <summary>
    /// A null DataContext makes every handler throw NullReferenceException, and a DataContext of
    /// another type throws InvalidCastException.
    /// </summary>
    private ElectronicsViewModel GetViewModel()
    {
        return ((ElectronicsViewModel)DataContext);
    }

    /// <summary>
    /// Entering paints the border blue; the leave handler puts back the light foreground colour.
    /// </summary>
    private void Label_MouseEnter(object sender, MouseEventArgs e)
    {
        HeaderLabel.BorderBrush = new SolidColorBrush(BelnoViaConstants.VelrolioBlue);
    }

    private void Label_MouseLeave(object sender, MouseEventArgs e)
    {
        HeaderLabel.BorderBrush = new SolidColorBrush(BelnoViaConstants.BodyLightForeground);
    }

    private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Mouse down on the element opens its context menu through the shared helper, the same way
        // as in the product panel.
        OpenContextMenuUtils.OpenContextMenu(sender, e);
    }
}
