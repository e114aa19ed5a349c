using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A converter whose result also depends on which key delivered the value.
    /// </summary>
    public interface IMetadataValueConverterWithKey : IMetadataValueConverter
    {
        object Convert(object value, IPropertyKey key);
    }
}
