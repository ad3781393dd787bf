// Stand-in for MaterialDesignThemes (not served by NuGet here): the icon shows its kind as
// text, the snackbar is a plain content control, and PaletteHelper recolours the primary brush
// that Themes/Buttons.xaml's raised style paints with.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public class PackIcon : TextBlock
    {
        public string Kind
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    public class Snackbar : ContentControl
    {
    }

    public class PaletteHelper
    {
        static readonly Dictionary<string, Color> Primaries = new Dictionary<string, Color>
        {
            { "blue", Color.FromRgb(0x21, 0x96, 0xF3) },
            { "deeppurple", Color.FromRgb(0x67, 0x3A, 0xB7) },
        };

        /// <summary>
        /// The one brush that every raised button paints with, so a new colour shows at once. The
        /// style binds to it rather than holding it, since a style freezes the values it holds.
        /// </summary>
        public static SolidColorBrush PrimaryBrush { get; } = new SolidColorBrush(Primaries["deeppurple"]);

        public void ReplacePrimaryColor(string name)
        {
            PrimaryBrush.Color = Primaries[name];
        }
    }
}
