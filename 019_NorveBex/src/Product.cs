using System;
using System.Reflection;

namespace NorveBex
{
    /// <summary>
    /// The program's version, as its assembly carries it.
    /// </summary>
    internal static class Product
    {
        public static Version Version => Assembly.GetExecutingAssembly().GetName().Version;
    }
}
