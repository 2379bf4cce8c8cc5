namespace NormeRex.ExcelAddins.MyCurveFits.Views
{
    /// <summary>
    /// Interaction logic for ExcelAddinInformationWindow.xaml
    /// </summary>
    public partial class ExcelAddinInformationWindow
    {
        /// <summary>
        /// Buttons are declared in XAML with no click handlers attached here.
        /// </summary>
        public ExcelAddinInformationWindow()
        {
            // Must run before any named button field is accessed.
            InitializeComponent();
        }
    }
}
