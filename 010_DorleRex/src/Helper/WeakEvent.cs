namespace DorleRex.Helper
{
    /// <summary>
    /// An event whose handlers are held weakly: NVCommon's, under the name the editor's files use.
    /// </summary>
    public class WeakEvent<TDelegate> : SelleVan.Common.WeakEvent<TDelegate> where TDelegate : class
    {
    }
}
