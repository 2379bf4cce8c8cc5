using System.Windows.Controls;

namespace GeneralXprActuatorsModule.Mvvm.Views
{
    /// <summary>
    /// Plain view of the XPR EEPROM widgets: one control per property or command of its view model.
    /// </summary>
    public partial class EepromReadWriteView : UserControl
    {
        public EepromReadWriteView()
        {
            InitializeComponent();
        }
    }
}
