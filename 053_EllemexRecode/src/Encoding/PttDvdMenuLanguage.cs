using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// The menus of the DVD in one language; its children are the menus.
    /// </summary>
    internal class PttDvdMenuLanguage : PttDvdItem
    {
        public PttDvdMenuLanguage(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous)
            : base(configurator, parent, previous)
        {
        }
    }
}
