using System;
using System.Linq;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// This attribute tags a certain method and active parts of SmmContract.Com.Preprocessor to ignore it while generating the COM bindings.
    /// Use it to tag methods that have no corresponding .NET method but have an explicit COM implementation.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SmmNoDotNetMethodAttribute : Attribute
    {
        /// <summary>
        /// The opposite of SmmNoComMethod: it marks COM members that no .NET interface declares.
        /// </summary>
        public SmmNoDotNetMethodAttribute()
        {         
        }
    }
}
