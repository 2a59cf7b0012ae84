/*
 * Checks the column-mapping view model without WPF. An uninitialized view model with TYP set to FS
 * gets its mapping from the private UstawMapowanie, and MyConverter offers the sheet's headers as
 * standard values. Each test assigns the static column list right before it is used, because that
 * list is shared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using i_ImpDokExlNexo.Models;
using i_ImpDokExlNexo.ViewModel;
using Xunit;

namespace i_ImpDokExlNexo.Tests
{
    /// <summary>The mapping dialog's steps that run without WPF. Both read the static ListaKolumn.</summary>
    public class MapowanieTests
    {
        [Fact]
        public void AutoMapowanie_FS_WypelniaMapowanieSprzedazy()
        {
            // Built without a constructor: they take the RadPropertyGrid and read the file.
            var vm = (PageSelectProperty_ViewModel)RuntimeHelpers.GetUninitializedObject(typeof(PageSelectProperty_ViewModel));
            // TYP is a non-public instance property, so it is set by reflection; FS must produce a
            // PropertySprzedaz.
            typeof(PageSelectProperty_ViewModel).GetProperty("TYP", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, TypDokumentu.FS);
            PageSelectProperty_ViewModel.ListaKolumn = new List<string> { "", "Numer", "Nabywca", "Nazwa", "Ilość", "Cena netto", "Stawka VAT" };

            Prywatne.Wywolaj(typeof(PageSelectProperty_ViewModel), vm, "UstawMapowanie");

            var m = Assert.IsType<PropertySprzedaz>(vm.PropertyObject);
            Assert.Equal(("Numer", "Nabywca", "Nazwa", "Ilość", "Cena netto", "Stawka VAT"),
                (m.Numer, m.Nabywca, m.Nazwa, m.Ilosc, m.CenaNetto, m.StawkaVAT));
            // No header is named Symbol, so that field stays unmapped (null), while "Ilość" and
            // "Cena netto" still reach Ilosc and CenaNetto.
            Assert.Null(m.Symbol);
        }

        [Fact]
        public void Konwerter_KolumnyArkuszaJakoJedyneWartosci()
        {
            PageSelectProperty_ViewModel.ListaKolumn = new List<string> { "", "Numer", "Ilość" };
            MyConverter konwerter = new MyConverter();

            Assert.True(konwerter.GetStandardValuesSupported(null));
            // Exclusive values make RadPropertyGrid's ComboBox non-editable (IsEditable =
            // !exclusive), so only sheet columns can be picked.
            Assert.True(konwerter.GetStandardValuesExclusive(null));
            Assert.Equal(new[] { "", "Numer", "Ilość" }, konwerter.GetStandardValues(null).Cast<string>());
        }
    }
}
