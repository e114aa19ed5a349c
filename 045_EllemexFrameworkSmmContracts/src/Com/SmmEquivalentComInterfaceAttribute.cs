using System;
using System.Linq;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// This attribute tags a certain NET interface and elements of SmmContract.Com.Preprocessor to take it to generate a COM interface of the same name and corresponding American spelling and exchange methods of the SMM_* types with their IO equivalents.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SmmEquivalentComInterfaceAttribute : Attribute
    {
        /// <summary>
        /// Only marks the interface; it takes no settings.
        /// </summary>
        public SmmEquivalentComInterfaceAttribute()
        {         
        }
    }
}
