using i_ImpDokExlNexo.ViewModel;
using System.ComponentModel;

namespace i_ImpDokExlNexo.Models
{
    /// <summary>
    /// Converter named on every mapping property. Its standard values are the sheet's headers
    /// (PageSelectProperty_ViewModel.ListaKolumn, blank first), and they are exclusive, so the
    /// property grid offers them as a drop-down and a field holds a header name or the blank.
    /// </summary>
    public class MyConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Read anew on every call, so the list is whatever the most recently loaded sheet gave.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(PageSelectProperty_ViewModel.ListaKolumn);
        }
    }
}
