// Stand-in for the remote Ellemex AI cloud service. An HttpListener on 127.0.0.1 serves:
//   POST api/v2/file/upload   stores the request body (Bearer token required), answers its URL;
//   GET  files/<id>/<name>    returns a stored file;
//   POST api/v2/task          creates an image or subtitle task over a stored file;
//   GET  api/v2/task/<id>     advances the task one step (running 50%, then done) and answers it;
//   POST api/v2/task/<id>/cancel, GET api/v2/cost?types=<flags>.
// Any path under api/v1/ is answered with the header X-Api-Deprecated: 1.
// Image tasks return the uploaded image under a name made from the task; subtitle tasks return
// one entry per 5 s of the given duration. No real image or speech processing is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace CymeLixAICloud
{
    public sealed class AICloudServer : IDisposable
    {
        private class StoredFile
        {
            public string Name;
            public byte[] Content;
        }

        private class CloudTask
        {
            public Dictionary<string, object> Request;
            public string Status = "pending";
            public int Progress;
            public List<string> Outputs = new List<string>();
            public List<Dictionary<string, object>> Subtitles = new List<Dictionary<string, object>>();
        }

        private static readonly Dictionary<int, int> CostPerPointType = new Dictionary<int, int>
        {
            { 1, 2 }, { 2, 1 }, { 4, 1 }, { 8, 1 }, { 16, 1 },
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, StoredFile> _files = new Dictionary<string, StoredFile>();
        private readonly Dictionary<string, CloudTask> _tasks = new Dictionary<string, CloudTask>();
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        private int _nextId;

        public string BaseAddress { get; }

        public AICloudServer(int port)
        {
            BaseAddress = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                string path = request.Url.AbsolutePath.TrimStart('/');
                if (path.StartsWith("api/v1/"))
                {
                    response.AddHeader("X-Api-Deprecated", "1");
                    path = "api/v2/" + path.Substring("api/v1/".Length);
                }

                string[] parts = path.Split('/');
                if (request.HttpMethod == "GET" && parts.Length == 3 && parts[0] == "files")
                {
                    StoredFile file;
                    lock (_files)
                    {
                        _files.TryGetValue(parts[1], out file);
                    }

                    if (file == null)
                    {
                        Reply(response, 404, new { code = 404, message = "file not found" });
                        return;
                    }

                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = file.Content.Length;
                    response.OutputStream.Write(file.Content, 0, file.Content.Length);
                    response.Close();
                    return;
                }

                string auth = request.Headers["Authorization"] ?? string.Empty;
                if (path == "api/v2/file/upload" && request.HttpMethod == "POST")
                {
                    if (!auth.StartsWith("Bearer ") || auth.Length <= "Bearer ".Length)
                    {
                        Reply(response, 401, new { code = 401, message = "unauthorized" });
                        return;
                    }

                    var memory = new MemoryStream();
                    request.InputStream.CopyTo(memory);
                    string name = Path.GetFileName(request.Headers["X-File-Name"] ?? "upload.bin");
                    string url = Store(name, memory.ToArray());
                    Reply(response, 200, new { code = 0, data = new { url } });
                    return;
                }

                if (path == "api/v2/task" && request.HttpMethod == "POST")
                {
                    var body = _json.Deserialize<Dictionary<string, object>>(new StreamReader(request.InputStream).ReadToEnd());
                    if (string.IsNullOrEmpty(body.ContainsKey("token") ? body["token"] as string : null))
                    {
                        Reply(response, 401, new { code = 401, message = "unauthorized" });
                        return;
                    }

                    string inputUrl = (body.ContainsKey("imageUrl") ? body["imageUrl"] : body.ContainsKey("speechUrl") ? body["speechUrl"] : null) as string;
                    if (FindFile(inputUrl) == null)
                    {
                        Reply(response, 400, new { code = 400, message = "input file not found: " + inputUrl });
                        return;
                    }

                    string taskId;
                    lock (_tasks)
                    {
                        taskId = "task" + (++_nextId);
                        _tasks[taskId] = new CloudTask { Request = body };
                    }

                    Reply(response, 200, new { code = 0, data = new { taskId } });
                    return;
                }

                if (parts.Length >= 4 && parts[0] == "api" && parts[2] == "task")
                {
                    CloudTask task;
                    lock (_tasks)
                    {
                        _tasks.TryGetValue(parts[3], out task);
                    }

                    if (task == null)
                    {
                        Reply(response, 404, new { code = 404, message = "task not found" });
                        return;
                    }

                    lock (task)
                    {
                        if (parts.Length == 5 && parts[4] == "cancel" && request.HttpMethod == "POST")
                        {
                            if (task.Status == "done")
                            {
                                Reply(response, 409, new { code = 409, message = "task already done" });
                                return;
                            }

                            task.Status = "canceled";
                        }
                        else if (request.HttpMethod == "GET")
                        {
                            Advance(task);
                        }

                        Reply(response, 200, new { code = 0, data = new { status = task.Status, progress = task.Progress, pendingCount = 0, outputs = task.Outputs, subtitles = task.Subtitles } });
                    }

                    return;
                }

                if (path == "api/v2/cost" && request.HttpMethod == "GET")
                {
                    uint types = uint.Parse(request.QueryString["types"] ?? "0");
                    var costs = CostPerPointType.Where(c => (types & c.Key) != 0).Select(c => new { pointType = c.Key, cost = c.Value }).ToList();
                    Reply(response, 200, new { code = 0, data = costs });
                    return;
                }

                Reply(response, 404, new { code = 404, message = "no such endpoint" });
            }
            catch (Exception ex)
            {
                try
                {
                    Reply(response, 500, new { code = 500, message = ex.Message });
                }
                catch (Exception)
                {
                }
            }
        }

        private void Advance(CloudTask task)
        {
            if (task.Status == "pending")
            {
                task.Status = "running";
                task.Progress = 50;
                return;
            }

            if (task.Status != "running")
            {
                return;
            }

            var body = task.Request;
            string group = body["group"] as string;
            if (group == "Subtitle")
            {
                StoredFile speech = FindFile(body["speechUrl"] as string);
                int duration = Convert.ToInt32(body["duration"]);
                for (int begin = 0, n = 1; begin < Math.Max(duration, 1); begin += 5, n++)
                {
                    int end = Math.Min(begin + 5, Math.Max(duration, 1));
                    task.Subtitles.Add(new Dictionary<string, object>
                    {
                        { "subtitle", Path.GetFileNameWithoutExtension(speech.Name) + " " + n },
                        { "translate", string.IsNullOrEmpty(body["translate"] as string) ? string.Empty : body["translate"] + ": " + Path.GetFileNameWithoutExtension(speech.Name) + " " + n },
                        { "begin_time", begin * 1000L },
                        { "end_time", end * 1000L },
                        { "sn", "sn" + n },
                        { "corpus_no", "c" + n },
                    });
                }
            }
            else
            {
                StoredFile image = FindFile(body["imageUrl"] as string);
                string suffix = group == "Restoration" ? string.Join("_", ((System.Collections.ArrayList)body["actions"]).Cast<string>())
                    : group == "RemoveBackground" ? "nobg" : Convert.ToString(body["type"]).ToLowerInvariant();
                string name = Path.GetFileNameWithoutExtension(image.Name) + "_" + suffix + Path.GetExtension(image.Name);
                task.Outputs.Add(Store(name, image.Content));
            }

            task.Status = "done";
            task.Progress = 100;
        }

        private string Store(string name, byte[] content)
        {
            string id;
            lock (_files)
            {
                id = "f" + (++_nextId);
                _files[id] = new StoredFile { Name = name, Content = content };
            }

            return BaseAddress + "files/" + id + "/" + Uri.EscapeDataString(name);
        }

        private StoredFile FindFile(string url)
        {
            if (string.IsNullOrEmpty(url) || !url.StartsWith(BaseAddress + "files/"))
            {
                return null;
            }

            string id = url.Substring((BaseAddress + "files/").Length).Split('/')[0];
            lock (_files)
            {
                _files.TryGetValue(id, out StoredFile file);
                return file;
            }
        }

        private void Reply(HttpListenerResponse response, int statusCode, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(_json.Serialize(body));
            response.StatusCode = statusCode;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
