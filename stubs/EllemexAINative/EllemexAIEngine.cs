// Stand-in for the maker's native AI library (EllemexAI DLL). It holds the task handles and sends
// each call to the AI cloud service over HTTP. The service address comes from the setting
// CYMELIX_AI_BASE_ADDRESS (environment) or appSettings "CymeLixAIBaseAddress", else the loopback
// default http://127.0.0.1:18080/.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace EllemexAINative
{
    public static class EllemexAIEngine
    {
        private class TaskHandle
        {
            public IDictionary<string, object> Request;
            public string TaskId;
        }

        private static readonly Dictionary<long, TaskHandle> Handles = new Dictionary<long, TaskHandle>();
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        private static long _nextHandle;

        public static string BaseAddress
        {
            get
            {
                string address = Environment.GetEnvironmentVariable("CYMELIX_AI_BASE_ADDRESS")
                    ?? ConfigurationManager.AppSettings["CymeLixAIBaseAddress"]
                    ?? "http://127.0.0.1:18080/";
                return address.EndsWith("/") ? address : address + "/";
            }
        }

        /// <summary>Returns zero when the request lacks a client id, a token or an input URL.</summary>
        public static IntPtr CreateTask(string clientId, string token, IDictionary<string, object> request)
        {
            string input = (request.ContainsKey("imageUrl") ? request["imageUrl"] : request.ContainsKey("speechUrl") ? request["speechUrl"] : null) as string;
            if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(token) || string.IsNullOrEmpty(input))
            {
                return IntPtr.Zero;
            }

            request["clientId"] = clientId;
            request["token"] = token;
            lock (Handles)
            {
                long handle = ++_nextHandle;
                Handles[handle] = new TaskHandle { Request = request };
                return new IntPtr(handle);
            }
        }

        public static EngineReply ExecuteTask(IntPtr handle, out string taskId)
        {
            TaskHandle task = Find(handle);
            EngineReply reply = Send("POST", "api/v2/task", Json.Serialize(task.Request));
            taskId = reply.ErrorType == 0 ? Convert.ToString(reply.Data["taskId"]) : string.Empty;
            task.TaskId = taskId;
            return reply;
        }

        public static EngineReply QueryTaskStatus(IntPtr handle)
        {
            TaskHandle task = Find(handle);
            return Send("GET", "api/v2/task/" + task.TaskId, null);
        }

        public static bool CancelTask(IntPtr handle)
        {
            TaskHandle task = Find(handle);
            return !string.IsNullOrEmpty(task.TaskId) && Send("POST", "api/v2/task/" + task.TaskId + "/cancel", string.Empty).ErrorType == 0;
        }

        public static void DestroyTask(IntPtr handle)
        {
            lock (Handles)
            {
                Handles.Remove(handle.ToInt64());
            }
        }

        public static EngineReply QueryTaskCost(string clientId, string token, string version, uint types)
        {
            return Send("GET", "api/v2/cost?types=" + types + "&version=" + Uri.EscapeDataString(version ?? string.Empty) + "&c=" + Uri.EscapeDataString(clientId ?? string.Empty), null, token);
        }

        private static TaskHandle Find(IntPtr handle)
        {
            lock (Handles)
            {
                if (!Handles.TryGetValue(handle.ToInt64(), out TaskHandle task))
                {
                    throw new ArgumentException("Invalid task handle.", nameof(handle));
                }

                return task;
            }
        }

        private static EngineReply Send(string method, string path, string body, string token = null)
        {
            var reply = new EngineReply();
            var request = (HttpWebRequest)WebRequest.Create(BaseAddress + path);
            request.Method = method;
            request.Timeout = 30000;
            if (token != null)
            {
                request.Headers["Authorization"] = "Bearer " + token;
            }

            try
            {
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    request.ContentType = "application/json";
                    request.ContentLength = bytes.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    Read(response, reply);
                }
            }
            catch (WebException ex)
            {
                reply.ErrorType = 1;
                reply.Description = ex.Message;
                if (ex.Response is HttpWebResponse response)
                {
                    using (response)
                    {
                        Read(response, reply);
                    }

                    reply.ErrorType = 1;
                }
            }

            return reply;
        }

        private static void Read(HttpWebResponse response, EngineReply reply)
        {
            reply.HttpStatusCode = (int)response.StatusCode;
            reply.ApiDeprecated = response.Headers["X-Api-Deprecated"] == "1";
            reply.ServerBusy = response.StatusCode == HttpStatusCode.ServiceUnavailable;
            string text = new StreamReader(response.GetResponseStream()).ReadToEnd();
            var answer = Json.Deserialize<Dictionary<string, object>>(text);
            if (answer == null)
            {
                return;
            }

            if (answer.ContainsKey("message"))
            {
                reply.Description = Convert.ToString(answer["message"]);
            }

            if (answer.ContainsKey("code") && Convert.ToInt32(answer["code"]) != 0)
            {
                reply.ErrorType = 3;
            }

            if (answer.ContainsKey("data"))
            {
                if (answer["data"] is IDictionary<string, object> data)
                {
                    reply.Data = data;
                }
                else if (answer["data"] is System.Collections.ArrayList items)
                {
                    reply.Items = items.ToArray();
                }
            }
        }
    }
}
