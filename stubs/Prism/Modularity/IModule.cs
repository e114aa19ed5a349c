// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// A module, initialized once when the application loads it.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>
    /// When a module is initialized: as soon as it is available, or when asked for.
    /// </summary>
    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }
}
