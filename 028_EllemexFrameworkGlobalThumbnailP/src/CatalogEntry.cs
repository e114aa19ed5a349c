/*
 * Integer codes for kinds of catalog messages: poisoning and detoxifying all, a last change index
 * message, and entry operations numbered 169 through 175, such as add, delete, existence checks,
 * revive and rename.
 */
#region Using Directives




using System.IO.MemoryMappedFiles;
using System.Security.Cryptography;

using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;

#endregion

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    /// <summary>
    /// With this enumeration types of a message are coded
    /// </summary>
    internal enum CatalogEntry
    {
        Poison = 160,
        DetoxifyAll = 161,

        LastChangeIndex = 162,

        DeleteNoRemoveAtEnd = 169,
        Add = 170,
        Delete = 171,
        IsExisting = 172,
        IsDeleted = 173,
        Revive = 174,
        Rename = 175
    }
}
