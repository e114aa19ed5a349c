namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// Значки системы
    /// </summary>
    internal static class SysIconsHelper
    {
        /// <summary>
        /// Гетер для маленького значка
        /// </summary>
        public static SystemImagesList SmallIcons => small;

        /// <summary>
        /// Список для отображения маленьких плиток
        /// </summary>
        private static readonly SystemImagesList small = new SystemImagesList(false);
    }
}
