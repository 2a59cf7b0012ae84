using System.Windows;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Each tab holds a Frame that loads its page, and each page builds its own view model.
            InitializeComponent();
        }
    }
}
