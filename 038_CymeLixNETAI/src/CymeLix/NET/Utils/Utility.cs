using System;
using System.Threading.Tasks;

namespace CymeLix.NET.Utils
{
    public static class Utility
    {
        public static Task DelayTime(double seconds)
        {
            return Task.Delay(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Throws when the native layer handed back no handle.
        /// </summary>
        public static void CheckIfPtrInvalid(IntPtr ptr, string name)
        {
            if (ptr == IntPtr.Zero)
            {
                throw new InvalidOperationException(name + " is invalid.");
            }
        }
    }
}
