using System;

namespace SelleVan
{
    public class SkinChangedEventArgs : EventArgs
    {
        public SkinChangedEventArgs(bool isDarkMode)
        {
            IsDarkMode = isDarkMode;
        }

        public bool IsDarkMode { get; private set; }
    }
}
