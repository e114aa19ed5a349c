/*
 * Holds the plugin's default view-mode name as a compile-time constant.
 */
namespace Elnolin.Plugins.DataBurning.ViewModels
{
    internal static class ViewModes
    {
        public const string Default = "DataBurning.Default";
    }
}
