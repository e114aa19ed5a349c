/*
 * Holds the outcome of one ServiceRequest.Send. While listeners watch, Send moves ResponseState
 * through Loading, Loaded, Interactive and Completed. SetWebResponse then attaches the
 * HttpWebResponse, its status and, for 2xx codes, a ServiceResponseContent over its stream.
 * Dispose releases the content and closes the response; the finalizer runs Dispose(false), which
 * touches neither.
 */
using System;
using System.Net;

namespace DesktopClientLib.ServiceHttpClient
{
    /// <summary>
    ///     A response to a service request.
    /// </summary>
    public class ServiceResponse : IDisposable
    {
        //disposable
        protected ServiceResponseContent content;
        protected ReadyState readyState;
        protected HttpWebResponse response;
        protected short status;
        protected string statusText;
        protected float progress;

        #region Instance methods and properties

        internal ServiceResponse()
        {
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization.
        /// </summary>
        ~ServiceResponse()
        {
            Dispose(false);
        }

        protected internal void SetWebResponse(HttpWebResponse response)
        {
            // OK (200) up to but not including Ambiguous (300): any 2xx status, 204 included, gets
            // a content object, and other statuses leave Content null.
            if (response.StatusCode >= HttpStatusCode.OK && response.StatusCode < HttpStatusCode.Ambiguous)
                this.content = new ServiceResponseContent(response.GetResponseStream());
            this.response = response;
            this.status = (short)response.StatusCode;
            this.statusText = response.StatusDescription;
            this.readyState = ReadyState.Completed;
        }

        ///  Response state.
        public ReadyState ResponseState
        {
            get { return this.readyState; }
            internal set { this.readyState = value; }
        }

        /// Response state progress in percentage.
        public float Progress
        {
            get { return progress; }
            internal set { this.progress = value; }
        }

        /// Response content.
        public ServiceResponseContent Content
        {
            get { return content; }
            internal set { this.content = value; }
        }

        /// HTTP response status.
        public short Status
        {
            get { return this.status; }
            internal set { this.status = value; }
        }

        /// HTTP response status text.
        public String StatusText
        {
            get { return this.statusText; }
            internal set { this.statusText = value; }
        }

        /// Checks whether the response is successful,
        public void EnsureResponseIsSuccessful()
        {
            // Accepts 200 to 299 inclusive. A response never given an HttpWebResponse has status 0
            // and throws.
            if (this.status < 200 || this.status > 299)
                throw new ServiceClientException();
        }

        #endregion

        #region Implementation of IDisposable

        private bool isDisposed = false;

        /// Dispose this object.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// Close request stream and disposed unmanaged resources.
        protected virtual void Dispose(Boolean disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    if (this.content != null)
                    {
                        this.content.Dispose();
                        this.content = null;
                    }
                    if (this.response != null)
                    {
                        this.response.Close();
                    }
                }
            }
            // isDisposed is set on the finalizer path as well, so any later Dispose call does
            // nothing.
            this.isDisposed = true;
        }

        /// Close request stream and disposed unmanaged resources.
        public void Close()
        {
            // Closes only the HTTP response, which also closes the stream the content reads from.
            // Content and isDisposed are left as they are.
            if (response != null)
                response.Close();
        }
        #endregion

        /// <summary>
        /// Uninitialized is the value a new ServiceResponse holds until Send assigns a stage.
        /// </summary>
        public enum ReadyState
        {
            Uninitialized, // 0
            Loading, // 1
            Loaded, // 2
            Interactive, // 3
            Completed, // 4
        }
    }
}
