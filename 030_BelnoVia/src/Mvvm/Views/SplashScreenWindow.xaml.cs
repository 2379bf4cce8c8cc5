using System.Windows;
using BelnoVia.Mvvm.ViewModel;

namespace BelnoVia.Mvvm.Views
{
    /// <summary>
    ///     Interakční logika pro SplashScreenWindow.xaml
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
        }

        private void SplashScreen_OnLoaded(object sender, RoutedEventArgs e)
        {
            double length = 0.4;
            const int defaultHeight = 469;
            const int defaultWidth = 700;
            // Scales the image so its height is 40% of the primary screen, keeping the 700x469
            // aspect ratio; on a 1080 px screen the ratio is about 0.92, giving roughly 645x432.
            var ratio = SystemParameters.PrimaryScreenHeight * length / defaultHeight;

            Image.Width = ratio * defaultWidth;
            Image.Height = ratio * defaultHeight;

            ((SplashScreenViewModel)DataContext).ToggleCommand.Execute(null);
        }

        // Whichever button closes the splash, the shadow toggled on load is toggled back.
        private void SplashScreen_OnClosed(object sender, EventArgs e) => ((SplashScreenViewModel)DataContext).ToggleCommand.Execute(null);
    }
}
