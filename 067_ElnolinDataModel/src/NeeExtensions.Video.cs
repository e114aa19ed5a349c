using System.Linq;
using NEE;

namespace Elnolin.DataModel
{
	public static partial class NeeExtensions
	{
		/// <summary>
		/// Appends a new track to the timeline's video group, creating the group in the given
		/// format if the timeline has none.
		/// </summary>
		internal static NeTimelineTrack AppendNewVideoTrack(this NeTimeline timeline, TimelineVideoFormat format)
		{
			NeTimelineGroup videoGroup = timeline.GetGroups().Where(group => group.Type == TLGroupType.VIDEO).SingleOrDefault();

			if (videoGroup == null)
			{
				videoGroup = new NeTimelineGroupClass();
				videoGroup.SetVideoOutputFormat(format);
				timeline.AddGroup(videoGroup);
			}

			var timelineTrack = new NeTimelineTrackClass();
			videoGroup.AppendVideoTrack(timelineTrack);

			return timelineTrack;
		}
	}
}
