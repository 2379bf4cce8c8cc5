/*
 * Main window code-behind: a button toggles an advanced-mode icon between two kinds, and pressing
 * the left mouse button on an element drags the window.
 */
using System.Windows;
using MaterialDesignThemes.Wpf;

namespace BelnoVia.Mvvm.Views;

public partial class MainWindow : Window
{
    /// <summary>
    /// False until the first click; each click flips it and sets the icon for the new state.
    /// </summary>
    private bool _advancedModeClicked;

    public MainWindow()
    {
        InitializeComponent();
    }

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        if (_advancedModeClicked)
        {
            PackIconAdvancedMode.Kind = PackIconKind.Account;
            _advancedModeClicked = false;
        }
        else
        {
            PackIconAdvancedMode.Kind = PackIconKind.AccountChild;
            _advancedModeClicked = true;
        }
    }

    private void UIElement_OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        DragMove();
    }
}
