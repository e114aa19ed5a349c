/*
 * Holds one shared string key, "Core.MainViewModel", as a constant.
 */
namespace Elnolin.Sdk.ViewModels
{
    public static class Core
    {
        public const string MainViewModel = "Core.MainViewModel";
    }
}
