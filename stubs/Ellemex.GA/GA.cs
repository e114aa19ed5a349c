// Stand-in for Ellemex.GA.GA, the maker's analytics client. There is no analytics server here: an
// event is checked and dropped, as the real client drops events it can't send.
using System;

namespace Ellemex.GA
{
    public static class GA
    {
        /// <summary>
        /// Sends one event (category, action, label and an optional value). Events without a
        /// category or action are not sent.
        /// </summary>
        public static void SendEvent(string category, string action, string label, int? value)
        {
            if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(action))
                return;
        }
    }
}
