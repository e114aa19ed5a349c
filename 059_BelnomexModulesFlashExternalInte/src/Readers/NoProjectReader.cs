/*
 * Fallback reader for a document that matches no known project type. It keeps the raw text but
 * reports no product, theme, photos or quantity.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class NoProjectReader : IProjectReader
    {
        private readonly string _document;

        public string Document
        {
            get { return _document; }
        }

        public string ProductId
        {
            get { return null; }
        }

        public string ProductPlu
        {
            get { return null; }
        }

        public string ThemeUrl
        {
            get { return null; }
        }

        public string[] Photos
        {
            // Photos and AutofillPhotos return null rather than empty arrays, so callers must
            // check for null before iterating.
            get { return null; }
        }

        public string[] AutofillPhotos
        {
            get { return null; }
        }

        [CLSCompliant(false)]
        public uint Quantity
        {
            // Quantity is always 0 for this reader.
            get { return 0; }
        }

        public NoProjectReader(string document)
        {
            _document = document;
        }
    }
}
