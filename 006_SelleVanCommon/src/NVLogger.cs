/*
 * Escapes each percent sign as "%_" before passing the text to AMCMethods.Trace.
 */
using System;

namespace SelleVan.Common
{
    public static class NVLogger
    {
        public static void Trace(string str)
        {
            str = str.Replace("%", "%_");
            AMCMethods.Trace(str);
        }
    }
}
