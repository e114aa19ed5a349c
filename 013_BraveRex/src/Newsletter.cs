/*
 * Declares two Unicode P/Invoke entry points in AutoUpdate.dll for newsletter email: one fills a
 * caller-supplied StringBuilder given a length, the other sends an email string in.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;

namespace BraveRex
{
    public class Newsletter
    {
        [DllImport("AutoUpdate.dll", CharSet = CharSet.Unicode, EntryPoint = "Newsletter_GetEmail")]
        internal static extern void Newsletter_GetEmail(StringBuilder lpszFileName, int len);

        [DllImport("AutoUpdate.dll", CharSet = CharSet.Unicode, EntryPoint = "Newsletter_AddEmail")]
        internal static extern void Newsletter_AddEmail(string email);
    }
}
