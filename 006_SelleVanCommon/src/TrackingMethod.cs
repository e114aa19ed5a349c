using Ellemex.NXMediaPlayer.Interop;
using System.Windows;
using System.Windows.Ink;

namespace SelleVan.Common
{
	/// <summary>
	/// Ordinal values; keep the order stable for stored settings.
	/// </summary>
	public enum TrackingMethod
    {
		Unknown,
		Segment,
		Zone,
		Face,
		HD,
		NA = Unknown,
		VOS = Segment,
		VOSTracking = Segment,
		FaceTracking = Face,
		SmoothTracking = Zone,
	}
}
