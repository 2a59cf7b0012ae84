namespace i_ImpDokExlNexo.Models
{
    /// <summary>
    /// Document types that can be imported. DajTyp picks one from the page's flags, and
    /// ZapiszDokumenty sends the rows to the saver of that type. SD has no saver; it only shares
    /// the sales mapping.
    /// </summary>
    public enum TypDokumentu
    {
        FS,
        PA,
        PAi,
        FZ,
        FRR,
        ZK,
        FP,
        ZD,
        WZ,
        WZv,
        RW,
        PZ,
        PZv,
        PW,
        SD
    }
}
