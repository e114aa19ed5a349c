/*
 * Contract for a tag handler: CanHandle tests input, Handle builds a WPF Inline.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace DorleRex.Helper.Bbcode
{
    public interface ITagHandler
    {
        bool CanHandle();

        Inline Handle();

        bool IsClosing();

        IEnumerable<string> ExclusiveTags();
    }
}
