// Stand-in for the cloud backup service that 063's CallManager calls. An HttpListener on 127.0.0.1 serves:
//   POST connect                            checks an account's e-mail and password, answers a one-time code on the redirect;
//   GET  connect, POST connect (form)       the page a browser signs in on: a form of e-mail and password; the right ones
//                                           redirect the browser to redirect_uri with a one-time code, wrong ones show it again;
//   POST api/v1/oauth/token                 exchanges the code for the account's permanent token;
//   POST api/v1/subscriptions/storage/auth  a storage token and the storage address (permanent token required);
//   GET  api/v1/subscriptions/BackItUpCloud the subscription's space, used counted from the files held (as storage/auth gives it);
//   GET  api/v1/user                        the account's e-mail;
//   POST api/v1/mails/share                 keeps the mail in the account's outbox (no mail is delivered);
//   under storage/ (storage token required): files/create, files/upload?fileid=, files/list, files/download?fileid=,
//   files/delete, files/search?searchcrit=mediatype="image" or mediatype="video" (the files whose MIME type is of one of them),
//   shares/create, shares/list, shares/get?shareid=, shares/delete;
//   GET  s/<shareid>                        a page that links the share's files.
// Accounts are made by CreateAccount (a test, or the command line); everything is kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace BackItUpCloud
{
    public sealed class CloudServer : IDisposable
    {
        private const long Capacity = 1L << 30;
        private const string Provider = "BackItUpCloud";

        private sealed class Entry
        {
            public string Id;
            public string ParentId;
            public string Name;
            public bool IsDir;
            public string MimeType = "application/octet-stream";
            public string Created;
            public string Modified;
            public byte[] Content = new byte[0];
        }

        private sealed class Share
        {
            public string Id;
            public string Created;
            public List<Entry> Files;
        }

        private sealed class Account
        {
            public string Email;
            public string Password;
            public string PermanentToken;
            public string StorageToken;
            public readonly List<Entry> Files = new List<Entry>();
            public readonly List<Share> Shares = new List<Share>();
            public readonly List<Dictionary<string, object>> Outbox = new List<Dictionary<string, object>>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();
        private readonly List<Account> accounts = new List<Account>();
        private readonly Dictionary<string, Account> codes = new Dictionary<string, Account>();
        private int nextId;

        public CloudServer(int port)
        {
            BaseAddress = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseAddress + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Cloud backup stand-in" }.Start();
        }

        public string BaseAddress { get; private set; }

        public void CreateAccount(string email, string password)
        {
            lock (accounts)
            {
                accounts.Add(new Account { Email = email, Password = password });
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    lock (accounts)
                    {
                        Handle(context.Request, context.Response);
                    }
                }
                catch (Exception e)
                {
                    Answer(context.Response, 400, new Dictionary<string, object> { { "code", 400 }, { "message", e.Message } });
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath.TrimEnd();
            var raw = new MemoryStream();
            request.InputStream.CopyTo(raw);
            string body = Encoding.UTF8.GetString(raw.ToArray());
            string authorization = request.Headers["Authorization"];
            if (path == "/connect" && (request.HttpMethod == "GET" || (request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded", StringComparison.Ordinal)))
            {
                var form = HttpUtility.ParseQueryString(body);
                string redirect = Connect(request, form["email"], form["password"]);
                if (redirect == null)
                {
                    string page = "<html><body><form method=\"post\" action=\"/connect" + HttpUtility.HtmlAttributeEncode(request.Url.Query) + "\">"
                        + "<input name=\"email\" placeholder=\"email\"/><input type=\"password\" name=\"password\" placeholder=\"password\"/><input type=\"submit\"/></form></body></html>";
                    Write(response, 200, "text/html; charset=UTF-8", Encoding.UTF8.GetBytes(page));
                    return;
                }

                response.Redirect(redirect);
                response.Close();
            }
            else if (path == "/connect")
            {
                var credentials = json.Deserialize<Dictionary<string, object>>(body);
                string redirect = Connect(request, (string)credentials["email"], (string)credentials["password"]);
                if (redirect == null)
                {
                    Answer(response, 401, new Dictionary<string, object> { { "status", 401 } });
                    return;
                }

                Answer(response, 200, new Dictionary<string, object> { { "status", 200 }, { "redirect_url", redirect } });
            }
            else if (path == "/api/v1/oauth/token")
            {
                Account account;
                string code = HttpUtility.ParseQueryString(body)["code"] ?? string.Empty;
                if (!codes.TryGetValue(code, out account))
                {
                    Answer(response, 401, new Dictionary<string, object> { { "error", "invalid_grant" } });
                    return;
                }

                codes.Remove(code);
                account.PermanentToken = account.PermanentToken ?? NewToken();
                Answer(response, 200, new Dictionary<string, object> { { "token_type", "Bearer" }, { "access_token", account.PermanentToken } });
            }
            else if (path.StartsWith("/api/v1/", StringComparison.Ordinal))
            {
                var account = accounts.FirstOrDefault(a => a.PermanentToken != null && authorization == "Bearer " + a.PermanentToken);
                if (account == null)
                {
                    Fail(response, 401);
                }
                else if (path == "/api/v1/subscriptions/storage/auth")
                {
                    account.StorageToken = NewToken();
                    Ok(response, new Dictionary<string, object>
                    {
                        { "token_type", "Bearer" }, { "access_token", account.StorageToken }, { "api_host", BaseAddress + "/storage" },
                        { "subscriptions", new[] { Subscription(account) } }
                    });
                }
                else if (path == "/api/v1/subscriptions/" + Provider)
                {
                    Ok(response, new[] { Subscription(account) });
                }
                else if (path == "/api/v1/user")
                {
                    Ok(response, new Dictionary<string, object> { { "email", account.Email } });
                }
                else if (path == "/api/v1/mails/share")
                {
                    account.Outbox.Add(json.Deserialize<Dictionary<string, object>>(body));
                    Ok(response, null);
                }
                else
                {
                    Fail(response, 404);
                }
            }
            else if (path.StartsWith("/storage/", StringComparison.Ordinal))
            {
                var account = accounts.FirstOrDefault(a => a.StorageToken != null && authorization == "Bearer " + a.StorageToken);
                if (account == null)
                {
                    Fail(response, 401);
                    return;
                }

                Storage(account, path.Substring("/storage".Length), request, raw.ToArray(), response);
            }
            else if (path.StartsWith("/s/", StringComparison.Ordinal))
            {
                var share = accounts.SelectMany(a => a.Shares).FirstOrDefault(s => s.Id == path.Substring(3));
                if (share == null)
                {
                    Fail(response, 404);
                    return;
                }

                var page = new StringBuilder("<html><body>");
                foreach (var file in share.Files)
                {
                    page.Append("<a href=\"" + DownloadUrl(file) + "\">" + HttpUtility.HtmlEncode(file.Name) + "</a><br/>");
                }

                Write(response, 200, "text/html; charset=UTF-8", Encoding.UTF8.GetBytes(page + "</body></html>"));
            }
            else
            {
                Fail(response, 404);
            }
        }

        /// <summary>The request's redirect_uri with a new one-time code of the account of the e-mail and password; null when none has them.</summary>
        private string Connect(HttpListenerRequest request, string email, string password)
        {
            var account = accounts.FirstOrDefault(a => a.Email == email && a.Password == password);
            if (account == null)
                return null;
            string code = NewToken();
            codes[code] = account;
            return request.QueryString["redirect_uri"] + "?code=" + code;
        }

        private void Storage(Account account, string path, HttpListenerRequest request, byte[] content, HttpListenerResponse response)
        {
            string body = Encoding.UTF8.GetString(content);
            var query = request.QueryString;
            Entry file = account.Files.FirstOrDefault(f => f.Id == query["fileid"]);
            switch (path)
            {
                case "/files/create":
                {
                    var item = json.Deserialize<Dictionary<string, object>>(body);
                    string parentId = (string)item["parentid"];
                    string name = (string)item["name"];
                    if (parentId != "0" && !account.Files.Any(f => f.IsDir && f.Id == parentId))
                    {
                        Fail(response, 404);
                    }
                    else if (account.Files.Any(f => f.ParentId == parentId && f.Name == name))
                    {
                        Fail(response, 409);
                    }
                    else
                    {
                        var entry = new Entry
                        {
                            Id = "f" + (++nextId), ParentId = parentId, Name = name, IsDir = (bool)item["is_dir"],
                            Created = item["creationdate"] as string, Modified = item["modificationdate"] as string
                        };
                        account.Files.Add(entry);
                        Ok(response, EntryJson(entry));
                    }

                    break;
                }

                case "/files/upload":
                    if (file == null || file.IsDir)
                    {
                        Fail(response, 404);
                        break;
                    }

                    file.Content = content;
                    file.MimeType = request.ContentType ?? file.MimeType;
                    Ok(response, EntryJson(file));
                    break;
                case "/files/list":
                    List(response, account.Files.Where(f => f.ParentId == query["parentid"]).Select(EntryJson), query);
                    break;
                case "/files/download":
                    if (file == null || file.IsDir)
                    {
                        Fail(response, 404);
                    }
                    else
                    {
                        Write(response, 200, file.MimeType, file.Content);
                    }

                    break;
                case "/files/delete":
                {
                    string id = (string)json.Deserialize<Dictionary<string, object>>(body)["fileid"];
                    if (account.Files.RemoveAll(f => f.Id == id || f.ParentId == id) == 0)
                    {
                        Fail(response, 404);
                    }
                    else
                    {
                        Ok(response, null);
                    }

                    break;
                }

                case "/files/search":
                {
                    var types = Regex.Matches(query["searchcrit"] ?? string.Empty, "mediatype=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value + "/").ToList();
                    List(response, account.Files.Where(f => !f.IsDir && types.Any(t => f.MimeType.StartsWith(t, StringComparison.OrdinalIgnoreCase))).Select(EntryJson), query);
                    break;
                }

                case "/shares/create":
                {
                    var names = ((System.Collections.IEnumerable)json.Deserialize<Dictionary<string, object>>(body)["filenames"]).Cast<string>();
                    var files = names.Select(name => Find(account, name)).ToList();
                    if (files.Count == 0 || files.Contains(null))
                    {
                        Fail(response, 404);
                        break;
                    }

                    var share = new Share { Id = "s" + (++nextId), Created = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"), Files = files };
                    account.Shares.Add(share);
                    Ok(response, new Dictionary<string, object> { { "share", ShareJson(share) }, { "files", files.Select(EntryJson).ToArray() } });
                    break;
                }

                case "/shares/list":
                    List(response, account.Shares.Select(ShareJson), query);
                    break;
                case "/shares/get":
                {
                    var share = account.Shares.FirstOrDefault(s => s.Id == query["shareid"]);
                    if (share == null)
                    {
                        Fail(response, 404);
                    }
                    else
                    {
                        List(response, share.Files.Select(EntryJson), query);
                    }

                    break;
                }

                case "/shares/delete":
                {
                    string id = (string)json.Deserialize<Dictionary<string, object>>(body)["shareid"];
                    if (account.Shares.RemoveAll(s => s.Id == id) == 0)
                    {
                        Fail(response, 404);
                    }
                    else
                    {
                        Ok(response, null);
                    }

                    break;
                }

                default:
                    Fail(response, 404);
                    break;
            }
        }

        // The account's one subscription, its space used counted from the files it holds.
        private static Dictionary<string, object> Subscription(Account account)
        {
            long used = account.Files.Sum(f => (long)f.Content.Length);
            var space = new Dictionary<string, object> { { "capacity", Capacity }, { "free", Capacity - used }, { "used", used } };
            return new Dictionary<string, object> { { "provider", Provider }, { "space", space } };
        }

        // A path is the names from the root down, joined by '/' ("Media Home/a.jpg").
        private static Entry Find(Account account, string path)
        {
            Entry entry = null;
            foreach (string name in path.Split('/'))
            {
                string parentId = entry == null ? "0" : entry.Id;
                entry = account.Files.FirstOrDefault(f => f.ParentId == parentId && f.Name == name);
                if (entry == null)
                {
                    return null;
                }
            }

            return entry != null && !entry.IsDir ? entry : null;
        }

        private Dictionary<string, object> EntryJson(Entry entry)
        {
            var item = new Dictionary<string, object>
            {
                { "fileid", entry.Id }, { "parentid", entry.ParentId }, { "name", entry.Name }, { "is_dir", entry.IsDir },
                { "creationdate", entry.Created }, { "modificationdate", entry.Modified }
            };
            if (!entry.IsDir)
            {
                item["size"] = (long)entry.Content.Length;
                item["mimetype"] = entry.MimeType;
                item["urls"] = new Dictionary<string, object>
                {
                    { "upload", BaseAddress + "/storage/files/upload?fileid=" + entry.Id }, { "download", DownloadUrl(entry) }
                };
            }

            return item;
        }

        private Dictionary<string, object> ShareJson(Share share)
        {
            string view = BaseAddress + "/s/" + share.Id;
            return new Dictionary<string, object>
            {
                { "fileid", share.Id }, { "parentid", "0" }, { "name", share.Id }, { "is_dir", false },
                { "size", share.Files.Sum(f => (long)f.Content.Length) }, { "mimetype", "text/html" },
                { "creationdate", share.Created }, { "modificationdate", share.Created },
                { "urls", new Dictionary<string, object> { { "view", view }, { "download", view } } }
            };
        }

        private string DownloadUrl(Entry entry)
        {
            return BaseAddress + "/storage/files/download?fileid=" + entry.Id;
        }

        private void List(HttpListenerResponse response, IEnumerable<Dictionary<string, object>> items, System.Collections.Specialized.NameValueCollection query)
        {
            var all = items.ToList();
            int offset = int.Parse(query["offset"] ?? "0");
            var page = all.Skip(offset).Take(int.Parse(query["num"] ?? "500")).ToArray();
            Answer(response, 200, new Dictionary<string, object>
            {
                { "code", 200 }, { "message", "OK" }, { "data", page },
                { "details", new Dictionary<string, object> { { "total", all.Count }, { "count", page.Length } } }
            });
        }

        private void Ok(HttpListenerResponse response, object data)
        {
            var answer = new Dictionary<string, object> { { "code", 200 }, { "message", "OK" } };
            if (data != null)
            {
                answer["data"] = data;
            }

            Answer(response, 200, answer);
        }

        private void Fail(HttpListenerResponse response, int code)
        {
            Answer(response, code, new Dictionary<string, object> { { "code", code }, { "message", ((HttpStatusCode)code).ToString() } });
        }

        private void Answer(HttpListenerResponse response, int status, object answer)
        {
            Write(response, status, "application/json; charset=UTF-8", Encoding.UTF8.GetBytes(json.Serialize(answer)));
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, byte[] content)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
            response.Close();
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
