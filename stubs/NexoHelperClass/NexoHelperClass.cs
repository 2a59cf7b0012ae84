// Stand-in for the NexoHelperClass helper library (namespace NexoHelperClass.Core), which can't be
// had here: a small working replacement over the in-memory Sfera stand-in (stubs/InsERT). It holds
// the Sfera handle, started on first use, and finds products and contractors through it.
using System;
using System.Linq;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Klienci;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;

namespace NexoHelperClass.Core
{
    /// <summary>Which field of a product Asortyment_Szukaj matches the text against.</summary>
    public enum NexoRozpoznajTowarPo
    {
        Symbol,
        SymbolDostawcy,
        KodKreskowy,
        Nazwa
    }

    public static class NexoHelperClass
    {
        private static Uchwyt sfera;

        /// <summary>The running Sfera; it is started on first use.</summary>
        public static Uchwyt Sfera
        {
            get
            {
                if (sfera == null)
                    sfera = new Uchwyt();
                return sfera;
            }
        }

        public static bool CzySferaUruchomiona()
        {
            return Sfera != null;
        }

        /// <summary>
        /// The first product whose chosen field matches the text; null when none does. Not an
        /// extension here, so that "using static" callers reach it by its bare name; the extension
        /// form is Rozszerzenia.Asortyment_Szukaj.
        /// </summary>
        public static Asortyment Asortyment_Szukaj(string fraza, NexoRozpoznajTowarPo po)
        {
            Func<Asortyment, bool> pasuje;
            switch (po)
            {
                case NexoRozpoznajTowarPo.Symbol: pasuje = x => x.Symbol == fraza; break;
                case NexoRozpoznajTowarPo.SymbolDostawcy: pasuje = x => x.SymbolUDostawcy == fraza; break;
                case NexoRozpoznajTowarPo.KodKreskowy: pasuje = x => x.KodyKreskowe.Contains(fraza); break;
                default: pasuje = x => string.Equals(x.Nazwa, fraza, StringComparison.CurrentCultureIgnoreCase); break;
            }
            return Sfera.PodajObiektTypu<IAsortymenty>().Dane.Wszystkie().FirstOrDefault(pasuje);
        }

        /// <summary>The contractor with this symbol, else the first with this name; null when none.</summary>
        public static Podmiot Kontrahent_Szukaj(string fraza)
        {
            var podmioty = Sfera.PodajObiektTypu<IPodmioty>().Dane.Wszystkie();
            return podmioty.FirstOrDefault(x => x.Symbol == fraza)
                ?? podmioty.FirstOrDefault(x => string.Equals(x.Nazwa, fraza, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
