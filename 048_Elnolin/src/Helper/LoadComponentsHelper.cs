namespace Elnolin.Helper
{
    /// <summary>
    /// Some methods and params that disabling some load in LoadComponents method. Needed for logic tests that cannot wait until UI components are fully loaded before the execution
    /// </summary>
    public static class LoadComponentsHelper
    {
        /// <summary>
        /// Disable usage of all UI elements in LoadComponents method. False by default. Must be set to True in the beginning of logic test.
        /// </summary>
        public static bool IsLoadComponentsTest { get; set; }
    }
}
