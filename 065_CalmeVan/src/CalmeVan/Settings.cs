namespace CalmeVan
{
    /// <summary>
    /// The program's settings as the files name them (CalmeVan.Settings.Default).
    /// </summary>
    public static class Settings
    {
        public static Properties.Settings Default
        {
            get { return Properties.Settings.Default; }
        }
    }
}
