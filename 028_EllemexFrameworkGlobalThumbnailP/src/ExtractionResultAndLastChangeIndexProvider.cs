/*
 * Declares the outcome codes of a thumbnail extraction, where Success and AllOk are aliases of Ok
 * (0), and an interface that exposes a readable and writable 64-bit last change index.
 */
#region Using Directives

using System;

using Ellemex.Framework.Oops;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts;

#endregion


namespace Ellemex.Framework.GlobalThumbnailProvider
{
    internal enum ExtractionResult
    {
        Ok = 0,
        NoAccess = 1,
        Poisoned = 2,
        Success = Ok,
        AllOk = Ok
    }

    internal interface ILastChangeIndexProvider
    {
        Int64 LastChangeIndex { get; set; }
    }
}
