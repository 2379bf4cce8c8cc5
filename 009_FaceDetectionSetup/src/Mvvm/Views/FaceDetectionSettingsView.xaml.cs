using System.Windows.Controls;

namespace FaceDetectionSetup.Mvvm.Views;

public partial class FaceDetectionSettingsView : UserControl
{
    /// <summary>
    /// The code-behind only builds the XAML. Lens selection binds to SelectedLensIndex.
    /// </summary>
    public FaceDetectionSettingsView()
    {
        InitializeComponent();
    }
}
