/*
 * Builds and saves one goods-received document in the InsERT nexo Sfera model from a group of
 * imported spreadsheet rows. The header, payments and document number come from the first row, and
 * every row, the first one included, becomes one position. Each position is either a found product
 * or a one-off service. A failure inside a row only drops that row's position, while a reservation
 * warning, a failed save or an exception outside the row loop marks every row as skipped. Log
 * entries are collected locally and passed to the logiAktualizuj callback once at the end, and
 * progress is reported through status.
 */
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.Kasa;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Numeracja;
using InsERT.Moria.Sfera;
using NexoHelperClass.Core;
using i_ImpDokExlNexo.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using static i_ImpDokExlNexo.ViewModel.PageChooseFileExcel_ViewModel;
using System.Data;
using Newtonsoft.Json;

namespace i_ImpDokExlNexo.Models
{
    public static partial class OperacjeNexo
    {
        /// <summary>
        /// Saves all rows in dane as one goods-received document. Header fields come only from
        /// dane[0], each row becomes one position, and every row gets its own log entry under its
        /// Lp. With vat false the receipt is the plain one (PZ), which ZapiszPZ saves this way.
        /// </summary>
        private static void ZapiszPZv(List<PropertyClassAll> dane, AktualizujStatus status, AktualizujLogi logiAktualizuj, bool dodawajNowy, bool wymuszaj, bool vat = true)
        {
            // Entries collect here through the whole run and are handed to logiAktualizuj in a
            // single call at the end, on both the success path and the exception path.
            List<LogiZapisu> logi = new List<LogiZapisu>();
            try
            {
                // Every lookup below (warehouses, cash stations, payment forms) and the document
                // factory go through this one shared Sfera handle.
                Uchwyt uchwyt = NexoHelperClass.Core.NexoHelperClass.Sfera;
                // The vat flag only picks the factory method, VAT or plain receipt, and everything
                // after that is the same for both kinds; the using block disposes the document
                // when the block ends.
                using (IPrzyjecieZewnetrzne przyjecieZewnetrzne = vat ? uchwyt.PodajObiektTypu<IPrzyjeciaZewnetrzne>().UtworzPrzyjecieZewnetrzneVAT() : uchwyt.PodajObiektTypu<IPrzyjeciaZewnetrzne>().UtworzPrzyjecieZewnetrzne())
                {
                // Warehouse text is looked up through IMagazyny.Znajdz, and its Dane becomes the
                // header warehouse; an empty cell leaves the document default.
                if (!string.IsNullOrEmpty(dane[0].Magazyn))
                    przyjecieZewnetrzne.Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[0].Magazyn).Dane;
                // The date is assigned only when the text is non-empty and ZamienStringNaDataTime
                // returns true for it, so a cell that fails that check leaves the default date.
                if (!string.IsNullOrEmpty(dane[0].DataOrginalu) && ZamienStringNaDataTime(dane[0].DataOrginalu))
                             przyjecieZewnetrzne.Dane.DataWydaniaWystawienia = Convert.ToDateTime(dane[0].DataOrginalu);
                     // A number is reserved only when dodawajNowy is false and wymuszaj is true;
                     // in every other case the document keeps whatever numbering it gets by
                     // default.
                     if (!dodawajNowy)
                     { 
                         if (wymuszaj)
                         {
                             // Convert.ToInt32 throws on non-numeric text, and that exception
                             // reaches the outer catch, so all rows are logged as critical errors.
                             przyjecieZewnetrzne.ZarezerwujNumer(Convert.ToInt32(dane[0].Numer));
                         }
                         
                     }
                     // An empty warning string is the only way to continue; any text here skips
                     // the whole document and becomes the message on every row's log entry.
                     string ostrzezenia = przyjecieZewnetrzne.SprawdzOstrzezeniaRezerwacji();
                     if (string.IsNullOrEmpty(ostrzezenia))
                     {
                        // One variable is reused for both lookups, and each assignment happens
                        // only when ZnajdzPodmiot returns true, so a name that is not found leaves
                        // that field unchanged.
                        Podmiot kontrahent = null;
                        if (!string.IsNullOrEmpty(dane[0].Sprzedawca))
                        {
                            if (ZnajdzPodmiot(dane[0].Sprzedawca, out kontrahent))
                            przyjecieZewnetrzne.Dane.Podmiot = kontrahent;
                        }
                        if (!string.IsNullOrEmpty(dane[0].Dostawca))
                        {
                            if (ZnajdzPodmiot(dane[0].Dostawca, out kontrahent))
                                przyjecieZewnetrzne.Dane.Dostawca = kontrahent;
                        }
                        
                        // Category, titles, remarks and receiver are copied only from non-empty
                        // cells of the first row; values in later rows are ignored for the header.
                        if (!string.IsNullOrEmpty(dane[0].Kategoria))
                            przyjecieZewnetrzne.Dane.KategoriaDokumentu = ZnajdzKategorie(dane[0].Kategoria);
                        if (!string.IsNullOrEmpty(dane[0].Tytul))
                            przyjecieZewnetrzne.Dane.Tytul = dane[0].Tytul;
                        if (!string.IsNullOrEmpty(dane[0].Podtytul))
                            przyjecieZewnetrzne.Dane.Podtytul = dane[0].Podtytul;
                        if (!string.IsNullOrEmpty(dane[0].Uwagi))
                            przyjecieZewnetrzne.Dane.Uwagi = dane[0].Uwagi;
                        if (!string.IsNullOrEmpty(dane[0].Stanowisko))                        
                            przyjecieZewnetrzne.Dane.StanowiskoKasowe = uchwyt.PodajObiektTypu<IStanowiskaKasowe>().Dane.Wszystkie().ToList().Where(x => x.Symbol == dane[0].Stanowisko).ToList().FirstOrDefault();                        
                        if (!string.IsNullOrEmpty(dane[0].Odebral))
                            przyjecieZewnetrzne.Dane.Odebral = dane[0].Odebral;
                        // Each iteration has its own try, so a failing row is logged and the loop
                        // moves on to the next one.
                        for (int i = 0; i < dane.Count; i++)
                        {
                            PozycjaDokumentu pozycja = null;
                            try
                            {
                                Asortyment asortyment = null;
                                if (!string.IsNullOrEmpty(dane[i].Symbol))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].Symbol, NexoRozpoznajTowarPo.Symbol);
                                // Symbol is always tried first. After that, supplier symbol,
                                // barcode and name are searched in that order, each one that is
                                // filled, until one finds the product.
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].SymbolUDostawcy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].SymbolUDostawcy, NexoRozpoznajTowarPo.SymbolDostawcy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].KodKreskowy))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].KodKreskowy, NexoRozpoznajTowarPo.KodKreskowy);
                                if (asortyment == null && !string.IsNullOrEmpty(dane[i].NazwaProduktu))
                                    asortyment = NexoHelperClass.Core.NexoHelperClass.Asortyment_Szukaj(dane[i].NazwaProduktu, NexoRozpoznajTowarPo.Nazwa);
                                // Quantity is parsed before the product is known, so bad quantity
                                // text throws into the per-row catch even for a row that would
                                // become a service.
                                decimal ilosc = ZamienStringNaDecimal(dane[i].Ilosc);
                                JednostkaMiaryAsortymentu jm = null;
                                if (!string.IsNullOrEmpty(dane[i].JM))
                                    jm = ZnajdzJednostkeMiaryAsortymentu(dane[i].JM);
                                if (asortyment != null)
                                {
                                    // A unit found from the JM cell takes precedence; otherwise
                                    // the product's sales unit is used.
                                    pozycja = przyjecieZewnetrzne.Pozycje.Dodaj(asortyment, ilosc, jm != null ? jm : asortyment.JednostkaSprzedazy);
                                    if (!string.IsNullOrEmpty(dane[i].OpisPozycji))
                                        pozycja.Opis = dane[i].OpisPozycji;
                                    if (!string.IsNullOrEmpty(dane[i].MagazynPozycji))
                                        pozycja.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Znajdz(dane[i].MagazynPozycji).Dane;
                                    // When both prices are filled, gross is assigned after net.
                                    if (!string.IsNullOrEmpty(dane[i].CenaNetto))
                                        pozycja.Cena.NettoPoRabacie = ZamienStringNaDecimal(dane[i].CenaNetto);
                                    if (!string.IsNullOrEmpty(dane[i].CenaBrutto))
                                        pozycja.Cena.BruttoPoRabacie = ZamienStringNaDecimal(dane[i].CenaBrutto);
                                    if (!string.IsNullOrEmpty(dane[i].RabatProcentowy))
                                    {
                                        decimal rabatProcentowy = ZamienStringNaDecimal(dane[i].RabatProcentowy);
                                        // Values above 1 are read as percentages and values up to
                                        // 1 as fractions: 15 becomes 0.15, while 0.15 and 1 are
                                        // kept as they are.
                                        pozycja.Cena.RabatProcent = rabatProcentowy > 1 ? rabatProcentowy / 100 : rabatProcentowy;
                                    }
                                    if (!string.IsNullOrEmpty(dane[i].StawkaVAT))
                                        pozycja.StawkaVat = ZnajdzStawkeVAT(dane[i].StawkaVAT);
                                    // A delivery code sends the whole position quantity to that
                                    // one delivery: the split is started on the position, every
                                    // split line is set to zero, and then the line whose
                                    // KodDostawy matches gets the full quantity.
                                    if (!string.IsNullOrEmpty(dane[i].KodDostawy))
                                    {
                                        var dokumentZRozbiciem = (IDokumentZRozbiciem)przyjecieZewnetrzne;
                                        var rozbicie = dokumentZRozbiciem.RozpocznijRozbicie(pozycja) as IRozbiciePozycjiRozchodowe;
                                        var pozRozbicia = rozbicie.Pozycje.ToList();
                                        for(int r=0;r<pozRozbicia.Count; r++)
                                        {
                                            rozbicie.Pozycje.ToList()[r].Ilosc = 0;
                                        }
                                        (rozbicie.Pozycje.Where(p => p.KodDostawy == dane[i].KodDostawy).FirstOrDefault() ?? throw new Exception("Brak dostawy o kodzie " + dane[i].KodDostawy)).Ilosc = ilosc;
                                        rozbicie.ZakonczRozbicie();
                                    }
                                }
                                else
                                {
                                    // A row whose product was not found by any key becomes a
                                    // one-off service named after NazwaProduktu; without a name it
                                    // is labelled by Lp, for example Lp 5 gives "Usługa
                                    // jednorazowa dla pozycji 5 z Excel".
                                    przyjecieZewnetrzne.Pozycje.DodajUslugeJednorazowa(string.IsNullOrEmpty(dane[i].NazwaProduktu) ? $"Usługa jednorazowa dla pozycji {dane[i].Lp} z Excel" : dane[i].NazwaProduktu, ilosc, dane[i].JM, dane[i].OpisPozycji);
                                }
                            }
                            catch(Exception e)
                            {
                                // A position already added for this row is taken off again.
                                if (pozycja != null)
                                    przyjecieZewnetrzne.Pozycje.Usun(pozycja);
                                // The log entry carries the exception message under the row's Lp,
                                // so rows that fail still appear in the log even when the document
                                // itself is saved.
                                LogiZapisu blad = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = string.Format(" Błąd dodawania asortymentu do pozycji: {0}", e.Message)
                                };
                                logi.Add(blad);
                            }
                        }                        
                        // Holds the amount actually paid now, and the deferred payment below
                        // subtracts it; it stays 0 unless an immediate payment is added with an
                        // amount.
                        decimal zaplaconoTeraz = 0;
                        if (!string.IsNullOrEmpty(dane[0].PlatneTeraz))
                        {
                            // The payment form is matched by name without regard to case, through
                            // ToLower on both sides; with no match no immediate payment is added.
                            var formaPlatnosci = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == dane[0].PlatneTeraz.ToLower()).FirstOrDefault();
                            decimal kwotaPlatne = 0;
                            // A PlatneTerazKwota that fails to parse is swallowed and leaves the
                            // amount at 0, which leads to the payment being added without an
                            // amount.
                            try
                            {
                                kwotaPlatne =  ZamienStringNaDecimal(dane[0].PlatneTerazKwota);
                            }
                            catch
                            { }
                            // The assignment inside the argument records the paid amount in
                            // zaplaconoTeraz at the same moment the payment is added.
                            if (formaPlatnosci != null && kwotaPlatne > 0)                                
                                    przyjecieZewnetrzne.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci, zaplaconoTeraz = kwotaPlatne);
                                
                            else if (formaPlatnosci != null)
                                    przyjecieZewnetrzne.Platnosci.DodajPlatnoscNatychmiastowa(formaPlatnosci);
                                
                        }
                        if (!string.IsNullOrEmpty(dane[0].Odroczone))
                        {
                            var formaPlatnosci = uchwyt.PodajObiektTypu<IFormyPlatnosci>().Dane.Wszystkie().ToList().Where(x => x.Nazwa.ToLower() == dane[0].Odroczone.ToLower()).FirstOrDefault();

                            // Positions are grouped by VAT rate, and each group's tax is computed
                            // from the group's net total rather than per position.
                            var grupyWgStawek = przyjecieZewnetrzne.Dane.Pozycje.GroupBy(x => x.StawkaVat);

                            // Each group is rounded to two places before the groups are summed;
                            // for example, a group with net 100 and Stawka 0.23 gives 123.00, and
                            // a second group with net 50 and Stawka 0.08 gives 54.00, so the total
                            // is 177.00.
                            decimal kwotaOdroczona = grupyWgStawek.Sum(grupa =>
                            {
                                decimal sumaNettoPoRabacie = grupa.Sum(pozycja => pozycja.Wartosc.NettoPoRabacie);
                                decimal podatek = sumaNettoPoRabacie * grupa.Key.Stawka; // Kalkulacja podatku
                                return Math.Round(sumaNettoPoRabacie + podatek, 2);  // Zaokrąglenie do 2 miejsc
                            });
                            // No deferred payment for an unknown form, as for the immediate one. It
                            // pays what the immediate payment leaves to pay.
                            if (formaPlatnosci != null)
                                przyjecieZewnetrzne.Platnosci.DodajPlatnoscOdroczona(formaPlatnosci, kwotaOdroczona - zaplaconoTeraz);
                        }
                        // With neither payment cell filled, the default cash form in PLN is added
                        // as an immediate payment with no amount given.
                        if (string.IsNullOrEmpty(dane[0].PlatneTeraz) && string.IsNullOrEmpty(dane[0].Odroczone))
                        {
                            var domyslnaGotowka=uchwyt.PodajObiektTypu<IFormyPlatnosci>().DaneDomyslne.GotowkaPLN;
                            przyjecieZewnetrzne.Platnosci.DodajPlatnoscNatychmiastowa(domyslnaGotowka);
                        }

                        // Zapisz returning false is treated as a failed save and does not throw;
                        // the error text is printed by WypiszBledy and then read back through
                        // Rozszerzenia.getBledy.
                        if (!przyjecieZewnetrzne.Zapisz())
                        {
                            przyjecieZewnetrzne.WypiszBledy();
                            string bledy=Rozszerzenia.getBledy();
                            // The same collected error text is logged against every row, because
                            // the document is saved as a whole.
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu blad = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", bledy)
                                };
                                logi.Add(blad);
                            }
                            // Class-wide counters are increased by the row count, so one document
                            // adds all of its rows either to the skipped total or to the loaded
                            // total.
                            iIlePominieto += dane.Count;
                        }
                        else
                        {                            
                            // On success every row is logged with the document's full internal
                            // signature, even a row whose own position failed earlier and was
                            // already logged as an error.
                            for (int i = 0; i < dane.Count; i++)
                            {
                                LogiZapisu log = new LogiZapisu()
                                {
                                    LP = dane[i].Lp,
                                    Komunikat = string.Format(" Zapis dokumentu {0} poprawny", przyjecieZewnetrzne.Dane.NumerWewnetrzny.PelnaSygnatura)
                                };
                                logi.Add(log);
                            }
                            iIleWczytano+= dane.Count;
                        }
                    }
                    else
                    {
                        // On the warning path the document is disposed here, before the rows are
                        // logged.
                        przyjecieZewnetrzne.Dispose();
                        for (int i = 0; i < dane.Count; i++)
                        {
                            LogiZapisu blad = new LogiZapisu()
                            {
                                LP = dane[i].Lp,
                                Komunikat = string.Format(" Błąd zapisu dokumentu: {0}", ostrzezenia)
                            };
                            logi.Add(blad);
                        }
                        iIlePominieto += dane.Count;
                    }
                    // Progress advances by the whole row count whether the document was saved or
                    // skipped, and also when an exception reaches the outer catch.
                    status(dane.Count);                
                }
            }
            catch (Exception ex)
            {
                // An exception here logs every row as a critical error and counts it as
                // skipped.
                for (int i = 0; i < dane.Count; i++)
                {
                    LogiZapisu blad = new LogiZapisu()
                    {
                        LP = dane[i].Lp,
                        Komunikat = string.Format(" Błąd krytyczny zapisu dokumentu: {0}", ex.Message)
                    };
                    logi.Add(blad);
                }
                iIlePominieto += dane.Count;
                status(dane.Count);
            }
            // This is the single hand-off of all collected entries, reached after both the normal
            // path and the outer catch.
            logiAktualizuj(logi);
        }
    }
}
