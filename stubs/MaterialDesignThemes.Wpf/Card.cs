// Stands in for MaterialDesignThemes.Wpf.Card: content on a raised panel with rounded corners.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace MaterialDesignThemes.Wpf
{
    public class Card : ContentControl
    {
        static Card()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.CornerRadiusProperty, new CornerRadius(2));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            border.SetValue(UIElement.EffectProperty, new DropShadowEffect { BlurRadius = 5, ShadowDepth = 1, Opacity = 0.3 });
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var template = new ControlTemplate(typeof(Card)) { VisualTree = border };
            template.Seal();
            TemplateProperty.OverrideMetadata(typeof(Card), new FrameworkPropertyMetadata(template));
            BackgroundProperty.OverrideMetadata(typeof(Card), new FrameworkPropertyMetadata(Brushes.White));
        }
    }
}
