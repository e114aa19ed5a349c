using System.Collections.Generic;
using Mono.Options;

namespace CalmeVan.helper
{
    /// <summary>
    /// Reads the command line a calling program starts this one with: "-icf &lt;collection file&gt;".
    /// </summary>
    public class CommandLineParser
    {
        public string ImportedCollectionFilePath { get; private set; }

        /// <summary>
        /// False when the arguments hold no collection file or can't be read.
        /// </summary>
        public bool Parse(IEnumerable<string> arguments)
        {
            ImportedCollectionFilePath = null;
            var options = new OptionSet
            {
                { "icf=", path => ImportedCollectionFilePath = path },
            };

            try
            {
                options.Parse(arguments);
            }
            catch (OptionException ex)
            {
                MHStackTrace.Instance.TraceMessage(ex.Message);
                return false;
            }

            return !string.IsNullOrEmpty(ImportedCollectionFilePath);
        }
    }
}
