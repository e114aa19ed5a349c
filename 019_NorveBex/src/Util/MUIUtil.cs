using System.Windows;

namespace NorveBex.Util
{
    public class MUIUtil
    {
        /// <summary>
        /// Throws if the key is missing from the merged resources.
        /// </summary>
        public static string LoadString(string key) =>
            Application.Current.Resources[key].ToString();
    }
}
