using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Runtime.InteropServices.ComTypes;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// Отдает или сохраняем по пути файла
    /// </summary>
    internal static class LinkFileHelper
    {
        /// <summary>
        /// Возвращает путь к файлу по качественному имени или пути
        /// </summary>
        /// <param name="lnkFileName">Полное имя файла или путь к файлу, который необходимо получить</param>
        /// <returns>Путь к файлу</returns>
        public static string GetLinkedPath(string lnkFileName)
        {
            // A null name is reported through Trace and returns null without creating a COM
            // object.
            if (lnkFileName == null)
            {
                Trace.Fail("lnkFileName is null");
                return null;
            }

            string path = null;
            var shellLink = new CShellLink();
            var shellLinkW = shellLink as IShellLinkW;
            if (shellLinkW != null)
            {
                var persistFile = shellLinkW as IPersistFile;
                if (persistFile != null)
                {
                    persistFile.Load(lnkFileName, 0);
                    // Setting Length, not only capacity, gives GetPath a 2048-character buffer,
                    // and buf.Length is passed as its size.
                    var buf = new StringBuilder { Length = 2048 };
                    var wfd = new NativeMethods._WIN32_FIND_DATAW();
                    shellLinkW.GetPath(buf, buf.Length, ref wfd, 2u);
                    // The result is whatever GetPath wrote into the buffer.
                    path = buf.ToString();
                }
            }
            Marshal.ReleaseComObject(shellLink);

            return path;
        }

        /// <summary>
        /// Сохраняет путь к файлу по качественному имени или пути
        /// </summary>
        /// <param name="linkFileName">Полное имя файла, который необходимо сохранить</param>
        /// <param name="linkedPath">Путь к файлу</param>
        /// <returns>Успех</returns>
        public static bool SaveLinkedPath(string linkFileName, string linkedPath)
        {
            var retval = false;
            var shellLink = new CShellLink();
            var shellLinkW = shellLink as IShellLinkW;
            if (shellLinkW != null)
            {
                shellLinkW.SetPath(linkedPath);
                var persistFile = shellLinkW as IPersistFile;
                if (persistFile != null)
                {
                    // The second argument makes linkFileName the current file of the link object.
                    // True is returned only when Save returns without throwing.
                    persistFile.Save(linkFileName, true);
                    retval = true;
                }
            }
            Marshal.ReleaseComObject(shellLink);

            return retval;
        }
    }
}
