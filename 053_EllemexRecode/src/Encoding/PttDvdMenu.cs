using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// A menu of the DVD, read like a title (with its streams).
    /// </summary>
    internal class PttDvdMenu : PttDvdTitle, IDvdMenu
    {
        public PttDvdMenu(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous)
            : base(configurator, parent, previous)
        {
        }
    }
}
