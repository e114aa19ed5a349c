using System;

namespace Ellemex.Duplicate.Controls
{
   /// <summary>
   /// Event args that carry the chosen start and end of a range.
   /// </summary>
   public class SelectDateTimeRange : EventArgs
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
