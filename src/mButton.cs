/*
 * A Button subclass that registers an attached brush property, which any UIElement can carry
 * through the static set and get methods.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace ValnoRo
{
    public class mButton : Button
    {
        public static readonly DependencyProperty HoverBorderColor =
               DependencyProperty.RegisterAttached("HoverBorderColor", typeof(SolidColorBrush),
               typeof(mButton), new PropertyMetadata());

        public static void SetHoverBorderColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(HoverBorderColor, value);
        }

        public static SolidColorBrush GetHoverBorderColor(UIElement element)
        {
            // An element where the value was never set returns the empty metadata's default, null,
            // which this cast passes through.
            return (SolidColorBrush)element.GetValue(HoverBorderColor);
        }
    }
}
