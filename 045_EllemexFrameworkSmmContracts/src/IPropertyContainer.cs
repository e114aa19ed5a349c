namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The properties to store for one media object.
    /// </summary>
    public interface IPropertyContainer
    {
    }
}
