/*
 * Declares byte-sized, combinable catalog entry flags, Deleted (1) and Poisoned (2), with
 * IsDeleted and IsPoisoned as aliases, plus a three-level validation setting.
 */
using System;
using System.IO.MemoryMappedFiles;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmBasics.Helper;
using System.Security.Cryptography;
using Ellemex.Framework.Oops;

namespace Ellemex.Framework.GlobalThumbnailProvider
{
    [Flags]
    internal enum ThumbnailEntryFlags : Byte
    {
        None = 0x00,
        Deleted = 0x01,
        Poisoned = 0x02,
        IsDeleted = Deleted,
        IsPoisoned = Poisoned
    }


    internal enum Validation
    {
        None = 0,
        OnePercent,
        Continuous
    }
}
