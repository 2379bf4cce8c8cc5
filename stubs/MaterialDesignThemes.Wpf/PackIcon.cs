// Stands in for MaterialDesignThemes.Wpf.PackIcon and PackIconKind: a small icon, drawn from a geometry chosen
// by Kind in the inherited foreground brush. The shapes are the stand-in's own, in a 24 x 24 box.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Account,
        AccountChild,
        ArrowDown,
        ArrowLeft,
        // The host's toolbox models name these icons as text.
        ArrowDownDropCircle,
        ArrowRightDropCircle,
        ArrowLeftDropCircle,
        ArrowUpDropCircle,
        CameraOutline
    }

    public class PackIcon : FrameworkElement
    {
        private const double Box = 24.0;

        private static readonly Dictionary<PackIconKind, Geometry> Shapes = new Dictionary<PackIconKind, Geometry>
        {
            [PackIconKind.Account] = Shape("M8,8 A4,4 0 1 1 16,8 A4,4 0 1 1 8,8 Z M4,20 C4,15.5 7.5,13.5 12,13.5 C16.5,13.5 20,15.5 20,20 Z"),
            [PackIconKind.AccountChild] = Shape("M9.5,8 A2.5,2.5 0 1 1 14.5,8 A2.5,2.5 0 1 1 9.5,8 Z M7,19 C7,15 9,12.5 12,12.5 C15,12.5 17,15 17,19 Z"),
            [PackIconKind.ArrowDown] = Shape("M11,4 H13 V16 L18.5,10.5 L19.9,11.9 L12,19.8 L4.1,11.9 L5.5,10.5 L11,16 Z"),
            [PackIconKind.ArrowLeft] = Shape("M20,11 V13 H8 L13.5,18.5 L12.1,19.9 L4.2,12 L12.1,4.1 L13.5,5.5 L8,11 Z"),
            [PackIconKind.ArrowDownDropCircle] = Shape("F0 M2,12 A10,10 0 1 1 22,12 A10,10 0 1 1 2,12 Z M7,10 L12,15 L17,10 Z"),
            [PackIconKind.ArrowRightDropCircle] = Shape("F0 M2,12 A10,10 0 1 1 22,12 A10,10 0 1 1 2,12 Z M10,7 L15,12 L10,17 Z"),
            [PackIconKind.ArrowLeftDropCircle] = Shape("F0 M2,12 A10,10 0 1 1 22,12 A10,10 0 1 1 2,12 Z M14,7 L9,12 L14,17 Z"),
            [PackIconKind.ArrowUpDropCircle] = Shape("F0 M2,12 A10,10 0 1 1 22,12 A10,10 0 1 1 2,12 Z M7,14 L12,9 L17,14 Z"),
            [PackIconKind.CameraOutline] = Shape("F0 M4,6 H8 L9.5,4 H14.5 L16,6 H20 A2,2 0 0 1 22,8 V18 A2,2 0 0 1 20,20 H4 A2,2 0 0 1 2,18 V8 A2,2 0 0 1 4,6 Z M4,8 V18 H20 V8 Z M8,13 A4,4 0 1 1 16,13 A4,4 0 1 1 8,13 Z M10,13 A2,2 0 1 0 14,13 A2,2 0 1 0 10,13 Z")
        };

        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(default(PackIconKind), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ForegroundProperty = TextElement.ForegroundProperty.AddOwner(
            typeof(PackIcon),
            new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));

        static PackIcon()
        {
            WidthProperty.OverrideMetadata(typeof(PackIcon), new FrameworkPropertyMetadata(16.0));
            HeightProperty.OverrideMetadata(typeof(PackIcon), new FrameworkPropertyMetadata(16.0));
        }

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        public Brush Foreground
        {
            get => (Brush)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!Shapes.TryGetValue(Kind, out var shape)) return;
            var scale = System.Math.Min(ActualWidth, ActualHeight) / Box;
            drawingContext.PushTransform(new ScaleTransform(scale, scale));
            drawingContext.DrawGeometry(Foreground, null, shape);
            drawingContext.Pop();
        }

        private static Geometry Shape(string data)
        {
            var geometry = Geometry.Parse(data);
            geometry.Freeze();
            return geometry;
        }
    }
}
