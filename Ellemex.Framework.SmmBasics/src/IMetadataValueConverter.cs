namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Turns a stored metadata value into the value of the receiving property.
    /// </summary>
    public interface IMetadataValueConverter
    {
        object Convert(object value);
    }
}
