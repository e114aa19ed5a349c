/*
 * Link start handler whose click hands the Href value to Process.Start on a background thread, so
 * the UI thread does not wait for the program that opens it.
 */
using System.Diagnostics;
using System.Threading;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal abstract class HttpLinkStartHandler : AbstractLinkStartHandler
    {
        protected abstract string Href { get; }

        protected HttpLinkStartHandler(BbcodeBuffer inputStream, string[] tags, params string[] argnames)
            : base(inputStream, tags, argnames)
        {}
        
        protected override void OnRequestNavigate()
        {
            // Href is read before the thread starts, so the new thread uses only the captured
            // string.
            string href = Href;
            new Thread(() =>
                {
                    try
                    {
                        Process.Start(href);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        //trying to open a file without a default program
                        //opened folder
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        //not-existing url
                        //System error
                    }
                }) { IsBackground = true }.Start();
        }
    }
}
