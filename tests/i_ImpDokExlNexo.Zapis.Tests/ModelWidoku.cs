using System.Collections.Generic;
using i_ImpDokExlNexo.Models;

namespace i_ImpDokExlNexo.ViewModel
{
    /// <summary>Only what src/Models names of the WPF view model: the types of its two callbacks.</summary>
    public class PageChooseFileExcel_ViewModel
    {
        public delegate void AktualizujStatus(int ProgressBarValue);
        public delegate void AktualizujLogi(List<LogiZapisu> Log);
    }
}

namespace i_ImpDokExlNexo.Views
{
    /// <summary>OperacjeNexo.ZapiszZD.cs has a using of the windows' namespace, which this project does not build.</summary>
    class Widoki
    {
    }
}
