/*
 * Declares a contract for objects carrying a settable full path string.
 */
using System;

namespace SelleVan
{
    public interface IRecentProject
    {
        String FullPath { get; set; }
    }
}
