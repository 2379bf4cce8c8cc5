/*
 * Code-behind for the lens control widget; it switches which controls are enabled or visible in
 * response to user input. The autofocus and autofocus-reset buttons swap places and lock or unlock
 * the manual lens and focus-stepper panels. The lens control toggle gates the autofocus toggle.
 * The lens mode combo box switches the panel between current-based and power-based fields. All
 * state lives in the XAML element properties, and the handlers only change IsEnabled, IsChecked
 * and Visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GenICamDriverModule.Mvvm.Views;

public partial class LensControlWidgetView
{
    public LensControlWidgetView()
    {
        InitializeComponent();
    }

    private void Execute_AutoFocus_Button_Click(object sender, RoutedEventArgs e)
    {
        // While autofocus runs, the manual panels are disabled so they cannot be changed, and the
        // reset button takes the autofocus button's place.
        LensControlDockPanel.IsEnabled = false;
        FocusStepperDockPanel.IsEnabled = false;

        AutoFocusButton.Visibility = Visibility.Collapsed;
        AutoFocusResetButton.Visibility = Visibility.Visible;
    }

    private void Execute_AutoFocusReset_Button_Click(object sender, RoutedEventArgs e)
    {
        // This is the exact inverse of the autofocus click: it re-enables both panels and restores
        // the autofocus button.
        LensControlDockPanel.IsEnabled = true;
        FocusStepperDockPanel.IsEnabled = true;

        AutoFocusButton.Visibility = Visibility.Visible;
        AutoFocusResetButton.Visibility = Visibility.Collapsed;
    }

    private void LensControlToggle_Click(object sender, RoutedEventArgs e)
    {
        // Only an explicit false disables the autofocus toggle; true or an indeterminate null
        // value goes to the else branch, which checks and enables it.
        if (LensControlToggle.IsChecked == false)
        {
            AutoFocusToggle.IsChecked = false;
            AutoFocusToggle.IsEnabled = false;
        }
        else
        {
            AutoFocusToggle.IsChecked = true;
            AutoFocusToggle.IsEnabled = true;
        }
    }

    private void OeLensControlToggle_Click(object sender, RoutedEventArgs e)
    {
    }

    private void OeAutofocusToggle_OnClickToggle_Click(object sender, RoutedEventArgs e)
    {
    }

    private void OeAutoFocusButton_OnClickExecute_AutoFocus_Button_Click(object sender, RoutedEventArgs e)
    {
    }

    private void LensModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged is a routed event, so the handler ignores any that were not raised by a
        // ComboBox.
        if(e.Source is not ComboBox comboBox)
            return;    
        
        // A null selection gives null here, which is not "PowerMode", so it gets the current-mode
        // layout below.
        if (comboBox.SelectedValue?.ToString() == "PowerMode")
        {
            MaxNegativeCurrentLabel.Visibility = Visibility.Collapsed;
            MaxNegativeCurrentDockPanel.Visibility = Visibility.Collapsed;
            PositiveMaxCurrentLabel.Visibility = Visibility.Collapsed;
            PositiveMaxCurrentDockPanel.Visibility = Visibility.Collapsed;
            LensCurrentLabel.Visibility = Visibility.Collapsed;
            LensCurrentDockPanel.Visibility = Visibility.Collapsed;
            ResultingPowerDockPanel.Visibility = Visibility.Collapsed;
            
            // Power mode shows the lens power input, the resulting current readout and the
            // start/stop power fields. Every current-related field and the resulting power readout
            // stay hidden.
            LensPowerLabel.Visibility = Visibility.Visible;
            LensPowerDockPanel.Visibility = Visibility.Visible;
            ResultingCurrentDockPanel.Visibility = Visibility.Visible;

            StartCurrentLabel.Visibility = Visibility.Collapsed;
            StartCurrentDockPanel.Visibility = Visibility.Collapsed;
            StopCurrentLabel.Visibility = Visibility.Collapsed;
            StopCurrentDockPanel.Visibility = Visibility.Collapsed;

            StartPowerLabel.Visibility = Visibility.Visible;
            StartPowerDockPanel.Visibility = Visibility.Visible;
            StopPowerLabel.Visibility = Visibility.Visible;
            StopPowerDockPanel.Visibility = Visibility.Visible;
            return;
        }

        // Any other mode is the mirror image: the current fields and the resulting power readout
        // are visible, and the power fields are hidden.
        MaxNegativeCurrentLabel.Visibility = Visibility.Visible;
        MaxNegativeCurrentDockPanel.Visibility = Visibility.Visible;
        PositiveMaxCurrentLabel.Visibility = Visibility.Visible;
        PositiveMaxCurrentDockPanel.Visibility = Visibility.Visible;
        LensCurrentLabel.Visibility = Visibility.Visible;
        LensCurrentDockPanel.Visibility = Visibility.Visible;
        ResultingPowerDockPanel.Visibility = Visibility.Visible;

        LensPowerLabel.Visibility = Visibility.Collapsed;
        LensPowerDockPanel.Visibility = Visibility.Collapsed;
        ResultingCurrentDockPanel.Visibility = Visibility.Collapsed;

        StartCurrentLabel.Visibility = Visibility.Visible;
        StartCurrentDockPanel.Visibility = Visibility.Visible;
        StopCurrentLabel.Visibility = Visibility.Visible;
        StopCurrentDockPanel.Visibility = Visibility.Visible;

        StartPowerLabel.Visibility = Visibility.Collapsed;
        StartPowerDockPanel.Visibility = Visibility.Collapsed;
        StopPowerLabel.Visibility = Visibility.Collapsed;
        StopPowerDockPanel.Visibility = Visibility.Collapsed;
    }
}
