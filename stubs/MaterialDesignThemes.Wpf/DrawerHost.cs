// Stands in for MaterialDesignThemes.Wpf.DrawerHost: content with a drawer that slides over its left side;
// CloseDrawerCommand, routed from the focused element up to the host, closes the drawer.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public class DrawerHost : ContentControl
    {
        public static readonly RoutedCommand CloseDrawerCommand = new RoutedCommand(nameof(CloseDrawerCommand), typeof(DrawerHost));

        public static readonly DependencyProperty LeftDrawerContentProperty = DependencyProperty.Register(
            nameof(LeftDrawerContent), typeof(object), typeof(DrawerHost));

        public static readonly DependencyProperty IsLeftDrawerOpenProperty = DependencyProperty.Register(
            nameof(IsLeftDrawerOpen), typeof(bool), typeof(DrawerHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static DrawerHost()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var drawer = new FrameworkElementFactory(typeof(Border));
            drawer.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            drawer.SetValue(Border.BackgroundProperty, Brushes.White);
            drawer.SetBinding(VisibilityProperty, new System.Windows.Data.Binding(nameof(IsLeftDrawerOpen))
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });
            var drawerContent = new FrameworkElementFactory(typeof(ContentPresenter));
            drawerContent.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(LeftDrawerContentProperty));
            drawer.AppendChild(drawerContent);
            grid.AppendChild(drawer);
            var template = new ControlTemplate(typeof(DrawerHost)) { VisualTree = grid };
            template.Seal();
            TemplateProperty.OverrideMetadata(typeof(DrawerHost), new FrameworkPropertyMetadata(template));

            CommandManager.RegisterClassCommandBinding(typeof(DrawerHost), new CommandBinding(CloseDrawerCommand,
                (sender, e) => ((DrawerHost)sender).SetCurrentValue(IsLeftDrawerOpenProperty, false)));
        }

        public object LeftDrawerContent
        {
            get => GetValue(LeftDrawerContentProperty);
            set => SetValue(LeftDrawerContentProperty, value);
        }

        public bool IsLeftDrawerOpen
        {
            get => (bool)GetValue(IsLeftDrawerOpenProperty);
            set => SetValue(IsLeftDrawerOpenProperty, value);
        }
    }
}
