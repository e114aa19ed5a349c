/*
 * Three COM-visible extraction depths, from Fast through Normal to Thorough, named by metadata
 * mapping attributes.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [Guid("B391C5E9-A74B-454B-A49E-EE69F5A9E3B8")]
    [ComVisible(true)]
    public enum ExtractionLevel
    {
        Fast,
        Normal,
        Thorough
    }
}
