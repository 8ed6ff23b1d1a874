// Stand-in for the FontAwesome.WPF icon package, which NuGet does not serve here. It draws no
// icon font: the FontAwesome control is a TextBlock that shows the name of its icon, and the
// FontAwesomeIcon enum holds only the icons ValnoRo uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "FontAwesome.WPF")]

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        Play,
        Pause,
        Close,
        Language,
        VolumeDown,
        VolumeOff,
        Expand,
        ArrowLeft
    }

    public class FontAwesome : TextBlock
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(FontAwesomeIcon), typeof(FontAwesome),
            new PropertyMetadata(FontAwesomeIcon.Play, (d, e) => ((FontAwesome)d).Text = e.NewValue.ToString()));

        public FontAwesome()
        {
            Text = Icon.ToString();
        }

        public FontAwesomeIcon Icon
        {
            get { return (FontAwesomeIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
