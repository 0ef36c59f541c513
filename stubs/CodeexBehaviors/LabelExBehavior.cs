// Small replacement of the codeex XAML library: only the attached properties
// LabelExBehavior.BorderBrush and .BorderThickness that UCPersonalCenter.xaml sets and its template reads.
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://www.codeex.cn/winfx/2006/xaml/presentation/material", "Codeex.Material")]

namespace Codeex.Material
{
    public static class LabelExBehavior
    {
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.RegisterAttached(
            "BorderBrush", typeof(Brush), typeof(LabelExBehavior), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.RegisterAttached(
            "BorderThickness", typeof(Thickness), typeof(LabelExBehavior), new FrameworkPropertyMetadata(new Thickness()));

        public static Brush GetBorderBrush(DependencyObject element) { return (Brush)element.GetValue(BorderBrushProperty); }
        public static void SetBorderBrush(DependencyObject element, Brush value) { element.SetValue(BorderBrushProperty, value); }
        public static Thickness GetBorderThickness(DependencyObject element) { return (Thickness)element.GetValue(BorderThicknessProperty); }
        public static void SetBorderThickness(DependencyObject element, Thickness value) { element.SetValue(BorderThicknessProperty, value); }
    }
}
