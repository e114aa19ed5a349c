/*
 * Formats stack frames, with file and line data where available, as text. The extra 1 skipped
 * frame leaves out GetCallFrame's own frame, and any failure returns an empty string.
 */
using System;
using System.Text;

namespace Ellemex.Framework.Picker
{
	internal static class TraceHelper
	{
		public static String CurrentCallFrame
		{
			get { return GetCallFrame(0); }
		}

		public static String GetCallFrame(Int32 skipFrames)
		{
			try
			{
				var stackTrace = new System.Diagnostics.StackTrace(skipFrames + 1, true);
				return stackTrace.GetFrame(0).ToString();
			}
			catch
			{
				return String.Empty;
			}
		}

		public static String GetCallFrame(Int32 skipFrames, Int32 frameCount)
		{
			try
			{
				var stackTrace = new System.Diagnostics.StackTrace(skipFrames + 1, true);
				var sb = new StringBuilder();

				// Stops at whichever limit comes first, so frameCount 3 with two frames left gives
				// two lines.
				for (int i = 0; i < frameCount && i < stackTrace.FrameCount; ++i)
					sb.AppendLine(stackTrace.GetFrame(i).ToString());

				return sb.ToString();
			}
			catch
			{
				return String.Empty;
			}
		}
	}
}
