using i_ImpDokExlNexo.Models;
using i_ImpDokExlNexo.ViewModel;
using System.Windows;

namespace i_ImpDokExlNexo.Views
{
    /// <summary>
    /// Interaction logic for PropertyMapping.xaml
    /// </summary>
    public partial class PropertyMapping : Window
    {
        private PageSelectProperty_ViewModel vm = null;
        /// <summary>
        /// Maps the columns of the file at sciezka onto a fresh mapping object of the page's type.
        /// A file that can't be read throws out of the view model's constructor to the caller.
        /// </summary>
        public PropertyMapping(string sciezka, object mapowanie, TypDokumentu typ)
        {
            InitializeComponent();
            vm = new PageSelectProperty_ViewModel(mapowanie, sciezka, ref rpg, Zamknij, typ);
            DataContext = vm;
        }
        /// <summary>
        /// Opens the dialog pre-filled from a saved profile, or from the current mapping.
        /// </summary>
        public PropertyMapping(ProfilClass profil)
        {
            InitializeComponent();
            vm = new PageSelectProperty_ViewModel(profil, ref rpg, Zamknij);
            DataContext = vm;
        }
        /// <summary>
        /// The accepted mapping. Read by the caller once the dialog has closed with true.
        /// </summary>
        public object PropertyMap
        {
            get { return vm.PropertyObject; }
        }
        /// <summary>
        /// The view model's close action (Mapuj). Setting DialogResult ends the dialog.
        /// </summary>
        private void Zamknij()
        {
            DialogResult = true;
        }
    }
}
