// Stand-in for the nexo Sfera API (namespace InsERT.Moria.DaneDomyslne), which can't be had here:
// the host's own default records that src reads (the cash payment form, the document statuses,
// the document configurations). The stand-in makes them when it makes the service, each a record
// of its own with its own name, and the service holds them among its records.
using System.Collections.Generic;
using InsERT.Moria.ModelDanych;

namespace InsERT.Moria.DaneDomyslne
{
    /// <summary>
    /// Each holder builds its records once, when the holder itself is made, so every service
    /// instance gets records of its own, and two services' GotowkaPLN are different objects. The
    /// statuses holder also puts each status it makes into Wszystkie, in the order its constructor
    /// makes them, and StatusyDokumentow copies that list into its records.
    /// </summary>
    public class DomyslneFormyPlatnosci
    {
        public FormaPlatnosci GotowkaPLN { get; } = new FormaPlatnosci { Nazwa = "Gotówka" };
    }

    public class DomyslneKonfiguracje
    {
        public Konfiguracja PrzychodWewnetrzny { get; } = new Konfiguracja { Symbol = "PW" };
        public Konfiguracja RozchodWewnetrzny { get; } = new Konfiguracja { Symbol = "RW" };
        public Konfiguracja ZamowienieDoDostawcy { get; } = new Konfiguracja { Symbol = "ZD" };
    }

    public class DomyslneStatusyDokumentow
    {
        internal readonly List<StatusDokumentu> Wszystkie = new List<StatusDokumentu>();

        internal DomyslneStatusyDokumentow()
        {
            Sprzedaz_BezWydania = Nowy("Sprzedaż: bez wydania");
            Sprzedaz_CzesciowaRezerwacjaDostawy = Nowy("Sprzedaż: częściowa rezerwacja dostaw");
            Sprzedaz_NiepelneWydanie = Nowy("Sprzedaż: niepełne wydanie");
            Sprzedaz_RezerwowaneDostawy = Nowy("Sprzedaż: rezerwowane dostawy");
            Sprzedaz_Uniewazniona = Nowy("Sprzedaż: unieważniona");
            Sprzedaz_WydanoWykonano = Nowy("Sprzedaż: wydano / wykonano");
            Sprzedaz_OdlozoneWykonanie = Nowy("Sprzedaż: odłożone wykonanie");
            Zakup_BezPrzyjecia = Nowy("Zakup: bez przyjęcia");
            Zakup_PrzyjetoOdebrano = Nowy("Zakup: przyjęto / odebrano");
            Zakup_OdlozoneOdebranie = Nowy("Zakup: odłożone odebranie");
            ZamowienieOdKlienta_Anulowane = Nowy("Zamówienie od klienta: anulowane");
            ZamowienieOdKlienta_BezRezerwacji = Nowy("Zamówienie od klienta: bez rezerwacji");
            ZamowienieOdKlienta_RezerwacjaDostawy = Nowy("Zamówienie od klienta: rezerwacja dostaw");
            ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy = Nowy("Zamówienie od klienta: częściowa rezerwacja dostaw");
            ZamowienieOdKlienta_RezerwacjaStanu = Nowy("Zamówienie od klienta: rezerwacja stanu");
            ZamowienieOdKlienta_Zamkniete = Nowy("Zamówienie od klienta: zamknięte");
            ZlecenieProdukcyjne_DoRealizacji = Nowy("Zlecenie produkcyjne: do realizacji");
            ZlecenieProdukcyjne_PrzyjetyTowar = Nowy("Zlecenie produkcyjne: przyjęty towar");
            ZlecenieProdukcyjne_Uniewazniony = Nowy("Zlecenie produkcyjne: unieważniony");
            ZlecenieProdukcyjne_WydanyTowar = Nowy("Zlecenie produkcyjne: wydany towar");
            WydanieMiedzymagazynowe_CzescioweRezerwowanieDostawy = Nowy("Wydanie międzymagazynowe: częściowe rezerwowanie dostaw");
            WydanieMiedzymagazynowe_RezerwowanieDostawy = Nowy("Wydanie międzymagazynowe: rezerwowanie dostaw");
            WydanieMiedzymagazynowe_WydanoTowar = Nowy("Wydanie międzymagazynowe: wydano towar");
            WydanieMiedzymagazynowe_Odlozone = Nowy("Wydanie międzymagazynowe: odłożone");
        }

        public StatusDokumentu Sprzedaz_BezWydania { get; }
        public StatusDokumentu Sprzedaz_CzesciowaRezerwacjaDostawy { get; }
        public StatusDokumentu Sprzedaz_NiepelneWydanie { get; }
        public StatusDokumentu Sprzedaz_RezerwowaneDostawy { get; }
        public StatusDokumentu Sprzedaz_Uniewazniona { get; }
        public StatusDokumentu Sprzedaz_WydanoWykonano { get; }
        public StatusDokumentu Sprzedaz_OdlozoneWykonanie { get; }
        public StatusDokumentu Zakup_BezPrzyjecia { get; }
        public StatusDokumentu Zakup_PrzyjetoOdebrano { get; }
        public StatusDokumentu Zakup_OdlozoneOdebranie { get; }
        public StatusDokumentu ZamowienieOdKlienta_Anulowane { get; }
        public StatusDokumentu ZamowienieOdKlienta_BezRezerwacji { get; }
        public StatusDokumentu ZamowienieOdKlienta_RezerwacjaDostawy { get; }
        public StatusDokumentu ZamowienieOdKlienta_CzesciowaRezerwacjaDostawy { get; }
        public StatusDokumentu ZamowienieOdKlienta_RezerwacjaStanu { get; }
        public StatusDokumentu ZamowienieOdKlienta_Zamkniete { get; }
        public StatusDokumentu ZlecenieProdukcyjne_DoRealizacji { get; }
        public StatusDokumentu ZlecenieProdukcyjne_PrzyjetyTowar { get; }
        public StatusDokumentu ZlecenieProdukcyjne_Uniewazniony { get; }
        public StatusDokumentu ZlecenieProdukcyjne_WydanyTowar { get; }
        public StatusDokumentu WydanieMiedzymagazynowe_CzescioweRezerwowanieDostawy { get; }
        public StatusDokumentu WydanieMiedzymagazynowe_RezerwowanieDostawy { get; }
        public StatusDokumentu WydanieMiedzymagazynowe_WydanoTowar { get; }
        public StatusDokumentu WydanieMiedzymagazynowe_Odlozone { get; }

        private StatusDokumentu Nowy(string nazwa)
        {
            StatusDokumentu status = new StatusDokumentu { Nazwa = nazwa };
            Wszystkie.Add(status);
            return status;
        }
    }
}
