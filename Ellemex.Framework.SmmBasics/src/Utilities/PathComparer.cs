using System;
using System.Collections.Generic;

namespace Ellemex.Framework.SmmBasics.Utilities
{
    /// <summary>
    /// Compares file paths so that the same file written two ways is equal: a file URI or a local
    /// path, '/' or '\' separators, any letter case, with or without a trailing separator.
    /// </summary>
    public class PathComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return string.Equals(Normalize(x), Normalize(y), StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            string normalized = Normalize(obj);
            return normalized == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(normalized);
        }

        private static string Normalize(string path)
        {
            if (path == null)
            {
                return null;
            }

            Uri uri;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsFile)
            {
                path = uri.LocalPath;
            }

            return path.Replace('/', '\\').TrimEnd('\\');
        }
    }
}
