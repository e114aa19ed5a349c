using System;
using System.Collections.Generic;
using System.Linq;

namespace MiniHub.Helper
{
    /// <summary>
    /// The browser's command line: "/name:value" or "-name:value" switches (names as the
    /// properties below, any letter case). A host application that starts the browser names
    /// itself (ClientApplication), its pipe for the results (OutPipeName), the sort order
    /// ("Ascending" or "Descending"), whether one item may be picked (SingleSelection) and the
    /// kinds it browses (SupportedViews: a comma list of Image, Video, Music; all when absent).
    /// </summary>
    public class ArgumentProcessor
    {
        private static readonly ArgumentProcessor instance = new ArgumentProcessor();

        private ArgumentProcessor()
        {
            IsImageBrowsingSupported = true;
            IsVideoBrowsingSupported = true;
            IsMusicBrowsingSupported = true;
        }

        public static ArgumentProcessor Instance
        {
            get { return instance; }
        }

        public string ClientApplication { get; private set; }

        public string OutPipeName { get; private set; }

        public string SortingOrder { get; private set; }

        public bool SingleSelection { get; private set; }

        public bool IsImageBrowsingSupported { get; private set; }

        public bool IsVideoBrowsingSupported { get; private set; }

        public bool IsMusicBrowsingSupported { get; private set; }

        public void Process(IEnumerable<string> arguments)
        {
            if (arguments == null)
            {
                return;
            }

            foreach (var argument in arguments)
            {
                if (argument.Length < 2 || (argument[0] != '/' && argument[0] != '-'))
                {
                    continue;
                }

                var separator = argument.IndexOf(':');
                var name = separator > 1 ? argument.Substring(1, separator - 1) : argument.Substring(1);
                var value = separator > 1 ? argument.Substring(separator + 1) : string.Empty;

                switch (name.ToUpperInvariant())
                {
                    case "CLIENTAPPLICATION":
                        ClientApplication = value;
                        break;
                    case "OUTPIPENAME":
                        OutPipeName = value;
                        break;
                    case "SORTINGORDER":
                        SortingOrder = value;
                        break;
                    case "SINGLESELECTION":
                        SingleSelection = value.Length == 0 || !value.Equals("false", StringComparison.OrdinalIgnoreCase);
                        break;
                    case "SUPPORTEDVIEWS":
                        var kinds = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(kind => kind.Trim()).ToList();
                        IsImageBrowsingSupported = kinds.Contains("Image", StringComparer.OrdinalIgnoreCase);
                        IsVideoBrowsingSupported = kinds.Contains("Video", StringComparer.OrdinalIgnoreCase);
                        IsMusicBrowsingSupported = kinds.Contains("Music", StringComparer.OrdinalIgnoreCase);
                        break;
                }
            }
        }
    }
}
