// Stand-in for the nexo Sfera API (namespace InsERT.Moria.Dokumenty), which can't be had here: the
// document statuses (with the host's own default ones) and the document categories, in memory.
using InsERT.Moria.DaneDomyslne;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Dokumenty
{
    public interface IStatusyDokumentow : ISerwisDanych<StatusDokumentu>
    {
        DomyslneStatusyDokumentow DaneDomyslne { get; }
    }

    public interface IKategorieDokumentow : ISerwisDanych<KategoriaDokumentu>
    {
    }

    internal class StatusyDokumentow : SerwisDanych<StatusDokumentu>, IStatusyDokumentow
    {
        public StatusyDokumentow()
        {
            Dane.AddRange(DaneDomyslne.Wszystkie);
        }

        public DomyslneStatusyDokumentow DaneDomyslne { get; } = new DomyslneStatusyDokumentow();
    }

    internal class KategorieDokumentow : SerwisDanych<KategoriaDokumentu>, IKategorieDokumentow
    {
    }
}
