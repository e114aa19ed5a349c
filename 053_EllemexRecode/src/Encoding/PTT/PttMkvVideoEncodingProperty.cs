/*
 * Provides the MKV video encoding property by reusing the MP4 one unchanged; the constructor only
 * passes the wrapper and encoder on to the base class.
 */
#region Using Statements


using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

using NMTTranscoderLib;
#endregion

namespace Ellemex.Recode.Encoding.PTT
{
    internal class PttMkvVideoEncodingProperty : PttMp4VideoEncodingProperty
    {
        public PttMkvVideoEncodingProperty(PttProfilePropertyWrapper propertyWrapper, PttEncoder encoder)
            :base(propertyWrapper, encoder)
        {
        }
    }
}
