/*
 * Holds the four fields carried with an app store download and converts them to and from a single
 * '|'-separated string. ProductDownloadViewModel appends that string to a transfer Tag and parses
 * it back when the download completes.
 */
namespace Elnolin.Plugins.AppStore.ViewModels
{
    using System;

    /// <summary>
    /// Installation content contains <see cref="ProductInformation"/> and additional information
    /// in the form 'name|license|updated|extension'
    /// </summary>
    public class ProductInformation
    {
        private const char productInformationSplitter = '|';

        public string Name
        {
            get;
            set;
        }

        public string License
        {
            get;
            set;
        }

        public bool NeedUpdated
        {
            get;
            set;
        }

        public bool IsExtension
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null for null, empty or any text that does not split into exactly four fields,
        /// so a Name or License containing '|' never round-trips. The last two fields go through
        /// bool.Parse, which accepts True or False case-insensitively and throws FormatException on
        /// anything else.
        /// </summary>
        public static ProductInformation Parse(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            string[] splitContent = content.Split(productInformationSplitter);
            if (splitContent == null || splitContent.Length != 4)
            {
                return null;
            }

            return new ProductInformation
            {
                Name = splitContent[0],
                License = splitContent[1],
                NeedUpdated = bool.Parse(splitContent[2]),
                IsExtension = bool.Parse(splitContent[3])
            };
        }

        public override string ToString()
        {
            // Booleans print as True or False, which Parse reads back. For example, Name "Fonts",
            // License "L1", false and true give "Fonts|L1|False|True". A null Name or License
            // becomes an empty field.
            return this.Name + productInformationSplitter + this.License + productInformationSplitter + this.NeedUpdated + productInformationSplitter + this.IsExtension;
        }
    }
}
