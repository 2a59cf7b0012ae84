// Stand-in for the nexo Sfera API (namespace InsERT.Mox.ObiektyBiznesowe), which can't be had
// here: in memory, only the members that src and the NexoHelperClass stand-in call. A service
// keeps its records in Dane; a business object has its record in Dane, is saved with Zapisz and
// gathers its errors in Bledy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InsERT.Mox.ObiektyBiznesowe
{
    /// <summary>A business object: Zapisz saves it, or refuses and leaves the reasons in Bledy.</summary>
    public interface IObiektBiznesowy : IDisposable
    {
        bool Zapisz();
        List<string> Bledy { get; }
    }

    /// <summary>The records of a service. Records are added with the List's own Add.</summary>
    public class DaneObiektow<T> : List<T>
    {
        public IEnumerable<T> Wszystkie()
        {
            return this;
        }
    }

    /// <summary>The business object of one record, as Znajdz gives it.</summary>
    public class ObiektDanych<T>
    {
        internal ObiektDanych(T dane)
        {
            Dane = dane;
        }

        public T Dane { get; }
    }

    /// <summary>A service of the host, holding its records.</summary>
    public interface ISerwisDanych<T>
    {
        DaneObiektow<T> Dane { get; }
    }

    internal class SerwisDanych<T> : ISerwisDanych<T> where T : class
    {
        private readonly Func<T, string> symbol;

        public SerwisDanych(Func<T, string> symbol = null)
        {
            this.symbol = symbol;
        }

        public DaneObiektow<T> Dane { get; } = new DaneObiektow<T>();

        /// <summary>The record with this symbol; null when there is none.</summary>
        public ObiektDanych<T> Znajdz(string szukany)
        {
            return Obiekt(Dane.FirstOrDefault(x => symbol(x) == szukany));
        }

        /// <summary>The record itself when the service holds it; null otherwise.</summary>
        public ObiektDanych<T> Znajdz(T rekord)
        {
            return Obiekt(Dane.FirstOrDefault(x => x == rekord));
        }

        private static ObiektDanych<T> Obiekt(T rekord)
        {
            return rekord == null ? null : new ObiektDanych<T>(rekord);
        }
    }
}
