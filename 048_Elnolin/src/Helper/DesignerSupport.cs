/*
 * Provides an Initialize method whose body is empty, so calling it does nothing.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Elnolin.Helper
{
    public static class DesignerSupport
    {
        public static void Initialize()
        {
        }
    }
}
