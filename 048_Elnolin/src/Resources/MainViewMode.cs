namespace Elnolin.Resources
{
    /// <summary>
    /// The hub's view modes under the name that code in Elnolin.Resources' reach uses
    /// (Resources.MainViewMode.X); the constants are <see cref="Elnolin.MainViewMode"/>'s.
    /// </summary>
    internal sealed class MainViewMode : Elnolin.MainViewMode
    {
        private MainViewMode()
        {
        }
    }
}
