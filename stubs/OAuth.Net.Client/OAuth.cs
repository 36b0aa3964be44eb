// Stand-in for the outside OAuth 1.0 client library (namespaces OAuth.Net and OAuth.Net.Client),
// which no registry serves: HMAC-SHA1 signed requests with consumer and token secrets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace OAuth.Net
{
}

namespace OAuth.Net.Client
{
    public enum HttpMethodType
    {
        GET,
        POST
    }

    public class Consumer
    {
        public Consumer(string key, string secret)
        {
            Key = key;
            Secret = secret;
        }

        public string Key { get; private set; }

        public string Secret { get; private set; }
    }

    public class AccessToken
    {
        public AccessToken(string token, string tokenSecret)
        {
            Token = token;
            TokenSecret = tokenSecret;
        }

        public string Token { get; private set; }

        public string TokenSecret { get; private set; }
    }

    public class Parameter
    {
        public Parameter()
        {
        }

        public Parameter(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }

    public class OAuthResponse
    {
        public string ResponseText { get; internal set; }
    }

    public class OAuthService
    {
        static readonly Random random = new Random();

        public OAuthService()
        {
        }

        public OAuthService(string consumerKey, string consumerSecret)
        {
            Consumer = new Consumer(consumerKey, consumerSecret);
        }

        public Consumer Consumer { get; set; }

        public AccessToken AccessToken { get; set; }

        public string GetNonce()
        {
            lock (random)
            {
                return random.Next(123400, 9999999).ToString() + Guid.NewGuid().ToString("N").Substring(0, 8);
            }
        }

        public string GetTimeStamp()
        {
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        }
    }

    public class OAuthRequest
    {
        List<Parameter> parameters = new List<Parameter>();
        string authorization;

        public Consumer Consumer { get; private set; }
        public AccessToken Token { get; private set; }
        public int RetryCount { get; set; }
        /// <summary>HTTP error statuses for which no retry is made.</summary>
        public Func<int, bool> IgnoreStatusCodeCondition { get; set; }
        public HttpMethodType MethodType { get; set; }
        public string Nonce { get; set; }
        public string TimeStamp { get; set; }
        public string RequestUrl { get; set; }
        public CookieContainer CookieContainer { get; set; }

        public static OAuthRequest Create(Consumer consumer, AccessToken token)
        {
            return new OAuthRequest { Consumer = consumer, Token = token };
        }

        public OAuthRequest Copy()
        {
            OAuthRequest copy = (OAuthRequest)MemberwiseClone();
            copy.parameters = new List<Parameter>(parameters);
            return copy;
        }

        public void AddParameter(Parameter parameter)
        {
            parameters.Add(parameter);
        }

        /// <summary>Signs the request as it stands: OAuth 1.0, HMAC-SHA1.</summary>
        public void CommitRequest()
        {
            List<Parameter> oauth = new List<Parameter>
            {
                new Parameter("oauth_consumer_key", Consumer.Key),
                new Parameter("oauth_nonce", Nonce),
                new Parameter("oauth_signature_method", "HMAC-SHA1"),
                new Parameter("oauth_timestamp", TimeStamp),
                new Parameter("oauth_token", Token.Token),
                new Parameter("oauth_version", "1.0")
            };
            string signature = Sign(MethodType.ToString(), RequestUrl, oauth.Concat(parameters), Consumer.Secret, Token.TokenSecret);
            oauth.Add(new Parameter("oauth_signature", signature));
            authorization = "OAuth " + string.Join(",", oauth.Select(p => Encode(p.Key) + "=\"" + Encode(p.Value) + "\""));
        }

        public OAuthResponse GetResponse()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return Send();
                }
                catch (WebException ex)
                {
                    HttpWebResponse response = ex.Response as HttpWebResponse;
                    bool ignored = response != null && IgnoreStatusCodeCondition != null && IgnoreStatusCodeCondition((int)response.StatusCode);
                    if (ignored || attempt >= RetryCount)
                    {
                        throw;
                    }
                }
            }
        }

        OAuthResponse Send()
        {
            string form = string.Join("&", parameters.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
            string url = RequestUrl;
            if (MethodType == HttpMethodType.GET && form.Length > 0)
            {
                url += (url.Contains("?") ? "&" : "?") + form;
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = MethodType.ToString();
            request.Headers[HttpRequestHeader.Authorization] = authorization;
            request.CookieContainer = CookieContainer;
            if (MethodType == HttpMethodType.POST)
            {
                byte[] body = Encoding.UTF8.GetBytes(form);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new OAuthResponse { ResponseText = reader.ReadToEnd() };
            }
        }

        /// <summary>RFC 5849 percent-encoding: unreserved characters stay, all else is %XX of UTF-8.</summary>
        public static string Encode(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? string.Empty))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append('%').Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }

        /// <summary>The HMAC-SHA1 signature of the OAuth 1.0 base string (method, URL without query, sorted parameters).</summary>
        public static string Sign(string method, string url, IEnumerable<Parameter> parameters, string consumerSecret, string tokenSecret)
        {
            Uri uri = new Uri(url);
            string normalizedUrl = uri.Scheme + "://" + uri.Authority + uri.AbsolutePath;
            string normalizedParameters = string.Join("&", parameters
                .Select(p => new KeyValuePair<string, string>(Encode(p.Key), Encode(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value));
            string baseString = method.ToUpperInvariant() + "&" + Encode(normalizedUrl) + "&" + Encode(normalizedParameters);
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(consumerSecret) + "&" + Encode(tokenSecret))))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
        }
    }
}
