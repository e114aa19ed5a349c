/*
 * Cancelable event data carrying a URL and a frame string, both fixed at construction and
 * read-only; a handler can set the inherited Cancel flag for the raising code to read.
 */
using System.ComponentModel;

namespace BackItUp.Theme.CustomControl.WebBrowser
{
    public class WebBrowserExtendedNavigatingEventArgs : CancelEventArgs
    {
        private string _Url;
        private string _Frame;

        public string Url
        {
            get { return _Url; }
        }

        public string Frame
        {
            get { return _Frame; }
        }

        public WebBrowserExtendedNavigatingEventArgs(string url, string frame)
        {
            _Url = url;
            _Frame = frame;
        }
    }
}
