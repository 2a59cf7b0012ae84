// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Dokumenty.Logistyka), which can't be had
// here: the document services and the documents they make, in memory, with only the members that
// src calls. A new document starts in the host's default warehouse: the first one the warehouses
// service holds (none when it holds none). A document is filled (header, positions, prices,
// payments, split of an outgoing position by delivery), then Zapisz checks it (positions, payment
// forms, payments no larger than its gross value, the reserved number), gives it the next
// number of its type and year (or the reserved one) and keeps it among its service's records. A
// saved receipt (PZ, PZv, PW) brings its products in as deliveries coded with its number; an
// outgoing document takes from them what its splits name.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.DaneDomyslne;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.ModelOrganizacyjny;
using InsERT.Moria.Numeracja;
using InsERT.Moria.Sfera;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Dokumenty.Logistyka
{
    /// <summary>
    /// Every document service hands its own record list to the documents it makes, and those
    /// documents work on the delivery list of the handle they were built with, so a receipt saved
    /// through one service is what an issue made by another can split against. A document's number
    /// is the highest saved under the same symbol in the year of DataWydaniaWystawienia, plus one:
    /// with FS 1 and FS 3 saved for a year, the next is 4, and a year with none starts at 1. For a
    /// quantity of 5 over deliveries holding 3 and 4, a split proposes 3 and 2. Stock goes down
    /// only when the document is saved, and only by finished splits.
    /// </summary>
    public interface IKonfiguracje : ISerwisDanych<Konfiguracja>
    {
        DomyslneKonfiguracje DaneDomyslne { get; }
    }

    /// <summary>A document being filled and saved.</summary>
    public interface IDokument : IObiektBiznesowy, IObiektNumerowany
    {
        Dokument Dane { get; }
        IPozycjeDokumentu Pozycje { get; }
        PlatnosciDokumentu Platnosci { get; }
    }

    public interface IDokumentSprzedazy : IDokument
    {
    }

    public interface IDokumentZakupu : IDokument
    {
    }

    public interface IPrzyjecieZewnetrzne : IDokument
    {
    }

    public interface IPrzychodWewnetrzny : IDokument
    {
    }

    public interface IRozchodWewnetrzny : IDokument
    {
    }

    public interface IDokumentySprzedazy : ISerwisDanych<Dokument>
    {
        IDokumentSprzedazy UtworzFaktureSprzedazy();
        IDokumentSprzedazy UtworzParagon();
        IDokumentSprzedazy UtworzParagonImienny();
    }

    public interface IDokumentyZakupu : ISerwisDanych<Dokument>
    {
        IDokumentZakupu UtworzFaktureZakupu();
        IDokumentZakupu UtworzFaktureZakupuRR();
    }

    public interface IZamowieniaOdKlientow : ISerwisDanych<Dokument>
    {
        IDokument UtworzZamowienieOdKlienta();
        IDokument UtworzFaktureProForma();
    }

    public interface IZamowieniaDoDostawcow : ISerwisDanych<Dokument>
    {
        IDokument Utworz(Konfiguracja konfiguracja);
    }

    public interface IWydaniaZewnetrzne : ISerwisDanych<Dokument>
    {
        IDokument UtworzWydanieZewnetrzne();
        IDokument UtworzWydanieZewnetrzneVAT();
    }

    public interface IPrzyjeciaZewnetrzne : ISerwisDanych<Dokument>
    {
        IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzne();
        IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzneVAT();
    }

    public interface IPrzychodyWewnetrzne : ISerwisDanych<Dokument>
    {
        IPrzychodWewnetrzny Utworz(Konfiguracja konfiguracja);
    }

    public interface IRozchodyWewnetrzne : ISerwisDanych<Dokument>
    {
        IRozchodWewnetrzny Utworz(Konfiguracja konfiguracja);
    }

    public interface IPozycjeDokumentu
    {
        PozycjaDokumentu Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka);
        PozycjaDokumentu DodajUslugeJednorazowa(string nazwa, decimal ilosc, string jednostka, string opis);
        void Usun(PozycjaDokumentu pozycja);
    }

    /// <summary>The payments of a document; an immediate one without an amount pays what is left.</summary>
    public class PlatnosciDokumentu
    {
        internal readonly List<Platnosc> Lista = new List<Platnosc>();

        public void DodajPlatnoscNatychmiastowa(FormaPlatnosci forma)
        {
            Lista.Add(new Platnosc(forma, null, false));
        }

        public void DodajPlatnoscNatychmiastowa(FormaPlatnosci forma, decimal kwota)
        {
            Lista.Add(new Platnosc(forma, kwota, false));
        }

        public void DodajPlatnoscOdroczona(FormaPlatnosci forma, decimal kwota)
        {
            Lista.Add(new Platnosc(forma, kwota, true));
        }
    }

    /// <summary>A document whose outgoing positions can be split by delivery.</summary>
    public interface IDokumentZRozbiciem
    {
        IRozbiciePozycjiRozchodowe RozpocznijRozbicie(PozycjaDokumentu pozycja);
    }

    /// <summary>
    /// The split of an outgoing position: one entry per delivery of its product in its warehouse
    /// that still holds some, proposed oldest first up to the position's quantity.
    /// ZakonczRozbicie makes the entries' quantities the position's split.
    /// </summary>
    public interface IRozbiciePozycjiRozchodowe
    {
        IEnumerable<IPozycjaRozbiciaRozchodowa> Pozycje { get; }
        void ZakonczRozbicie();
    }

    public interface IPozycjaRozbiciaRozchodowa
    {
        string KodDostawy { get; }
        decimal Ilosc { get; set; }
    }

    internal class Platnosc
    {
        public Platnosc(FormaPlatnosci forma, decimal? kwota, bool odroczona)
        {
            Forma = forma;
            Kwota = kwota;
            Odroczona = odroczona;
        }

        public FormaPlatnosci Forma { get; }
        public decimal? Kwota { get; }
        public bool Odroczona { get; }
    }

    /// <summary>What a saved receipt brought in of one product, and how much of it is left.</summary>
    internal class Dostawa
    {
        public string KodDostawy { get; set; }
        public Asortyment Asortyment { get; set; }
        public Magazyn Magazyn { get; set; }
        public decimal Ilosc { get; set; }
    }

    /// <summary>Whether a document brings goods in, takes them out (or reserves them), or neither.</summary>
    internal enum Ruch
    {
        Brak,
        Przychod,
        Rozchod
    }

    internal class Konfiguracje : SerwisDanych<Konfiguracja>, IKonfiguracje
    {
        public Konfiguracje()
        {
            Dane.AddRange(new[] { DaneDomyslne.PrzychodWewnetrzny, DaneDomyslne.RozchodWewnetrzny, DaneDomyslne.ZamowienieDoDostawcy });
        }

        public DomyslneKonfiguracje DaneDomyslne { get; } = new DomyslneKonfiguracje();
    }

    /// <summary>A document service: its records are its saved documents.</summary>
    internal class SerwisDokumentow : SerwisDanych<Dokument>
    {
        private readonly Uchwyt uchwyt;

        public SerwisDokumentow(Uchwyt uchwyt)
        {
            this.uchwyt = uchwyt;
        }

        protected DokumentBiznesowy Nowy(string symbol, Ruch ruch)
        {
            return new DokumentBiznesowy(uchwyt, Dane, symbol, ruch);
        }
    }

    internal class DokumentySprzedazy : SerwisDokumentow, IDokumentySprzedazy
    {
        public DokumentySprzedazy(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IDokumentSprzedazy UtworzFaktureSprzedazy() => Nowy("FS", Ruch.Rozchod);
        public IDokumentSprzedazy UtworzParagon() => Nowy("PA", Ruch.Rozchod);
        public IDokumentSprzedazy UtworzParagonImienny() => Nowy("PAi", Ruch.Rozchod);
    }

    internal class DokumentyZakupu : SerwisDokumentow, IDokumentyZakupu
    {
        public DokumentyZakupu(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IDokumentZakupu UtworzFaktureZakupu() => Nowy("FZ", Ruch.Brak);
        public IDokumentZakupu UtworzFaktureZakupuRR() => Nowy("FRR", Ruch.Brak);
    }

    internal class ZamowieniaOdKlientow : SerwisDokumentow, IZamowieniaOdKlientow
    {
        public ZamowieniaOdKlientow(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IDokument UtworzZamowienieOdKlienta() => Nowy("ZK", Ruch.Rozchod);
        public IDokument UtworzFaktureProForma() => Nowy("FP", Ruch.Rozchod);
    }

    internal class ZamowieniaDoDostawcow : SerwisDokumentow, IZamowieniaDoDostawcow
    {
        public ZamowieniaDoDostawcow(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IDokument Utworz(Konfiguracja konfiguracja) => Nowy(konfiguracja.Symbol, Ruch.Brak);
    }

    internal class WydaniaZewnetrzne : SerwisDokumentow, IWydaniaZewnetrzne
    {
        public WydaniaZewnetrzne(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IDokument UtworzWydanieZewnetrzne() => Nowy("WZ", Ruch.Rozchod);
        public IDokument UtworzWydanieZewnetrzneVAT() => Nowy("WZv", Ruch.Rozchod);
    }

    internal class PrzyjeciaZewnetrzne : SerwisDokumentow, IPrzyjeciaZewnetrzne
    {
        public PrzyjeciaZewnetrzne(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzne() => Nowy("PZ", Ruch.Przychod);
        public IPrzyjecieZewnetrzne UtworzPrzyjecieZewnetrzneVAT() => Nowy("PZv", Ruch.Przychod);
    }

    internal class PrzychodyWewnetrzne : SerwisDokumentow, IPrzychodyWewnetrzne
    {
        public PrzychodyWewnetrzne(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IPrzychodWewnetrzny Utworz(Konfiguracja konfiguracja) => Nowy(konfiguracja.Symbol, Ruch.Przychod);
    }

    internal class RozchodyWewnetrzne : SerwisDokumentow, IRozchodyWewnetrzne
    {
        public RozchodyWewnetrzne(Uchwyt uchwyt) : base(uchwyt)
        {
        }

        public IRozchodWewnetrzny Utworz(Konfiguracja konfiguracja) => Nowy(konfiguracja.Symbol, Ruch.Rozchod);
    }

    internal class DokumentBiznesowy : IDokumentSprzedazy, IDokumentZakupu, IPrzyjecieZewnetrzne, IPrzychodWewnetrzny, IRozchodWewnetrzny, IDokumentZRozbiciem
    {
        private readonly Uchwyt uchwyt;
        private readonly DaneObiektow<Dokument> zapisane;
        private readonly string symbol;
        private readonly Ruch ruch;
        private readonly Dictionary<PozycjaDokumentu, List<PozycjaRozbicia>> rozbicia = new Dictionary<PozycjaDokumentu, List<PozycjaRozbicia>>();
        private int? zarezerwowany;

        public DokumentBiznesowy(Uchwyt uchwyt, DaneObiektow<Dokument> zapisane, string symbol, Ruch ruch)
        {
            this.uchwyt = uchwyt;
            this.zapisane = zapisane;
            this.symbol = symbol;
            this.ruch = ruch;
            Pozycje = new PozycjeDokumentu(Dane);
            Dane.Magazyn = uchwyt.PodajObiektTypu<IMagazyny>().Dane.FirstOrDefault();
        }

        public Dokument Dane { get; } = new Dokument();
        public IPozycjeDokumentu Pozycje { get; }
        public PlatnosciDokumentu Platnosci { get; } = new PlatnosciDokumentu();
        public List<string> Bledy { get; } = new List<string>();

        public void RezerwujNumer(int numer)
        {
            zarezerwowany = numer;
        }

        public string OstrzezenieRezerwacji
        {
            get
            {
                if (zarezerwowany == null)
                    return "";
                Dokument zajety = ZapisaneTegoTypu().FirstOrDefault(d => d.NumerWewnetrzny.Numer == zarezerwowany);
                return zajety == null ? "" : $"Numer {zajety.NumerWewnetrzny.PelnaSygnatura} jest już zajęty.";
            }
        }

        public bool Zapisz()
        {
            Bledy.Clear();
            if (Dane.Pozycje.Count == 0)
                Bledy.Add("Dokument nie ma żadnej pozycji.");
            foreach (PozycjaDokumentu pozycja in Dane.Pozycje.Where(p => p.Ilosc <= 0))
                Bledy.Add($"Pozycja \"{pozycja.Nazwa}\": ilość musi być większa od zera.");
            if (Platnosci.Lista.Any(p => p.Forma == null))
                Bledy.Add("Płatność nie ma formy płatności.");
            if (Platnosci.Lista.Sum(p => p.Kwota ?? 0) > Wartosc())
                Bledy.Add("Płatności przekraczają wartość dokumentu.");
            if (OstrzezenieRezerwacji != "")
                Bledy.Add(OstrzezenieRezerwacji);
            if (Bledy.Count > 0)
                return false;

            Dane.NumerWewnetrzny = new NumerWewnetrzny
            {
                Symbol = symbol,
                Numer = zarezerwowany ?? ZapisaneTegoTypu().Select(d => d.NumerWewnetrzny.Numer).DefaultIfEmpty(0).Max() + 1,
                Rok = Dane.DataWydaniaWystawienia.Year
            };
            zapisane.Add(Dane);
            if (ruch == Ruch.Przychod)
            {
                foreach (PozycjaDokumentu pozycja in Dane.Pozycje.Where(p => p.Asortyment != null))
                    uchwyt.Dostawy.Add(new Dostawa { KodDostawy = Dane.NumerWewnetrzny.PelnaSygnatura, Asortyment = pozycja.Asortyment, Magazyn = pozycja.Magazyn ?? Dane.Magazyn, Ilosc = pozycja.Ilosc });
            }
            foreach (PozycjaRozbicia wpis in rozbicia.Values.SelectMany(x => x))
                wpis.Dostawa.Ilosc -= wpis.Ilosc;
            return true;
        }

        /// <summary>Nothing is held outside the object: an unsaved document is just dropped.</summary>
        public void Dispose()
        {
        }

        public IRozbiciePozycjiRozchodowe RozpocznijRozbicie(PozycjaDokumentu pozycja)
        {
            if (ruch != Ruch.Rozchod)
                throw new InvalidOperationException($"Dokument {symbol} nie wydaje towaru: jego pozycji nie rozbija się na dostawy.");
            Magazyn magazyn = pozycja.Magazyn ?? Dane.Magazyn;
            decimal reszta = pozycja.Ilosc;
            List<PozycjaRozbicia> wpisy = new List<PozycjaRozbicia>();
            foreach (Dostawa dostawa in uchwyt.Dostawy.Where(d => d.Asortyment == pozycja.Asortyment && d.Magazyn == magazyn && d.Ilosc > 0))
            {
                decimal ilosc = Math.Min(reszta, dostawa.Ilosc);
                wpisy.Add(new PozycjaRozbicia(dostawa, ilosc));
                reszta -= ilosc;
            }
            return new RozbiciePozycji(rozbicia, pozycja, wpisy);
        }

        /// <summary>The gross value: the net of each VAT rate's positions with its VAT, rounded per rate.</summary>
        private decimal Wartosc()
        {
            return Dane.Pozycje.GroupBy(p => p.StawkaVat).Sum(g => Math.Round(g.Sum(p => p.Wartosc.NettoPoRabacie) * (1 + g.First().Stawka), 2));
        }

        private IEnumerable<Dokument> ZapisaneTegoTypu()
        {
            int rok = Dane.DataWydaniaWystawienia.Year;
            return zapisane.Where(d => d.NumerWewnetrzny.Symbol == symbol && d.NumerWewnetrzny.Rok == rok);
        }
    }

    internal class PozycjeDokumentu : IPozycjeDokumentu
    {
        private readonly Dokument dokument;

        public PozycjeDokumentu(Dokument dokument)
        {
            this.dokument = dokument;
        }

        public PozycjaDokumentu Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka)
        {
            return Dodaj(new PozycjaDokumentu(asortyment, asortyment.Nazwa, ilosc, jednostka?.JednostkaMiary.Symbol));
        }

        public PozycjaDokumentu DodajUslugeJednorazowa(string nazwa, decimal ilosc, string jednostka, string opis)
        {
            return Dodaj(new PozycjaDokumentu(null, nazwa, ilosc, jednostka) { Opis = opis });
        }

        /// <summary>Takes the position off the document; a split begun for it and not finished goes with it.</summary>
        public void Usun(PozycjaDokumentu pozycja)
        {
            dokument.Pozycje.Remove(pozycja);
        }

        private PozycjaDokumentu Dodaj(PozycjaDokumentu pozycja)
        {
            dokument.Pozycje.Add(pozycja);
            return pozycja;
        }
    }

    internal class RozbiciePozycji : IRozbiciePozycjiRozchodowe
    {
        private readonly Dictionary<PozycjaDokumentu, List<PozycjaRozbicia>> rozbicia;
        private readonly PozycjaDokumentu pozycja;
        private readonly List<PozycjaRozbicia> wpisy;

        public RozbiciePozycji(Dictionary<PozycjaDokumentu, List<PozycjaRozbicia>> rozbicia, PozycjaDokumentu pozycja, List<PozycjaRozbicia> wpisy)
        {
            this.rozbicia = rozbicia;
            this.pozycja = pozycja;
            this.wpisy = wpisy;
        }

        public IEnumerable<IPozycjaRozbiciaRozchodowa> Pozycje => wpisy;

        public void ZakonczRozbicie()
        {
            PozycjaRozbicia zaDuzo = wpisy.FirstOrDefault(w => w.Ilosc > w.Dostawa.Ilosc);
            if (zaDuzo != null)
                throw new InvalidOperationException($"Dostawa {zaDuzo.KodDostawy} ma {zaDuzo.Dostawa.Ilosc}, a wskazano {zaDuzo.Ilosc}.");
            rozbicia[pozycja] = wpisy.Where(w => w.Ilosc > 0).ToList();
        }
    }

    internal class PozycjaRozbicia : IPozycjaRozbiciaRozchodowa
    {
        public PozycjaRozbicia(Dostawa dostawa, decimal ilosc)
        {
            Dostawa = dostawa;
            Ilosc = ilosc;
        }

        public Dostawa Dostawa { get; }
        public string KodDostawy => Dostawa.KodDostawy;
        public decimal Ilosc { get; set; }
    }
}
