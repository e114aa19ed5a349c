/*
 * Contract for bbcode tag handlers that recognise a tag and turn it into a WPF Inline.
 */
using System.Windows;
using System.Windows.Documents;
using System.Collections.Generic;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal interface ITagHandler
    {
        bool CanHandle();
        Inline Handle();
        bool IsClosing();
        IEnumerable<string> ExclusiveTags();
    }
}
