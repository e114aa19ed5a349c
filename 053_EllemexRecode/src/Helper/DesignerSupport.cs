using System.ComponentModel;
using System.Windows;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Set-up the program's controls call before their first use, so that they also open in a
    /// designer (where the program itself is not running).
    /// </summary>
    public static class DesignerSupport
    {
        public static bool IsInDesignMode { get; private set; }

        public static void Initialize()
        {
            IsInDesignMode = DesignerProperties.GetIsInDesignMode(new DependencyObject());
        }
    }
}
