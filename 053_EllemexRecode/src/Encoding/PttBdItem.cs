using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// A Blu-ray title that holds several angles (its children are <see cref="PttBdAngle"/>).
    /// </summary>
    internal class PttBdItem : PttBdTitle, IMultiAngleTitle
    {
        public PttBdItem(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, int internalIndex)
            : base(configurator, parent, previous, internalIndex)
        {
        }
    }
}
