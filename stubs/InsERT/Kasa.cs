// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Kasa), which can't be had here: the
// payment forms (with the host's own GotowkaPLN) and the cash stations, in memory.
using InsERT.Moria.DaneDomyslne;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Kasa
{
    public interface IFormyPlatnosci : ISerwisDanych<FormaPlatnosci>
    {
        DomyslneFormyPlatnosci DaneDomyslne { get; }
    }

    public interface IStanowiskaKasowe : ISerwisDanych<StanowiskoKasowe>
    {
    }

    internal class FormyPlatnosci : SerwisDanych<FormaPlatnosci>, IFormyPlatnosci
    {
        public FormyPlatnosci()
        {
            Dane.Add(DaneDomyslne.GotowkaPLN);
        }

        public DomyslneFormyPlatnosci DaneDomyslne { get; } = new DomyslneFormyPlatnosci();
    }

    internal class StanowiskaKasowe : SerwisDanych<StanowiskoKasowe>, IStanowiskaKasowe
    {
    }
}
