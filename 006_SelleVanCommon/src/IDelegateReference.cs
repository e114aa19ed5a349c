using System;

namespace SelleVan.Common
{
    /// <summary>
    /// A delegate held strongly or weakly; <see cref="Target"/> is null once a weak target is collected.
    /// </summary>
    public interface IDelegateReference
    {
        Delegate Target { get; }
    }
}
