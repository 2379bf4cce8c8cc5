// Stands in for the XAML namespace of MaterialDesignThemes: maps its URI onto the stand-in's controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
