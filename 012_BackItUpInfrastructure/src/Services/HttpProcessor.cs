/*
 * Handles one accepted TCP connection of a small HTTP/1.0 server. process reads the request line
 * and headers as ASCII and passes a GET request, with this object, to HttpServer.handleGETRequest;
 * every other method gets a 404. The handler writes its reply through the public outputStream,
 * normally starting with writeSuccess. Any failure, including a malformed request line, is logged
 * at debug level, and the socket is always closed afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using BackItUp.NLogger;

namespace BackItUp.Infrastructure.Services
{
    /// <summary>
    /// Serves one connection of an HttpServer: reads the request line and headers, hands a GET
    /// to the server's handleGETRequest, and closes the connection after the reply.
    /// </summary>
    public class HttpProcessor
    {
        private readonly TcpClient socket;
        private readonly HttpServer server;

        public string http_method;
        public string http_url;
        public string http_protocol_versionstring;
        /// <summary>
        /// Header names compare case-insensitively, and a repeated header keeps its last value.
        /// </summary>
        public Hashtable httpHeaders = new Hashtable(StringComparer.OrdinalIgnoreCase);
        public StreamWriter outputStream;

        public HttpProcessor(TcpClient s, HttpServer srv)
        {
            socket = s;
            server = srv;
        }

        public void process()
        {
            try
            {
                using (NetworkStream stream = socket.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // UTF-8 without a byte-order mark, so no preamble bytes come before the status
                    // line.
                    outputStream = new StreamWriter(stream, new UTF8Encoding(false));
                    parseRequest(reader.ReadLine());
                    readHeaders(reader);
                    if (string.Equals(http_method, "GET", StringComparison.OrdinalIgnoreCase))
                    {
                        server.handleGETRequest(this);
                    }
                    else
                    {
                        writeFailure();
                    }
                    // Flushed before the using block disposes the network stream, so buffered
                    // reply text reaches the client.
                    outputStream.Flush();
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.DebugFormat("HttpProcessor exception: {0}", ex);
            }
            finally
            {
                socket.Close();
            }
        }

        private void parseRequest(string request)
        {
            // A missing line (client closed early) becomes empty and fails the three-token check,
            // as does a line with extra spaces; "GET /index HTTP/1.1" splits into exactly three
            // tokens.
            string[] tokens = (request ?? string.Empty).Split(' ');
            if (tokens.Length != 3)
            {
                throw new InvalidDataException("invalid http request line");
            }
            http_method = tokens[0];
            http_url = tokens[1];
            http_protocol_versionstring = tokens[2];
        }

        private void readHeaders(StreamReader reader)
        {
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                // The first colon splits name from value, so "Host: a:8080" gives Host and
                // "a:8080"; lines with no colon, or starting with one, are skipped.
                int separator = line.IndexOf(':');
                if (separator <= 0)
                {
                    continue;
                }
                httpHeaders[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }

        public void writeSuccess(string content_type)
        {
            outputStream.WriteLine("HTTP/1.0 200 OK");
            outputStream.WriteLine("Content-Type: " + content_type);
            outputStream.WriteLine("Connection: close");
            outputStream.WriteLine("");
        }

        public void writeFailure()
        {
            outputStream.WriteLine("HTTP/1.0 404 File not found");
            outputStream.WriteLine("Connection: close");
            outputStream.WriteLine("");
        }
    }
}
