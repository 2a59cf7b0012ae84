// Stand-in for the NexoHelperClass helper library (namespace NexoHelperClass.Core), which can't be
// had here: its extensions for finding a product, for reserving a document's number and for
// gathering a business object's errors, over the in-memory Sfera stand-in (stubs/InsERT).
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Numeracja;
using InsERT.Mox.ObiektyBiznesowe;

namespace NexoHelperClass.Core
{
    public static class Rozszerzenia
    {
        private static string bledy = "";

        /// <summary>NexoHelperClass.Asortyment_Szukaj, called on the text.</summary>
        public static Asortyment Asortyment_Szukaj(this string fraza, NexoRozpoznajTowarPo po)
        {
            return NexoHelperClass.Asortyment_Szukaj(fraza, po);
        }

        /// <summary>The object gets this number when it is saved, instead of the next one.</summary>
        public static void ZarezerwujNumer(this IObiektNumerowany obiekt, int numer)
        {
            obiekt.RezerwujNumer(numer);
        }

        /// <summary>Empty when the reservation is fine; otherwise the warning, e.g. the number is taken.</summary>
        public static string SprawdzOstrzezeniaRezerwacji(this IObiektNumerowany obiekt)
        {
            return obiekt.OstrzezenieRezerwacji;
        }

        /// <summary>Gathers the object's errors; getBledy hands them back.</summary>
        public static void WypiszBledy(this IObiektBiznesowy obiekt)
        {
            bledy = string.Join("; ", obiekt.Bledy);
        }

        /// <summary>The errors the last WypiszBledy gathered, as one text.</summary>
        public static string getBledy()
        {
            return bledy;
        }
    }
}
