/*
 * Code-behind for the camera properties widget; it only loads its XAML components.
 */
using System.Windows.Controls;

namespace GenICamDriverModule.Mvvm.Views;


public partial class CameraPropertiesWidgetView : UserControl
{
    public CameraPropertiesWidgetView()
    {
        InitializeComponent();
    }
}
