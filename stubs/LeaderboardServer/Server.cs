// Stand-in for the game's online leaderboard server (a REST content server): answers on this machine the
// requests IXLANOServerController sends, from what was posted to it. Records are kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace Leaderboard
{
    /// <summary>
    /// POST /auth/local with a form (identifier, password) answers a token. Every other path is a collection
    /// (/name) or one of its records (/name/id), asked with "Authorization: Bearer token": GET filters by
    /// field=value, sorts by _sort=field:asc|desc and cuts at _limit; POST adds the form as a record with a
    /// new id; PUT /name/id changes a record's fields from a JSON object.
    /// </summary>
    public sealed class Server : IDisposable
    {
        /// <summary>
        /// Answers each request on a background loop from in-memory state: a login adds a token to
        /// a set, and every other request must carry one and works on a list of records per
        /// collection, created on first use. Here any non-empty identifier and password log in, and
        /// the jwt answered is a random hexadecimal GUID that is never removed, not a signed JSON
        /// Web Token of three dot-separated parts.
        /// </summary>
        public const string DefaultUrl = "http://127.0.0.1:1337/";

        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly Dictionary<string, List<JsonObject>> collections = new Dictionary<string, List<JsonObject>>();
        int lastId;

        public Server(string url)
        {
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Task.Run(Listen);
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            (int status, JsonNode answer) = Handle(request.HttpMethod, path, request.QueryString, request.Headers["Authorization"], body);
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        (int, JsonNode) Handle(string method, string[] path, NameValueCollection query, string authorization, string body)
        {
            if (method == "POST" && string.Join("/", path) == "auth/local")
            {
                NameValueCollection form = HttpUtility.ParseQueryString(body);
                if (string.IsNullOrEmpty(form["identifier"]) || string.IsNullOrEmpty(form["password"])) return Error(400, "identifier and password are required");
                string jwt = Guid.NewGuid().ToString("N");
                lock (tokens) tokens.Add(jwt);
                return (200, new JsonObject { ["jwt"] = jwt, ["user"] = form["identifier"] });
            }
            lock (tokens)
            {
                if (authorization == null || !authorization.StartsWith("Bearer ") || !tokens.Contains(authorization.Substring(7))) return Error(401, "Unauthorized");
            }
            lock (collections)
            {
                if (!collections.TryGetValue(path[0], out List<JsonObject> records))
                {
                    collections[path[0]] = records = new List<JsonObject>();
                }
                if (method == "GET" && path.Length == 1) return (200, new JsonArray(Find(records, query).Select(r => r.DeepClone()).ToArray()));
                if (method == "POST" && path.Length == 1)
                {
                    NameValueCollection form = HttpUtility.ParseQueryString(body);
                    var record = new JsonObject();
                    foreach (string key in form.AllKeys.Where(k => k != null && k != "id"))
                    {
                        record[key] = long.TryParse(form[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out long number) ? JsonValue.Create(number) : JsonValue.Create(form[key]);
                    }
                    record["id"] = (++lastId).ToString(CultureInfo.InvariantCulture);
                    records.Add(record);
                    return (200, record.DeepClone());
                }
                if (method == "PUT" && path.Length == 2)
                {
                    JsonObject record = records.FirstOrDefault(r => (string)r["id"] == path[1]);
                    if (record == null) return Error(404, "Not Found");
                    if (!(JsonNode.Parse(body) is JsonObject changes)) return Error(400, "a JSON object is required");
                    foreach (KeyValuePair<string, JsonNode> field in changes.Where(f => f.Key != "id"))
                    {
                        record[field.Key] = field.Value?.DeepClone();
                    }
                    return (200, record.DeepClone());
                }
            }
            return Error(405, "Method Not Allowed");
        }

        static IEnumerable<JsonObject> Find(List<JsonObject> records, NameValueCollection query)
        {
            IEnumerable<JsonObject> found = records;
            foreach (string key in query.AllKeys.Where(k => k != null && !k.StartsWith("_")))
            {
                found = found.Where(r => r[key]?.ToString() == query[key]).ToList();
            }
            string[] sort = (query["_sort"] ?? "").Split(':');
            if (sort[0] != "")
            {
                found = sort.Length > 1 && sort[1] == "desc" ? found.OrderByDescending(r => Number(r[sort[0]])) : found.OrderBy(r => Number(r[sort[0]]));
            }
            return int.TryParse(query["_limit"], out int limit) ? found.Take(limit) : found;
        }

        static double Number(JsonNode value)
        {
            return double.TryParse(value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0;
        }

        static (int, JsonNode) Error(int status, string message)
        {
            return (status, new JsonObject { ["statusCode"] = status, ["message"] = message });
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
