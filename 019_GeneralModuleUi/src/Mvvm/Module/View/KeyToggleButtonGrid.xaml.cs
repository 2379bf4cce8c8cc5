/*
 * Uses the same key-plus-value layout as the text box variant, but binds the path set through
 * Value to the toggle button's IsChecked. The named DataContext property therefore needs to hold a
 * bool or a nullable bool.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace GeneralModuleUi.Mvvm.Module.View
{
    public partial class KeyToggleButtonGrid : UserControl
    {
        public KeyToggleButtonGrid()
        {
            InitializeComponent();
            Loaded += Control_Loaded;
        }

        /// <summary>
        /// The binding is built at load from the DataContext present at that moment, so a path set
        /// through Value after loading is never applied.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            Binding valueBinding = new Binding(_value)
            {
                Source = DataContext
            };
            ValueLbl.SetBinding(ToggleButton.IsCheckedProperty, valueBinding);
        }

        #region Key

        public static readonly DependencyProperty SetKeyProperty =
            DependencyProperty.Register(nameof(Key), typeof(string), typeof(KeyToggleButtonGrid),
                new PropertyMetadata("", OnKeyChanged));

        public string Key
        {
            get => (string)GetValue(SetKeyProperty);
            set => SetValue(SetKeyProperty, value);
        }

        /// <summary>
        /// Forwards dependency property changes to the instance, so the key label text follows Key.
        /// </summary>
        private static void OnKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KeyToggleButtonGrid control = d as KeyToggleButtonGrid;
            control.OnKeyChanged(e);
        }

        private void OnKeyChanged(DependencyPropertyChangedEventArgs e)
        {
            KeyLbl.Content = e.NewValue.ToString();
        }

        #endregion

        private string _value;

        public string Value
        {
            set => _value = value;
        }
    }
}
