/*
 * Wraps the body stream of a ServiceResponse and turns it into a string, an XmlSerializer object,
 * an XElement or an XmlDocument. Each ReadAs method consumes the stream, then closes it and sets
 * it to null, so only the first such call per instance reads data. Read hands out the raw stream
 * without closing it. ReadAsXmlSerializable returns default(T) on any error; the other ReadAs
 * methods let exceptions through after closing the stream.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace DesktopClientLib.ServiceHttpClient
{
    /// <summary>
    ///     Service response content.
    /// </summary>
    public class ServiceResponseContent : IDisposable
    {
        // disposable
        private Stream responseStream;

        #region Instance methods and properties

        internal ServiceResponseContent(Stream stream)
        {
            this.responseStream = stream;
        }

        ~ServiceResponseContent()
        {
            Dispose(false);
        }

        /// Read response content as stream.
        public Stream Read()
        {
            // Returns the same stream on every call, and null after any ReadAs call. The caller
            // reads it, but Dispose still closes it.
            return responseStream;
        }

        /// Read response content as string.
        public String ReadAsString()
        {
            StreamReader reader = null;
            try
            {
                // StreamReader detects a byte order mark and otherwise assumes UTF-8. On a repeat
                // call the null stream makes its constructor throw ArgumentNullException.
                reader = new StreamReader(responseStream);
                return reader.ReadToEnd();
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (responseStream != null)
                    responseStream.Close();
                responseStream = null;
            }
        }

        /// Read response content as an object representing by object model.
        public T ReadAsXmlSerializable<T>()
        {
            T ret = default(T);
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                ret = (T)xs.Deserialize(responseStream);
                return ret;
            }
            catch (Exception e)
            {
                // Any exception is traced and yields default(T), which is null for reference
                // types, so a failure and a null result look the same to the caller.
                System.Diagnostics.Trace.TraceError("ReadAsXmlSerializable error " + e.Message);
                return ret;
            }
            finally
            {
                if (responseStream != null)
                    responseStream.Close();
                responseStream = null;
            }
        }

        /// Read response content as XML element.
        public XElement ReadAsXElement()
        {
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(responseStream);
                // XElement.Load reads the root element and its whole subtree from the reader.
                return XElement.Load(reader);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (responseStream != null)
                    responseStream.Close();
                responseStream = null;
            }
        }

        /// Read response content as XML document.
        public XmlDocument ReadAsXmlDocument()
        {
            XmlReader reader = null;
            try
            {
                reader = XmlReader.Create(responseStream);
                XmlDocument ret = new XmlDocument();
                ret.Load(reader);
                return ret;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (responseStream != null)
                    responseStream.Close();
                responseStream = null;
            }
        }

        #endregion

        #region Implementation of IDisposable

        private bool isDisposed = false;

        /// <summary>
        ///     Dispose this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Close request stream and disposed unmanaged resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    // This also closes a stream handed out by Read, unless a ReadAs call has
                    // already closed it.
                    if (this.responseStream != null)
                    {
                        this.responseStream.Close();
                        this.responseStream = null;
                    }
                }
            }
            this.isDisposed = true;
        }
        #endregion
    }
}
