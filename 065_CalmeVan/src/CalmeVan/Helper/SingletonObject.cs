namespace CalmeVan.Helper
{
    /// <summary>
    /// Base of the editor's singletons: the shared one of the video tools (NVCommon), which makes
    /// the one instance through the type's non-public constructor.
    /// </summary>
    public abstract class SingletonObject<T> : SelleVan.Common.SingletonObject<T> where T : class
    {
    }
}
