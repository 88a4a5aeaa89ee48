// Stand-in for MahApps.Metro, which NuGet does not serve here: only the MetroWindow type that the
// dialogs derive from, as a plain WPF window, and the XAML namespace that names it. No theming.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
