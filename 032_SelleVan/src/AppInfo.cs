using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace SelleVan
{
    public partial class App
    {
        /// <summary>
        /// The culture the user interface is shown in.
        /// </summary>
        public CultureInfo UICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>
        /// The program's file version ("major.minor.build.revision").
        /// </summary>
        public string Version
        {
            get { return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion; }
        }
    }
}
