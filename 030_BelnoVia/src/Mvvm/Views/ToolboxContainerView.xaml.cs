/*
 * Clicking the tab toggles the properties dock panel between collapsed and visible and flips the
 * arrow icon to match.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;

namespace BelnoVia.Mvvm.Views;

public partial class ToolboxContainerView : UserControl
{
    public ToolboxContainerView()
    {
        InitializeComponent();
    }

    private void TabItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Hidden counts as shown here, so a hidden panel is collapsed by the click.
        if (DockPanelProperties.Visibility != Visibility.Collapsed)
        {
            DockPanelProperties.Visibility = Visibility.Collapsed;
            CollapseArrowProperties.Kind = PackIconKind.ArrowLeft;
        }
        else
        {
            DockPanelProperties.Visibility = Visibility.Visible;
            CollapseArrowProperties.Kind = PackIconKind.ArrowDown;
        }
    }
}
