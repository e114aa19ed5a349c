namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The view settings of the program's views, made when first used.
    /// </summary>
    public static class KwikViewHelper
    {
        private static readonly System.Lazy<ViewSettingCollection> value = new System.Lazy<ViewSettingCollection>(() => new ViewSettingCollection());

        public static ViewSettingCollection Value
        {
            get { return value.Value; }
        }
    }
}
