using System.Data;
using System.Windows;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PodgladMapowania.xaml
    /// </summary>
    public partial class PodgladMapowania : Window
    {
        public PodgladMapowania(DataTable tablica)
        {
            InitializeComponent();
            // The grid binds to the table itself, one column per mapped field. A null table shows
            // an empty grid.
            DataContext = tablica;
        }
    }
}
