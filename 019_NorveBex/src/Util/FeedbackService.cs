/*
 * Sends a feedback message with optional file attachments as one HTTP POST that creates a helpdesk
 * ticket, encoding the body by hand as multipart/form-data. SendFeedbackAsync sets up the request
 * and writes the form fields, then each attachment, through the static write helpers. It closes
 * the body with the final boundary and only then reads the response and logs its status to the
 * console. Errors while writing or sending are logged to the console and rethrown to the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace NorveBex.Util
{
    class FeedbackService
    {
        private HttpWebRequest request;
        /// <summary>
        /// This string must not occur inside any field value or attached file, because the receiver
        /// splits the body at each occurrence.
        /// </summary>
        private string boundary = "------WebKitFormBoundaryTzEt4MkeuAmQznx1--";
        /// <summary>
        /// Fixed values sent on every request as the ticket's group, type, priority, status, custom
        /// fields and tag.
        /// </summary>
        private string group_id = "<GROUP_ID>";
        private string type = "Other";
        private string priority = "1";
        private string status = "2";
        private string cf_version = "Other";
        private string cf_categroy = "USBxCOPY";
        private string app_tag = "USBxCOPY Feedback";
        /// <summary>
        /// Writes one text part: a delimiter line, the Content-Disposition header with the blank
        /// line that ends the part headers, the value, and then CRLF. Example: field "status" with
        /// value "2" yields the delimiter, the header naming status, a blank line, then 2 and CRLF.
        /// </summary>
        private void UpdateHeaderData(Stream stream, string field, string data)
        {
            writeBoundaryBytes(stream, boundary, false);
            writeContentDispositionFormDataHeader(stream, field);
            writeString(stream, data);
            writeCRLF(stream);
        }

        /// <summary>
        /// fullName becomes the ticket subject. email and fullName may be null and are then sent
        /// empty. content must not be null, because writeString hands it to Encoding.GetBytes,
        /// which throws on null. attachments must not be null itself, but null entries in it are
        /// skipped.
        /// </summary>
        public async Task SendFeedbackAsync(string fullName, string email, string content, System.Collections.Generic.IEnumerable<FileInfo> attachments)
        {
            // SecurityProtocol here and Expect100Continue below are process-wide
            // ServicePointManager settings, so they also apply to every later request the
            // application makes.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            request = (HttpWebRequest) WebRequest.Create("https://helpdesk.example/api/v2/tickets");
            request.ProtocolVersion = HttpVersion.Version10;
            System.Net.ServicePointManager.Expect100Continue = true;
            // Buffering lets the body be written without a preset ContentLength; the length
            // becomes known once the stream is closed.
            request.AllowWriteStreamBuffering = true;
            request.KeepAlive = true;
            // The header names the boundary without the leading dashes that writeBoundaryBytes
            // adds to each delimiter.
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";
            request.Headers["Authorization"] = "Basic <API_KEY>";
            try
            {
                // The text fields are written in this order, and all of them come before any
                // attachment.
                using (Stream requestStream = request.GetRequestStream())
                {
                    // Write "email" field data
                    UpdateHeaderData(requestStream, "email", email ?? string.Empty);

                    // Write "subject" field data
                    UpdateHeaderData(requestStream, "subject", fullName ?? string.Empty);

                    // Write "description" field data
                    UpdateHeaderData(requestStream, "description", content);

                    // Write "status" field data
                    UpdateHeaderData(requestStream, "status", status);

                    // Write "priority
                    UpdateHeaderData(requestStream, "priority", priority);
                    // Write "type
                    UpdateHeaderData(requestStream, "type", type);

                    // Write "group"
                    UpdateHeaderData(requestStream, "group_id", group_id);

                    // Write "version"
                    UpdateHeaderData(requestStream, "custom_fields[cf_version]", cf_version);

                    // Write "category"
                    UpdateHeaderData(requestStream, "custom_fields[cf_categroy]", cf_categroy);

                    //Write "app"
                    UpdateHeaderData(requestStream, "tags[]", app_tag);
                    
                    // Each file becomes an attachments[] part labelled text/plain whatever its
                    // real content. The whole file is read into memory before it is copied into
                    // the body.
                    foreach (FileInfo file in attachments)
                    {
                        if (file != null)
                        {
                            writeBoundaryBytes(requestStream, boundary, false);
                            writeContentDispositionFileHeader(requestStream, "attachments[]", file.Name,
                                "text/plain");
                            using (FileStream fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                            {
                                var bytes = new byte[fileStream.Length];
                                fileStream.Read(bytes, 0, bytes.Length);
                                fileStream.Close();
                                requestStream.Write(bytes, 0, bytes.Length);
                                writeCRLF(requestStream);
                            }
                        }
                    }

                    // The closing delimiter ends with two dashes and has no CRLF after it.
                    writeBoundaryBytes(requestStream, boundary, true);
                    requestStream.Close();
                }
            }
            catch (Exception e)
            {
                // Logged to the console only; the caller still receives the original exception.
                Console.WriteLine(e.Message);
                throw;
            }
            // Runs only when the body was built in full, so a partial request never reaches
            // GetResponse.
            try
            {
                System.Console.WriteLine("Submitting Request");

                // GetResponse sends the buffered body and throws WebException for error status
                // codes, which the catch below handles.
                WebResponse response = request.GetResponse();
                string responseValue = new StreamReader(response.GetResponseStream()).ReadToEnd();
                // The format puts the numeric code before the name, for example "Status Code: 201
                // Created".
                System.Console.WriteLine("Status Code: {1} {0}", ((HttpWebResponse) response).StatusCode,
                    (int) ((HttpWebResponse) response).StatusCode);
                System.Console.WriteLine("Location: {0}", response.Headers["Location"]);
                System.Console.Out.WriteLine(responseValue);
            }
            catch (WebException wex)
            {
                Console.WriteLine(
                    "API Error: Your request is not successful. If you are not able to debug this error properly, mail us at support@freshdesk.com with the follwing X-Request-Id");
                // Response is null when no HTTP answer arrived, for example on a connection
                // failure, so the request id and error body are logged only when the server
                // replied.
                if (wex.Response != null)
                {
                    Console.WriteLine("X-Request-Id: {0}", wex.Response.Headers["X-Request-Id"]);
                    Console.WriteLine("Error Status Code : {1} {0}", ((HttpWebResponse) wex.Response).StatusCode,
                        (int) ((HttpWebResponse) wex.Response).StatusCode);
                    using (Stream stream = wex.Response.GetResponseStream())
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        Console.Write("Error Response: ");
                        Console.WriteLine(reader.ReadToEnd());
                    }
                }
                // Rethrown after logging so the caller still sees the failure.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, such as reading the response body, is logged and rethrown the
                // same way.
                System.Console.WriteLine("ERROR");
                System.Console.WriteLine(e.Message);
                throw;
            }
        }
        /// <summary>
        /// Every helper encodes with Encoding.ASCII, which replaces each non-ASCII character with
        /// '?'. This applies to field values and file names alike.
        /// </summary>
        static void writeCRLF(Stream o)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes("\r\n");
            o.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// A part delimiter is "--" plus the boundary plus CRLF; the final one is "--" plus the
        /// boundary plus "--".
        /// </summary>
        static void writeBoundaryBytes(Stream o, string b, bool isFinalBoundary)
        {
            string text = isFinalBoundary ? ("--" + b + "--") : ("--" + b + "\r\n");
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            o.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The empty line after the header separates the part's headers from its value.
        /// </summary>
        static void writeContentDispositionFormDataHeader(Stream o, string name)
        {
            string text = "Content-Disposition: form-data; name=\"" + name + "\"\r\n\r\n";
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
            o.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// A file part carries both the field name and the file name, plus a Content-Type line; the
        /// doubled CRLF ends its headers.
        /// </summary>
        static void writeContentDispositionFileHeader(Stream o, string name, string fileName, string contentType)
        {
            string text = "Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + fileName + "\"\r\n";
            text += "Content-Type: " + contentType + "\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            o.Write(bytes, 0, bytes.Length);
        }

        static void writeString(Stream o, string data)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(data);
            o.Write(bytes, 0, bytes.Length);
        }
    }
}
