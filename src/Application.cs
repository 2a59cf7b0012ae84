/*
 * Starts the program: on startup it creates the main window and shows it, with no other startup
 * work.
 */
using i_ImpDokExlNexo.Views;
using System.Windows;

namespace i_ImpDokExlNexo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
        }
    }
}
