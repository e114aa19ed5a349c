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
		// 040's names of the same methods: segment (AI/VOS object segmentation), zone, face.
		None = Unknown,
		Segement = Segment,
		SegmentTracking = Segment,
		SegmentMotion = Segment,
		VOSTracker = Segment,
		AITrack = Segment,
		Clip = Segment,
		ClipArt = Segment,
		ZoneTracking = Zone,
		VideoZone = Zone,
		AreaManualMode = Zone,
		FaceMotion = Face,
		Auto = Face,
		// 040's names: ROI (region of interest) is the zone method; Command is a method of its own, with no page.
		ROI = Zone,
		Command = 5,
	}
}
