/*
 * Enum naming three beat-detection operations: Start, Abort and Check.
 */
using System.Windows;
using SelleVan.Common;

namespace SelleVan.Common
{
	public enum ExBeatDetectionOperation
    {
		Start,
		Abort,
		Check
	}
}
