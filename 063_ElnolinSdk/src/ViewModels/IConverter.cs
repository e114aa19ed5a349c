namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Provides a converter instance over a type.
    /// </summary>
    public interface IConverter
    {
        /// <summary>
        /// Turns a string into the target type's value; the result must be cast by the caller.
        /// </summary>
        object Convert(string value);
    }
}
