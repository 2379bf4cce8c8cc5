/*
 * A key label next to a read-only value label. The value label's content is bound to the
 * DataContext property named by Value and shown using ValueFormat. Both the path and the format
 * are taken when the control loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace GeneralModuleUi.Mvvm.Module.View
{
    public partial class KeyValueGrid : UserControl
    {
        public KeyValueGrid()
        {
            InitializeComponent();
            Loaded += Control_Loaded;
        }

        /// <summary>
        /// ContentStringFormat is applied after binding. With the default format, a bound double of
        /// 2.5 shows as 2.500, while a string value is shown unchanged.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            Binding valueBinding = new Binding(_value)
            {
                Source = DataContext
            };
            ValueLbl.SetBinding(ContentControl.ContentProperty, valueBinding);
            ValueLbl.ContentStringFormat = ValueFormat;
        }

        #region Key

        public static readonly DependencyProperty SetKeyProperty =
            DependencyProperty.Register(nameof(Key), typeof(string), typeof(KeyValueGrid),
                new PropertyMetadata("", OnKeyChanged));

        public string Key
        {
            get => (string)GetValue(SetKeyProperty);
            set => SetValue(SetKeyProperty, value);
        }

        private static void OnKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KeyValueGrid control = d as KeyValueGrid;
            control?.OnKeyChanged(e);
        }

        private void OnKeyChanged(DependencyPropertyChangedEventArgs e)
        {
            KeyLbl.Content = e.NewValue.ToString();
        }

        #endregion

        private string _value;
        /// <summary>
        /// The default keeps three decimal places. Set ValueFormat before Loaded to change it.
        /// </summary>
        private string _valueFormat = "0.000";

        public string Value
        {
            set => _value = value;
        }

        public string ValueFormat
        {
            get => _valueFormat;
            set => _valueFormat = value;
        }
    }
}
