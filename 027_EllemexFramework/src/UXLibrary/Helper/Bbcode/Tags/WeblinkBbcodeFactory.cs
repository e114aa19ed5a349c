/*
 * Handles the WEBLINK bbcode tag with its ID argument. The factory hands the stored open delegate
 * to each handler it creates. The handler wraps a start handler, which parses ID as an integer on
 * navigation and passes it to the delegate.
 */
using System;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    class WeblinkBbcodeFactory : ITagHandlerFactory
    {
        private WeblinkAsyncOpen open;
        public WeblinkBbcodeFactory(WeblinkAsyncOpen open)
        {
            this.open = open;
        }
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new WeblinkBbcodeHandler(inputStream, open);
        }
    }

    class WeblinkBbcodeHandler : HandlerWithMixedContent
    {
        public WeblinkBbcodeHandler(BbcodeBuffer inputStream, WeblinkAsyncOpen open) : base(inputStream, new WeblinkStartHandler(inputStream, open))
        { }
    }

    class WeblinkStartHandler : AbstractLinkStartHandler
    {
        private WeblinkAsyncOpen open;
        public WeblinkStartHandler(BbcodeBuffer inputStream, WeblinkAsyncOpen open)
            : base(inputStream, new string[] { "WEBLINK" }, new string[] { "ID" }) 
        {
            this.open = open;
        }
        protected override void OnRequestNavigate()
        {
            int idValue;
            if (!Int32.TryParse(GetArg("ID", true), out idValue))
            {
                // A non-numeric ID, such as "abc", throws here.
                throw new BbcodeException("Weblink ID must be an integer");
            }
            // For example, ID=42 calls open(42).
            open(idValue);
        }
    }
}
