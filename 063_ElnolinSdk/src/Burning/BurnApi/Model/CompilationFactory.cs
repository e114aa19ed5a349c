namespace Elnolin.Sdk.Burning.BurnApi.Model
{
    /// <summary>
    /// Makes the compilations that the burn engine writes.
    /// </summary>
    public static class CompilationFactory
    {
        /// <summary>
        /// An empty data compilation (files and folders), owned by the calling thread.
        /// </summary>
        public static DataCompilation CreateDataCompilation()
        {
            return new DataCompilation();
        }
    }
}
