/*
 * Base for link tags whose click runs custom code: it creates a hyperlink with a fixed target and
 * routes the navigation request to the subclass's OnRequestNavigate.
 */
using System;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal abstract class AbstractLinkStartHandler : StartTagWithArgumentsHandler
    {
        protected AbstractLinkStartHandler(BbcodeBuffer inputStream, string[] tags, params string[] argnames)
            : base(inputStream, tags, argnames)
        {
        }

        protected override Inline CreateInline()
        {
            var link = new Hyperlink { NavigateUri = new Uri("https://www.vendor.example") };
            link.RequestNavigate += (s, e) =>
            {
                OnRequestNavigate();
                // Marking the event handled keeps the routed event from reaching further handlers
                // that might act on the fixed target.
                e.Handled = true;
            };

            return link;
        }

        protected abstract void OnRequestNavigate();
    }
}
