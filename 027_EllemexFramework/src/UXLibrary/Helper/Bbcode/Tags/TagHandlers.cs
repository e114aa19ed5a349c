/*
 * Holds one set of tag handlers that all read the same buffer and tells which of them can take the
 * tag at the front. GetDefaultHandlers builds a set from the static factory list, to which
 * RegisterDefaultHandler can add, and both lock that list. AddHandler refuses a handler whose
 * names another handler already owns, and FindHandler treats two handlers accepting the same
 * position as an error. OpenLicenseLink is the callback passed to WeblinkBbcodeFactory.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    /// Contains a list of <see cref="ITagHandler"/>. Only one handler is allowed per start tag!
    /// </summary>
    internal class TagHandlers
    {
        private readonly List<ITagHandler> handlers = new List<ITagHandler>();
        /// <summary>
        /// Union of the names owned by the handlers in this set, used to reject overlaps.
        /// </summary>
        private readonly HashSet<string> exclusiveTags = new HashSet<string>();

        /// <summary>
        /// Shared by all sets; the list order is the order in which handlers are added.
        /// </summary>
        private static readonly List<ITagHandlerFactory> registeredFactories = new List<ITagHandlerFactory>
            {
                new LinebreakFactory(),
                new BoldFactory(),
                new ItalicsFactory(),
                new UnderlineFactory(),
                new HttpLinkFactory(),
                new ClickFactory(),
                new CommandFactory(),
                new WeblinkBbcodeFactory(OpenLicenseLink)
            };

        /// <summary>
        /// Returns null when no handler accepts the front of the buffer; more than one throws a
        /// BbcodeMultipleHandlersException that carries them.
        /// </summary>
        public ITagHandler FindHandler()
        {
            var possibleHandlers = handlers.Where (handler => handler.CanHandle()).ToArray();

            if (possibleHandlers.Count() > 1)
            {
                throw new BbcodeMultipleHandlersException (possibleHandlers);
            }

            return possibleHandlers.FirstOrDefault();
        }

        /// <summary>
        /// True when any handler sees one of its own closing tags at the front.
        /// </summary>
        public bool IsClosingTag()
        {
            return handlers.Any (handler => handler.IsClosing());
        }

        protected void AddHandler(ITagHandler handler)
        {
            foreach (string tag in handler.ExclusiveTags())
            {
                if (exclusiveTags.Contains(tag))
                {
                    throw new BbcodeException("tag " + tag +" is already processed by other handler");
                }
                exclusiveTags.Add(tag);
            }
            Framework.Toolkit.Logger.Debug("Adding BBCode handler with exclusive tags: " + string.Join(", ", handler.ExclusiveTags().ToArray()) , handler);
            handlers.Add(handler);
        }

        public static void RegisterDefaultHandler(ITagHandlerFactory factory)
        {
            lock (registeredFactories)
            {
                registeredFactories.Add (factory);
            }
        }

        /// <summary>
        /// Each call creates a new set and asks every factory for a handler bound to the given
        /// buffer.
        /// </summary>
        public static TagHandlers GetDefaultHandlers(BbcodeBuffer inputStream)
        {
            var tagHandlers = new TagHandlers();
            lock (registeredFactories)
            {
                foreach (var factory in registeredFactories)
                {
                    tagHandlers.AddHandler (factory.Create (inputStream));
                }
            }

            return tagHandlers;
        }

        /// <summary>
        /// Open a license link.
        /// </summary>
        /// <param name="weblinkId">The weblink id.</param>
        public static void OpenLicenseLink(int weblinkId)
        {
            try
            {
                // The int is cast to WebLinkId and the URL is built for the current UI culture.
                Ellemex.License.CWebLinkAdapter cWebLink = new Ellemex.License.CWebLinkAdapter(
                    (Ellemex.License.WebLinkId)weblinkId,
                    System.Globalization.CultureInfo.CurrentUICulture);

                string url = cWebLink.GetURL();

                // Only one customer requests the bit4id soft token! So only for its SOGEN ID we change
                // the URL to retrieve that soft token.
                if (url.Contains("161998015"))
                {
                    // The pair is replaced only when an '&' follows it: for "...?sogen_id=5&x=1"
                    // the text from pos up to the '&' is swapped, giving "...?sogen_id=18&x=1"; as
                    // the last pair it stays and OpenPage runs.
                    int pos = url.IndexOf("sogen_id");
                    if (pos >= 0)
                    {
                        int endPos = url.IndexOf('&', pos);
                        if (endPos > pos)
                        {
                            url = url.Remove(pos, endPos - pos);
                            url = url.Insert(pos, "sogen_id=18");
                            try
                            {
                                System.Diagnostics.Process.Start(url);
                                return;
                            }
                            catch (System.Exception ex)
                            {
                                // If starting the rewritten URL fails, the error is traced and the
                                // page is opened through OpenPage below.
                                System.Diagnostics.Trace.TraceInformation(ex.ToString());
                            }
                        }
                    }
                }
                cWebLink.OpenPage();
            }
            catch (System.Exception ex)
            {
                // Any failure is traced and reported through Trace.Fail instead of being thrown to
                // the caller.
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
                System.Diagnostics.Trace.Fail("Weblink {0} cannot be opened.", weblinkId.ToString());
            }
        }
    }
}
