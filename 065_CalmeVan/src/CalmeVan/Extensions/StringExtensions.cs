namespace CalmeVan.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// string.IsNullOrEmpty called on the string itself; a null string gives true.
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
