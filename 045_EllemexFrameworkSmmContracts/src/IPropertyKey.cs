namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Identifies one metadata property of a media object.
    /// </summary>
    public interface IPropertyKey
    {
    }
}
