using System;
using System.Linq;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// This attribute tags a certain method and active parts of SmmContract.Com.Preprocessor to ignore it while generating the COM bindings.
    /// Use it to tag methods for not having a COM implementation.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SmmNoComMethodAttribute : Attribute
    {
        /// <summary>
        /// A marker with no data; its presence alone is what counts.
        /// </summary>
        public SmmNoComMethodAttribute()
        {         
        }
    }
}
