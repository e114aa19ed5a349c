/*
 * Hosts a service type as a small HTTP server. The constructor turns the contract's WebGet and
 * WebInvoke attributes into routes. Start opens an HttpListener and a background thread that
 * accepts requests, and each request is answered on the thread pool. Answer matches the method and
 * URL against the routes in contract order, creates a service instance, binds the arguments,
 * invokes the operation and writes the result. Stop pauses the listener and Close releases it, and
 * any failure inside a request becomes status 500 without reaching the accept loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.Threading;

namespace NBNetworkLib
{
    /// <summary>
    /// Serves the operations of a service contract over HTTP. Each operation is routed by the
    /// UriTemplate and method of its WebGet/WebInvoke attribute; a Stream parameter takes the
    /// request body, other parameters take the template's variables. A new service instance
    /// answers every request. Results are written as JSON by their data contract, a Stream result
    /// as the raw body.
    /// </summary>
    internal class RestListener : IListener
    {
        /// <summary>
        /// A request whose HTTP method equals HttpMethod and whose URL matches Template calls
        /// Operation.
        /// </summary>
        private class Route
        {
            public string HttpMethod;
            public UriTemplate Template;
            public MethodInfo Operation;
        }

        private readonly string host;
        private readonly int port;
        private readonly Type serviceType;
        private readonly List<Route> routes = new List<Route>();
        /// <summary>
        /// Null until the first Start and again after Close. After Stop, Start reuses the same
        /// instance.
        /// </summary>
        private HttpListener listener;

        public RestListener(string host, int port, Type contractType, Type serviceType)
        {
            this.host = host;
            this.port = port;
            this.serviceType = serviceType;

            // Methods with neither attribute get no route, and WebGet wins when both are present.
            // A missing UriTemplate falls back to the method name, and WebInvoke with no Method
            // defaults to POST.
            foreach (MethodInfo operation in contractType.GetMethods())
            {
                WebGetAttribute get = operation.GetCustomAttributes(typeof(WebGetAttribute), false).OfType<WebGetAttribute>().FirstOrDefault();
                WebInvokeAttribute invoke = operation.GetCustomAttributes(typeof(WebInvokeAttribute), false).OfType<WebInvokeAttribute>().FirstOrDefault();
                if (get != null)
                {
                    routes.Add(new Route() { HttpMethod = "GET", Template = new UriTemplate(get.UriTemplate ?? operation.Name), Operation = operation });
                }
                else if (invoke != null)
                {
                    routes.Add(new Route() { HttpMethod = invoke.Method ?? "POST", Template = new UriTemplate(invoke.UriTemplate ?? operation.Name), Operation = operation });
                }
            }
        }

        public bool IsListening
        {
            get { return listener != null && listener.IsListening; }
        }

        public IEnumerable<IPAddress> LocalIPAddresses
        {
            get
            {
                // In HttpListener prefixes, + and * stand for all host names, so every running,
                // non-loopback IPv4 address of the machine is reported.
                if (host == "+" || host == "*")
                {
                    return NetworkInterface.GetAllNetworkInterfaces()
                        .Where(item => item.OperationalStatus == OperationalStatus.Up && item.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .SelectMany(item => item.GetIPProperties().UnicastAddresses)
                        .Select(item => item.Address)
                        .Where(item => item.AddressFamily == AddressFamily.InterNetwork)
                        .ToArray();
                }

                IPAddress address;
                // A literal address, IPv6 included, is returned as it is. A host name is resolved
                // by DNS and only its IPv4 addresses are kept; a name that can't be resolved
                // throws.
                if (IPAddress.TryParse(host, out address))
                {
                    return new[] { address };
                }
                return Dns.GetHostAddresses(host).Where(item => item.AddressFamily == AddressFamily.InterNetwork).ToArray();
            }
        }

        public void Start()
        {
            if (listener == null)
            {
                listener = new HttpListener();
                listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", host, port));
            }
            listener.Start();

            // The thread captures this instance rather than the field. After Close nulls the field
            // or a later Start makes a new listener, the old loop still tests its own listener and
            // ends with it.
            HttpListener current = listener;
            Thread acceptThread = new Thread(() => AcceptLoop(current));
            // A background thread doesn't keep the process alive.
            acceptThread.IsBackground = true;
            acceptThread.Name = "NBNetworkLib listener " + port;
            acceptThread.Start();
        }

        public void Stop()
        {
            if (listener != null && listener.IsListening)
            {
                // The listener and its prefix are kept, so a later Start resumes the same
                // instance.
                listener.Stop();
            }
        }

        public void Close()
        {
            if (listener != null)
            {
                // Disposes the listener, and the next Start builds a new one with the same prefix.
                listener.Close();
                listener = null;
            }
        }

        private void AcceptLoop(HttpListener current)
        {
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    // Stop or Close ends the wait.
                    return;
                }
                // Answering on a pool thread keeps a slow operation from delaying the next
                // GetContext.
                ThreadPool.QueueUserWorkItem(state => Answer((HttpListenerContext)state), context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            object service = null;
            try
            {
                Uri baseAddress = new Uri(context.Request.Url.GetLeftPart(UriPartial.Authority) + "/");
                UriTemplateMatch match = null;
                Route route = null;
                // The first route in contract order wins if its method matches, ignoring case, and
                // its template matches.
                foreach (Route item in routes)
                {
                    if (!string.Equals(item.HttpMethod, context.Request.HttpMethod, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    match = item.Template.Match(baseAddress, context.Request.Url);
                    if (match != null)
                    {
                        route = item;
                        break;
                    }
                }

                if (route == null)
                {
                    // No match gives 404 with an empty body, and the finally block still closes
                    // the response.
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return;
                }

                // Passing true allows a non-public parameterless constructor. Because each request
                // gets a fresh instance, no instance state carries over between requests.
                service = Activator.CreateInstance(serviceType, true);
                // Such services receive wrappers of this request and response before the operation
                // runs, so they can read the query and set the status or content type.
                INBWebServiceProvider provider = service as INBWebServiceProvider;
                if (provider != null)
                {
                    provider.IncomingRequest = new ListenerRequest(context.Request);
                    provider.OutgoingResponse = new ListenerResponse(response);
                }

                ParameterInfo[] parameters = route.Operation.GetParameters();
                object[] args = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    if (type == typeof(Stream))
                    {
                        args[i] = context.Request.InputStream;
                        continue;
                    }
                    // A parameter name that the template lacks finds nothing here and is handled
                    // like an empty value.
                    string value = match.BoundVariables[parameters[i].Name];
                    if (string.IsNullOrEmpty(value))
                    {
                        // A missing or empty value becomes the type's default: 0 for int, null for
                        // string.
                        args[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                    }
                    else
                    {
                        // The invariant culture makes "3.5" bind as 3.5 for a double on every
                        // machine. A value that can't be converted throws, and the catch turns it
                        // into 500.
                        args[i] = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    }
                }

                // A void operation returns null here. An exception from the operation is wrapped
                // by Invoke and lands in the catch below.
                object result = route.Operation.Invoke(service, args);
                WriteResult(response, result);
            }
            catch (Exception)
            {
                try
                {
                    // Setting the status fails once headers have gone out, for example after part
                    // of a stream result was written, and that failure is ignored.
                    response.StatusCode = (int)HttpStatusCode.InternalServerError;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // The service is disposed even after a failure, and before the response is closed.
                IDisposable disposable = service as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                try
                {
                    // Closing sends the response. An error here, such as from a client that has
                    // gone away, is swallowed.
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private static void WriteResult(HttpListenerResponse response, object result)
        {
            // A null result, including from a void operation, leaves an empty body with the
            // default status 200.
            if (result == null)
            {
                return;
            }

            Stream stream = result as Stream;
            if (stream != null)
            {
                // The result stream is disposed here after copying. A ContentType the service set
                // through IListenerResponse is kept; otherwise the body is sent as octet-stream.
                using (stream)
                {
                    if (string.IsNullOrEmpty(response.ContentType))
                    {
                        response.ContentType = "application/octet-stream";
                    }
                    stream.CopyTo(response.OutputStream);
                }
                return;
            }

            // The JSON is buffered first so ContentLength64 can be set before any byte is written.
            // Any ContentType the service set is replaced with application/json.
            using (MemoryStream body = new MemoryStream())
            {
                new DataContractJsonSerializer(result.GetType()).WriteObject(body, result);
                response.ContentType = "application/json";
                response.ContentLength64 = body.Length;
                // WriteObject leaves the position at the end. Without rewinding, CopyTo would
                // write nothing while the declared length was still sent.
                body.Position = 0;
                body.CopyTo(response.OutputStream);
            }
        }
    }
}
