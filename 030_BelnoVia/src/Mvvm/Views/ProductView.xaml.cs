/*
 * Code-behind for the product panel, built like the electronics panel: the constructor binds four
 * static routed commands for renaming, refreshing, showing properties and safe removal. Their
 * handlers run the matching ProductViewModel command from DataContext with a null parameter, hover
 * handlers recolour the header label's border, and mouse down opens a context menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Utils;

namespace BelnoVia.Mvvm.Views;

public partial class ProductView : UserControl
{
    public static RoutedCommand RenamingCommand = new RoutedCommand();
    public static RoutedCommand RefreshCommand = new RoutedCommand();
    public static RoutedCommand ShowPropertiesCommand = new RoutedCommand();
    /// <summary>
    /// These command objects are static and shared by all ProductView instances; each instance
    /// binds them to its own handlers in the constructor.
    /// </summary>
    public static RoutedCommand SafeRemoveCommand = new RoutedCommand();


    public ProductView()
    {
        InitializeComponent();

        CommandBindings.Add(new CommandBinding(RenamingCommand, ExecuteRenaming));
        CommandBindings.Add(new CommandBinding(RefreshCommand, ExecuteRefresh));
        CommandBindings.Add(new CommandBinding(ShowPropertiesCommand, ExecuteShowingProperties));
        CommandBindings.Add(new CommandBinding(SafeRemoveCommand, ExecuteSafeRemove));
    }

    private void ExecuteSafeRemove(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().SafeRemoveCommand.Execute(null);
    }

    private void ExecuteRenaming(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().OpenRenameDialogCommand.Execute(null);
    }

    private void ExecuteShowingProperties(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().ShowPropetiesCommand.Execute(null);
    }

    private void ExecuteRefresh(object sender, ExecutedRoutedEventArgs e)
    {
        GetViewModel().RefreshProductCommand.Execute(null);
    }

    /// <summary>
    /// Casts DataContext directly: null makes each handler throw NullReferenceException, and
    /// another type throws InvalidCastException.
    /// </summary>
    private ProductViewModel GetViewModel()
    {
        return ((ProductViewModel)DataContext);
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
        OpenContextMenuUtils.OpenContextMenu(sender, e);
    }
}
