using Telerik.Windows.Controls;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for Logi.xaml
    /// </summary>
    public partial class Logi : RadWindow
    {
        public Logi(string text)
        {
            InitializeComponent();
            // Runs after InitializeComponent, because txtBl is created by that call.
            txtBl.Text = text;
        }
    }
}
