// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls.RadWindow), which can't be had here:
// a plain WPF Window, so that Views/Logi.xaml can have it as its root and ShowDialog works.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadWindow : Window
    {
    }
}
