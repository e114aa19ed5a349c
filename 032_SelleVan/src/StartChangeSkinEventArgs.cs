using System;

namespace SelleVan
{
    public class StartChangeSkinEventArgs : EventArgs
    {
        public StartChangeSkinEventArgs(bool isDarkMode)
        {
            IsDarkMode = isDarkMode;
        }

        public bool IsDarkMode { get; private set; }
    }
}
