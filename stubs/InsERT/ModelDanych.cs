// Stand-in for the nexo Sfera API (namespace InsERT.Moria.ModelDanych), which can't be had here:
// the host's records, in memory, with only the fields that src and the stand-ins use. A test or a
// try fills them and adds them to the services (Dane.Add).
using System;
using System.Collections.Generic;

namespace InsERT.Moria.ModelDanych
{
    public class Magazyn
    {
        public string Symbol { get; set; }
    }

    public class Waluta
    {
        public string Symbol { get; set; }
    }

    public class JednostkaMiary
    {
        public string Symbol { get; set; }
    }

    /// <summary>A unit of measure as products use it, tied to the general unit.</summary>
    public class JednostkaMiaryAsortymentu
    {
        public JednostkaMiary JednostkaMiary { get; set; }
    }

    public class StawkaVat
    {
        public string Symbol { get; set; }
        /// <summary>The rate as a fraction: 0.23 for 23%.</summary>
        public decimal Stawka { get; set; }
    }

    public class Asortyment
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string SymbolUDostawcy { get; set; }
        public List<string> KodyKreskowe { get; } = new List<string>();
        public JednostkaMiaryAsortymentu JednostkaSprzedazy { get; set; }
        /// <summary>The rate a new position of this product gets.</summary>
        public StawkaVat StawkaVat { get; set; }
    }

    public class Podmiot
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
    }

    public class FormaPlatnosci
    {
        public string Nazwa { get; set; }
    }

    public class StanowiskoKasowe
    {
        public string Symbol { get; set; }
    }

    public class TransakcjaHandlowa
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
    }

    public class StatusDokumentu
    {
        public string Nazwa { get; set; }
    }

    public class KategoriaDokumentu
    {
        public string Nazwa { get; set; }
    }

    /// <summary>The configuration a document is made from: its type's symbol.</summary>
    public class Konfiguracja
    {
        public string Symbol { get; set; }
    }

    /// <summary>The number a document gets when it is saved, e.g. "FS 1/2026".</summary>
    public class NumerWewnetrzny
    {
        public string Symbol { get; set; }
        public int Numer { get; set; }
        public int Rok { get; set; }
        public string PelnaSygnatura => Symbol + " " + Numer + "/" + Rok;
    }

    /// <summary>The header record of a document.</summary>
    public class Dokument
    {
        public NumerWewnetrzny NumerWewnetrzny { get; set; }
        public string NumerZewnetrzny { get; set; }
        public Magazyn Magazyn { get; set; }
        /// <summary>The issue date; its year is the year of the number.</summary>
        public DateTime DataWydaniaWystawienia { get; set; } = DateTime.Today;
        public DateTime? DataSprzedazy { get; set; }
        public DateTime? DataWprowadzenia { get; set; }
        public DateTime? TerminRealizacji { get; set; }
        public DateTime? TerminFakturowania { get; set; }
        public Podmiot Podmiot { get; set; }
        public Podmiot NabywcaSprzedawca { get; set; }
        public Podmiot Odbiorca { get; set; }
        public Podmiot Dostawca { get; set; }
        public byte RolaInnegoPodmiotu { get; set; }
        public Waluta Waluta { get; set; }
        public TransakcjaHandlowa TransakcjaHandlowa { get; set; }
        public StatusDokumentu StatusDokumentu { get; set; }
        public KategoriaDokumentu KategoriaDokumentu { get; set; }
        public StanowiskoKasowe StanowiskoKasowe { get; set; }
        public string Tytul { get; set; }
        public string Podtytul { get; set; }
        public string Uwagi { get; set; }
        public string Odebral { get; set; }
        public List<PozycjaDokumentu> Pozycje { get; } = new List<PozycjaDokumentu>();
    }

    /// <summary>A position of a document: a product, or a one-off service with its own name.</summary>
    public class PozycjaDokumentu
    {
        internal PozycjaDokumentu(Asortyment asortyment, string nazwa, decimal ilosc, string jednostka)
        {
            Asortyment = asortyment;
            Nazwa = nazwa;
            Ilosc = ilosc;
            Jednostka = jednostka;
            StawkaVat = asortyment?.StawkaVat;
            Cena = new CenaPozycji(this);
            Wartosc = new WartoscPozycji(this);
        }

        public Asortyment Asortyment { get; }
        public string Nazwa { get; }
        public decimal Ilosc { get; }
        public string Jednostka { get; }
        public string Opis { get; set; }
        public Magazyn Magazyn { get; set; }
        public StawkaVat StawkaVat { get; set; }
        public CenaPozycji Cena { get; }
        public WartoscPozycji Wartosc { get; }

        internal decimal Stawka => StawkaVat == null ? 0 : StawkaVat.Stawka;
    }

    /// <summary>
    /// The unit price of a position. It is held as net or as gross, whichever was set last,
    /// before the discount; the discount (a fraction) applies to it, and the other side follows
    /// from the position's VAT rate.
    /// </summary>
    public class CenaPozycji
    {
        private readonly PozycjaDokumentu pozycja;
        private decimal przedRabatem;
        private bool odBrutto;

        internal CenaPozycji(PozycjaDokumentu pozycja)
        {
            this.pozycja = pozycja;
        }

        public decimal RabatProcent { get; set; }

        public decimal NettoPoRabacie
        {
            get { return Math.Round(Netto(), 2); }
            set { UstawPoRabacie(value, false); }
        }

        public decimal BruttoPoRabacie
        {
            get { return Math.Round(odBrutto ? PoRabacie() : PoRabacie() * (1 + pozycja.Stawka), 2); }
            set { UstawPoRabacie(value, true); }
        }

        /// <summary>The net unit price after the discount, unrounded.</summary>
        internal decimal Netto()
        {
            return odBrutto ? PoRabacie() / (1 + pozycja.Stawka) : PoRabacie();
        }

        private decimal PoRabacie()
        {
            return przedRabatem * (1 - RabatProcent);
        }

        private void UstawPoRabacie(decimal cena, bool brutto)
        {
            odBrutto = brutto;
            przedRabatem = RabatProcent < 1 ? cena / (1 - RabatProcent) : cena;
        }
    }

    /// <summary>The value of a position: its price times its quantity.</summary>
    public class WartoscPozycji
    {
        private readonly PozycjaDokumentu pozycja;

        internal WartoscPozycji(PozycjaDokumentu pozycja)
        {
            this.pozycja = pozycja;
        }

        public decimal NettoPoRabacie => Math.Round(pozycja.Cena.Netto() * pozycja.Ilosc, 2);
    }
}
