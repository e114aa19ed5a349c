using System.Diagnostics;
using System.Text;

namespace Ellemex.Framework.Picker
{
    internal static class TraceHelper
    {
        /// <summary>
        /// Returns current call frame string (skipping stack trace of function that called this).
        /// </summary>
        public static string CurrentCallFrame
        {
            // GetCallFrame adds one frame to the skip count, so its own frame is not reported.
            // Because this getter calls it, the frame returned is the getter's, not its caller's.
            get { return GetCallFrame(0); }
        }

        /// <summary>
        /// Gets a stack frame skipping skipFrames in the stack trace.
        /// </summary>
        public static string GetCallFrame(int skipFrames)
        {
            try
            {
                // The skip count is raised by one for this method's own frame. With skipFrames 0
                // the result is the direct caller. The catch turns a negative skip count, or a
                // skip past the stack top, into an empty string.
                return new StackTrace(skipFrames + 1, true).GetFrame(0).ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a stack frame skipping skipFrames in the stack trace and returning a set of frames as a string. 
        /// </summary>
        public static string GetCallFrame(int skipFrames, int frameCount)
        {
            try
            {
                StackTrace stackTrace = new StackTrace(skipFrames + 1, true);
                StringBuilder callFrameBuilder = new StringBuilder();

                // This stops at frameCount or at the end of the trace, whichever comes first. A
                // frameCount of zero or less gives an empty string.
                for (int i = 0; i < frameCount && i < stackTrace.FrameCount; i++)
                    callFrameBuilder.AppendLine(stackTrace.GetFrame(i).ToString());

                return callFrameBuilder.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
