using System;
using System.Linq;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// This attribute tags a certain parameter and elements of SmmContract.Com.Preprocessor to use a parameter type that's more manageable in a COM context.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class SmmEquivalentNetParameterAttribute : Attribute
    {
        /// <summary>
        /// Several may sit on one type. ParameterName names the member whose .NET type differs from
        /// its COM type; IThumbnailQuery uses it for "Sizes".
        /// </summary>
        public SmmEquivalentNetParameterAttribute(String parameterName, Type typeUsedInNet)
        {
            ParameterName = parameterName;
            TypeUsedInNet = typeUsedInNet;
        }

        public String ParameterName { get; private set; }
        public Type TypeUsedInNet { get; private set; }
    }
}
