// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls.RadProgressBar): a plain WPF ProgressBar.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadProgressBar : ProgressBar
    {
    }
}
