// Stand-in for the team web service, which can't be had here. An HTTP service on this machine
// that answers the client's calls from the data file (teamdata.json), read again on each request;
// access tokens and attendance records are kept in memory. Authorised calls must carry a valid
// OAuth 1.0 HMAC-SHA1 signature and a token it issued, else it answers HTTP 400.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using Newtonsoft.Json.Linq;
using OAuth.Net.Client;

namespace TeamService
{
    public class TeamService
    {
        const int SignInLost = 1001;

        readonly HttpListener listener = new HttpListener();
        readonly string baseUrl;
        readonly string dataPath;
        // access token -> (token secret, user id)
        readonly Dictionary<string, KeyValuePair<string, string>> tokens = new Dictionary<string, KeyValuePair<string, string>>();
        // user id -> attendance records (time, type, befrom)
        readonly Dictionary<string, List<JObject>> attendances = new Dictionary<string, List<JObject>>();

        public TeamService(string baseUrl, string dataPath)
        {
            this.baseUrl = baseUrl;
            this.dataPath = dataPath;
            listener.Prefixes.Add(baseUrl);
        }

        static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: TeamService.exe <program's App.config> <data file>");
                Environment.Exit(2);
            }
            XmlDocument config = new XmlDocument();
            config.Load(args[0]);
            string url = config.SelectSingleNode("/configuration/appSettings/add[@key='ServiceUrl']/@value").Value;
            new TeamService(url, args[1]).Start();
            Console.WriteLine("TeamService listening on " + url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                lock (tokens)
                {
                    Handle(context);
                }
            }
            catch (Exception ex)
            {
                Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            JObject data = JObject.Parse(File.ReadAllText(dataPath, Encoding.UTF8));
            string path = request.Url.AbsolutePath.TrimStart('/');
            NameValueCollection form = request.HttpMethod == "POST"
                ? HttpUtility.ParseQueryString(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd())
                : request.QueryString;

            if (path == "api/signin")
            {
                SignIn(context, data, form);
                return;
            }
            if (path == "api/version")
            {
                Json(context, Result(true, 0, new JObject { ["versioncode"] = data["version"]["versioncode"], ["content"] = data["version"]["content"] }));
                return;
            }
            if (path == "download/GarvoVelSetup.msi")
            {
                int size = (int?)data["version"]["installersize"] ?? 0;
                if (size <= 0)
                {
                    Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("no installer"));
                    return;
                }
                byte[] installer = new byte[size];
                Encoding.ASCII.GetBytes("stand-in installer " + data["version"]["versioncode"]).CopyTo(installer, 0);
                Reply(context, 200, "application/octet-stream", installer);
                return;
            }
            if (path.StartsWith("api/logo/"))
            {
                Reply(context, 200, "image/png", Logo(path.Substring("api/logo/".Length)));
                return;
            }

            // Authorised calls.
            string userId = Authorise(request, data, form);
            if (userId == null)
            {
                Reply(context, 400, "text/plain", Encoding.UTF8.GetBytes("invalid OAuth request"));
                return;
            }
            JObject user = Users(data).FirstOrDefault(u => (string)u["userid"] == userId);
            if (user == null)
            {
                Json(context, Result(false, SignInLost, "登录已失效，请重新登录。"));
                return;
            }
            switch (path)
            {
                case "api/userdetail":
                    Json(context, Result(true, 0, new JObject
                    {
                        ["name"] = user["name"],
                        ["logo"] = "api/logo/" + userId,
                        ["teamid"] = user["teamid"],
                        ["teamstatus"] = user["teamstatus"],
                        ["userid"] = userId,
                        ["platformurl"] = baseUrl
                    }));
                    break;
                case "api/enterprise":
                    JObject enterprise = ((JArray)data["enterprises"]).Cast<JObject>()
                        .FirstOrDefault(en => string.Equals((string)en["pid"], form["enterpriseid"], StringComparison.OrdinalIgnoreCase));
                    Json(context, enterprise == null ? Result(false, 3, "企业不存在。") : Result(true, 0, enterprise));
                    break;
                case "api/newmsgs":
                    JObject counts = (JObject)user["msgs"] ?? new JObject();
                    JObject result = Result(true, 0, new JObject(counts.Properties().Where(p => p.Name != "remind")));
                    result["remind"] = new JObject { ["count"] = counts["remind"] ?? new JValue(0) };
                    Json(context, result);
                    break;
                case "api/attendance":
                    Json(context, CheckInOut(userId, form));
                    break;
                case "api/attendancedetail":
                    Json(context, Result(true, 0, new JArray(Today(userId))));
                    break;
                default:
                    Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    break;
            }
        }

        void SignIn(HttpListenerContext context, JObject data, NameValueCollection form)
        {
            if (form["consumerkey"] != (string)data["consumerkey"])
            {
                Json(context, Result(false, 4, "未授权的客户端。"));
                return;
            }
            JObject user = Users(data).FirstOrDefault(u => (string)u["username"] == form["username"]);
            if (user == null || !string.Equals(Md5((string)user["password"]), form["password"], StringComparison.OrdinalIgnoreCase))
            {
                Json(context, Result(false, 2, "用户名或密码错误。"));
                return;
            }
            string token = NewSecret();
            string secret = NewSecret();
            tokens[token] = new KeyValuePair<string, string>(secret, (string)user["userid"]);
            context.Response.Headers.Add("Set-Cookie", "XFUSER=" + NewSecret() + "; path=/");
            Json(context, Result(true, 0, "oauth_token=" + token + "&oauth_token_secret=" + secret));
        }

        /// <summary>The user id of a correctly signed request with a known token, else null.</summary>
        string Authorise(HttpListenerRequest request, JObject data, NameValueCollection form)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("OAuth "))
            {
                return null;
            }
            Dictionary<string, string> oauth = Regex.Matches(header.Substring(6), "([^=, ]+)=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => Uri.UnescapeDataString(m.Groups[1].Value), m => Uri.UnescapeDataString(m.Groups[2].Value));
            string token, signature;
            KeyValuePair<string, string> issued;
            if (!oauth.TryGetValue("oauth_token", out token) || !oauth.TryGetValue("oauth_signature", out signature)
                || !tokens.TryGetValue(token, out issued) || oauth["oauth_consumer_key"] != (string)data["consumerkey"])
            {
                return null;
            }
            List<Parameter> parameters = oauth.Where(p => p.Key != "oauth_signature").Select(p => new Parameter(p.Key, p.Value)).ToList();
            parameters.AddRange(form.AllKeys.Select(k => new Parameter(k, form[k])));
            string url = request.Url.GetLeftPart(UriPartial.Path);
            string expected = OAuthRequest.Sign(request.HttpMethod, url, parameters, (string)data["consumersecret"], issued.Key);
            return expected == signature ? issued.Value : null;
        }

        JObject CheckInOut(string userId, NameValueCollection form)
        {
            int type;
            if (!int.TryParse(form["type"], out type) || (type != 0 && type != 1))
            {
                return Result(false, 5, "考勤类型错误。");
            }
            List<JObject> records = Today(userId);
            // A check-in starts the day over; a check-out replaces an earlier one.
            records.RemoveAll(r => type == 0 || (int)r["type"] == 1);
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            records.Add(new JObject { ["time"] = time, ["type"] = type, ["befrom"] = form["fromtype"] == "2" ? 1 : 0 });
            return Result(true, 0, new JObject { ["time"] = time });
        }

        List<JObject> Today(string userId)
        {
            List<JObject> records;
            if (!attendances.TryGetValue(userId, out records))
            {
                attendances[userId] = records = new List<JObject>();
            }
            records.RemoveAll(r => DateTime.Parse((string)r["time"]).Date != DateTime.Today);
            return records;
        }

        static IEnumerable<JObject> Users(JObject data)
        {
            return ((JArray)data["users"]).Cast<JObject>();
        }

        static JObject Result(bool success, int errorCode, JToken data)
        {
            return new JObject { ["issuccess"] = success, ["errorcode"] = errorCode, ["data"] = data };
        }

        /// <summary>A square in a colour taken from the user id.</summary>
        static byte[] Logo(string userId)
        {
            int hash = userId.Aggregate(17, (h, c) => h * 31 + c);
            using (Bitmap bitmap = new Bitmap(96, 96))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.FromArgb(255, (hash >> 16) & 0xFF, (hash >> 8) & 0xFF, hash & 0xFF));
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        static string NewSecret()
        {
            return Guid.NewGuid().ToString("N");
        }

        static void Json(HttpListenerContext context, JObject body)
        {
            Reply(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body.ToString()));
        }

        static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
