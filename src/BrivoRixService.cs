/*
 * Talks to a remote web service in two stages: SignIn sends a plain form POST through Post, which
 * keeps the returned XFUSER cookie in CommonService via ParseCookie and turns the reply's data
 * field into an OAuth access token stored on the User. The other calls each copy the template
 * OAuthRequest built by the consumer/access-token constructor, give it a fresh nonce and
 * timestamp, a URL and the shared cookie container, and return the raw response text. Only that
 * constructor sets the request field, so those calls need an instance made with it. Failures
 * become JSON strings with issuccess "false" and a numeric errorcode, so callers get a string to
 * parse rather than an exception from the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using OAuth.Net.Client;
using GarvoVel.Models;
using System.Web;

namespace GarvoVel
{
    /// <summary>
    /// AtTeam网络服务类。
    /// </summary>
    class BrivoRixService : OAuthService
    {
        /// <summary>
        /// Full path of a file named Cookie.bin under the application's base path.
        /// </summary>
        string path = Path.Combine(CommonService.BaseApplicationPath, "Cookie.bin");

        #region authr登录前定义
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="consumerKey"></param>
        /// <param name="consumerSecret"></param>
        internal BrivoRixService(string consumerKey, string consumerSecret)
            : base(consumerKey, consumerSecret)
        {

        }
        #endregion

        #region 用于每次发送已授权的OAuth请求都要用到的信息，继承自父类
        /// <summary>
        /// OAuth请求接口。
        /// </summary>
        OAuthRequest request;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="consumer"></param>
        /// <param name="accesstoken"></param>
        public BrivoRixService(Consumer consumer, AccessToken accesstoken)
        {
            // The request field has no initializer, so in this constructor it is null here and the
            // template is built.
            if (request == null)
            {
                // Template request holding the consumer and access token; each call works on a
                // Copy, so per-call nonce, URL, method and parameters stay out of the template.
                request = OAuthRequest.Create(consumer, accesstoken);
                // The retry count is set to zero.
                request.RetryCount = 0;
                // The predicate holds for status codes 500 and above, e.g. 503, but not for 400 or
                // 404.
                request.IgnoreStatusCodeCondition = i => i >= 500;
                // Default method for copies; GetUserNewMsgs switches its copy to GET, and the
                // other methods either keep POST or set it again.
                request.MethodType = HttpMethodType.POST;
            }
        }
        #endregion

        #region 登录已认证通过的接口
        /// <summary>
        /// 登录后获取用户发送给用户的新消息。
        /// </summary>
        internal string GetUserNewMsgs(User User)
        {
            // Copy so that this call's settings do not leak into later requests built from the
            // template.
            OAuthRequest newReQuest = request.Copy();
            // A new nonce and timestamp per call, since the copied template would otherwise carry
            // the same values into every request.
            newReQuest.Nonce = GetNonce();
            newReQuest.TimeStamp = GetTimeStamp();
            newReQuest.RequestUrl = CommonService.GetMsgListUri;
            newReQuest.MethodType = HttpMethodType.GET;
            // Shares the container that ParseCookie stored after SignIn's POST, so the XFUSER
            // cookie goes out with the signed request.
            newReQuest.CookieContainer = CommonService.CookieContainer;
            // Runs after URL, method and cookies are set; GetResponse then sends the request.
            newReQuest.CommitRequest();

            string result = string.Empty;
            try
            {
                OAuthResponse oauthResult = newReQuest.GetResponse();
                result = oauthResult.ResponseText;
            }
            catch (WebException ex)
            {
                // ex.Response can be null when no HTTP reply arrived, e.g. a connection failure,
                // hence the null check. A 400 reply maps to ResponseCode.BadRequest, any other web
                // failure to 2005.
                HttpWebResponse httpWebRes = ex.Response as HttpWebResponse;
                if (httpWebRes != null && httpWebRes.StatusCode == HttpStatusCode.BadRequest)
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"" + ResponseCode.BadRequest + "\",\"data\":\"" + ex.Message + "\"}";
                }
                else
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"2005\",\"data\":\"" + ex.Message + "\"}";
                }
                Log.Error("BrivoRixService-GetUserNewMsgs异常：", ex);
            }
            catch (Exception ex)
            {
                // Non-web failures, such as an error while reading the response, map to errorcode
                // 2006.
                result = "{\"issuccess\":\"false\",\"errorcode\":\"2006\",\"data\":\"" + ex.Message + "\"}";
                Log.Error("BrivoRixService-GetUserNewMsgs异常：", ex);
            }
            return result;
        }

        /// <summary>
        /// 登录后获取用户主界面信息。
        /// </summary>
        internal string GetUserDetail(string appversion)
        {
            OAuthRequest newReQuest = request.Copy();
            newReQuest.Nonce = GetNonce();
            newReQuest.TimeStamp = GetTimeStamp();
            // The parameter key is sent exactly as written here.
            newReQuest.AddParameter(new Parameter("appversioin", appversion));
            // No MethodType is set, so this request keeps the template's POST.
            newReQuest.RequestUrl = CommonService.GetUserDetailForDesktopUri;
            newReQuest.CookieContainer = CommonService.CookieContainer;
            newReQuest.CommitRequest();

            string result = string.Empty;
            try
            {
                OAuthResponse oauthResult = newReQuest.GetResponse();
                result = oauthResult.ResponseText;
            }
            catch (WebException ex)
            {
                HttpWebResponse httpWebRes = ex.Response as HttpWebResponse;
                if (httpWebRes != null && httpWebRes.StatusCode == HttpStatusCode.BadRequest)
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"" + ResponseCode.BadRequest + "\",\"data\":\"" + ex.Message + "\"}";
                }
                else
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"2005\",\"data\":\"" + ex.Message + "\"}";
                }
                Log.Error("BrivoRixService-GetUserDetail异常：", ex);
            }
            catch (Exception ex)
            {
                result = "{\"issuccess\":\"false\",\"errorcode\":\"2006\",\"data\":\"" + ex.Message + "\"}";
                Log.Error("BrivoRixService-GetUserDetail异常。", ex);
            }
            return result;
        }
        #endregion

        #region 未登录授权前的接口
        /// <summary>
        /// 登录AtTeam的WebService。
        /// </summary>
        /// <param name="UserName">用户名。</param>
        /// <param name="Password">密码。</param>
        /// <returns>提示信息。</returns>
        internal string SignIn(string UserName, string Password, User User, string appverison)
        {
            try
            {
                // Form body for the unsigned sign-in POST; user name and password are URL-encoded,
                // while callback, consumer key and version are inserted as they are.
                string msg = string.Format("username={0}&password={1}&callback={2}&consumerkey={3}&versioncode={4}", HttpUtility.UrlEncode(UserName), HttpUtility.UrlEncode(Password), CommonService.CallbackUrl, CommonService.ConsumerKey, appverison);
                // Post also stores the XFUSER cookie as a side effect, and on failure returns JSON
                // with issuccess "false" and errorcode 1004, which takes the else branch below and
                // returns the failure message.
                string responseResult = Post(CommonService.SignInUri, msg, Encoding.UTF8);
                // 对提交保存记录的结果进行验证。
                JObject jsonResult = JObject.Parse(responseResult);
                // Convert.ToBoolean parses "true"/"false" regardless of case; a missing property
                // throws, and the catch below returns the exception message.
                bool isSuccess = Convert.ToBoolean(jsonResult.Property("issuccess").Value.ToString());
                int ErrorCode = Convert.ToInt32(jsonResult.Property("errorcode").Value.ToString());
                // An empty return string means success; any other string is a message to show the
                // user.
                if (isSuccess)
                {
                    if (ErrorCode == 0)
                    {
                        #region 拿到授权所需Token
                        // data holds a query-style string, e.g.
                        // "oauth_token=abc&oauth_token_secret=xyz", giving two parameters with
                        // keys oauth_token and oauth_token_secret.
                        List<Parameter> parameters = ParseParameters(jsonResult.Property("data").Value.ToString());
                        // Find returns null when a key is absent, so reading Value then throws and
                        // the catch returns the exception message.
                        AccessToken = new AccessToken(parameters.Find(p => p.Key == "oauth_token").Value, parameters.Find(p => p.Key == "oauth_token_secret").Value);
                        // Copies the token pair onto the user's settings; AccessToken stays set on
                        // this service too.
                        User.UserTokenSetting.AccessToken = AccessToken.Token;
                        User.UserTokenSetting.AccessTokenSecret = AccessToken.TokenSecret;
                        #endregion
                        return string.Empty;
                    }
                    else if (ErrorCode == 1)
                    {
                        // errorcode 1 means the account still needs registration, which the
                        // desktop client cannot do, so a fixed message is returned instead of a
                        // token.
                        return "很抱歉，桌面客户端目前还不支持注册流程，请使用浏览器或手机客户端完成注册后再登录桌面客户端。";
                    }
                    else
                    {
                        return "未知功能。";
                    }
                }
                else
                {
                    // On failure the server's data text is both logged and returned as the
                    // message.
                    Log.Info("BrivoRixService-" + jsonResult.Property("data").Value.ToString());
                    return jsonResult.Property("data").Value.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.Error("BrivoRixService-SignIn=>" + ex.Message);
                return ex.Message;
            }
        }


        /// <summary>
        /// 拿到AccessToken值。
        /// </summary>
        /// <param name="s">要拿到AccessToken的websevice返回的结果对象。</param>
        /// <returns></returns>
        internal static List<Parameter> ParseParameters(string s)
        {
            // Splits on '&' and then on '='; "a=1&b=2" gives (a,1),(b,2). A pair with no '='
            // throws IndexOutOfRangeException, and in "k=x=y" only "x" is kept as the value.
            List<Parameter> parameters = new List<Parameter>();
            string[] strArr = s.Split('&');
            foreach (string item in strArr)
            {
                parameters.Add(new Parameter() { Key = item.Split('=')[0], Value = item.Split('=')[1] });
            }
            return parameters;
        }
        #endregion

        #region HTTP-POST请求方法
        /// <summary>
        /// Sends data as a form-encoded POST and returns the response body; no exception leaves
        /// this method, since failures come back as JSON with errorcode 1004.
        /// </summary>
        public string Post(string weburl, string data, Encoding encode)
        {
            HttpWebRequest myRequest = null;
            HttpWebResponse httpWebResponse = null;
            Stream responseStream = null;
            string responseResult = string.Empty;
            try
            {
                // ContentLength must be the byte count in the chosen encoding, not the character
                // count; in UTF-8 a Chinese character takes three bytes.
                byte[] payload = encode.GetBytes(data);
                myRequest = (HttpWebRequest)WebRequest.Create(new Uri(weburl));
                myRequest.Method = "POST";
                myRequest.ContentType = "application/x-www-form-urlencoded";
                myRequest.ContentLength = payload.Length; 
                // KeepAlive is turned off, so the connection is not kept open after this request.
                myRequest.KeepAlive = false;
                //请求写入
                Stream newStream = myRequest.GetRequestStream();
                newStream.Write(payload, 0, payload.Length);
                // The request stream is closed before GetResponse is called.
                newStream.Close();

                httpWebResponse = (HttpWebResponse)myRequest.GetResponse();
                responseStream = httpWebResponse.GetResponseStream();

                // The reply is decoded with the same encoding used for the request body.
                using (StreamReader streamReader = new StreamReader(responseStream, encode))
                {
                    responseResult = streamReader.ReadToEnd();
                }

                // With several Set-Cookie headers, Get returns them joined by commas; ParseCookie
                // reads only the text before the first ';'.
                string headercookie = httpWebResponse.Headers.Get("Set-Cookie");
                if (!string.IsNullOrEmpty(headercookie))
                {
                    ParseCookie(headercookie);
                }
            }
            catch (Exception ex)
            {
                return "{\"issuccess\":\"false\",\"errorcode\":\"1004\",\"data\":\"" + ex.Message + "\"}";
            }
            finally
            {
                // Runs on success and on the 1004 error return, so the stream and response are
                // closed on both paths.
                if (responseStream != null)
                {
                    responseStream.Close();
                }

                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }
            return responseResult;
        }
        #endregion

        /// <summary>
        /// Returns whether an XFUSER cookie was found; Post ignores the result, so a missing cookie
        /// leaves the previous container in place.
        /// </summary>
        private bool ParseCookie(string cookieString)
        {
            if (string.IsNullOrEmpty(cookieString))
            {
                return false;
            }
            try
            {
                // The first segment is taken as the name=value pair; attributes such as path or
                // expires follow it.
                string[] cookeisArr = cookieString.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (cookeisArr != null && cookeisArr.Length > 0)
                {
                    // Only a header whose first cookie is XFUSER is used; e.g. "SID=1; XFUSER=2"
                    // returns false.
                    if (cookeisArr[0].StartsWith("XFUSER="))
                    {
                        // Takes the text after the first '='; "XFUSER=abc; path=/" gives "abc".
                        cookieString = cookeisArr[0].Substring(cookeisArr[0].IndexOf('=') + 1);

                        CookieContainer cookieContainer = new CookieContainer();
                        // CookieString holds a URL-encoded value, while the Cookie object below
                        // holds the value as received.
                        CommonService.CookieString = "XFUSER=" + HttpUtility.UrlEncode(cookieString);
                        // The Cookie constructor throws CookieException for values containing
                        // characters such as ',' or ';'; the catch logs this and returns false.
                        Cookie cookie = new Cookie("XFUSER", cookieString, "/", CommonService.domain);
                        cookieContainer.Add(cookie);

                        // Replaces the shared container with one holding only this cookie; every
                        // later authorized request attaches it.
                        CommonService.CookieContainer = cookieContainer;
                        
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                
                Log.Error("BrivoRixService-ParseCookie:" + ex.Message);
                return false;
            }
        }

        #region 考勤
        /// <summary>
        /// 考勤服务
        /// </summary>
        /// <returns></returns>
        internal string Attendance(int type)
        {
            // Same copy-and-sign pattern as the other authorized calls, with type sent as its
            // decimal string, e.g. 1 becomes "1".
            OAuthRequest newReQuest = request.Copy();
            newReQuest.Nonce = GetNonce();
            newReQuest.TimeStamp = GetTimeStamp();
            newReQuest.AddParameter(new Parameter("type", type.ToString()));
            //桌面端参数
            newReQuest.AddParameter(new Parameter("fromtype", "2"));
            //桌面端考勤地址
            newReQuest.RequestUrl = CommonService.AttendanceUrl;
            // Set again on the copy, matching the template's POST.
            newReQuest.MethodType = HttpMethodType.POST;
            newReQuest.CookieContainer = CommonService.CookieContainer;
            // Parameters are added before this call so they are part of the committed request.
            newReQuest.CommitRequest();

            string result = string.Empty;
            try
            {
                OAuthResponse oauthResult = newReQuest.GetResponse();

                result = oauthResult.ResponseText;
            }
            catch (WebException ex)
            {
                HttpWebResponse httpWebRes = ex.Response as HttpWebResponse;
                if (httpWebRes != null && httpWebRes.StatusCode == HttpStatusCode.BadRequest)
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"" + ResponseCode.BadRequest + "\",\"data\":\"" + ex.Message + "\"}";
                }
                else
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"2005\",\"data\":\"" + ex.Message + "\"}";
                }
                Log.Error("BrivoRixService-Attendance异常：", ex);
            }
            catch (Exception ex)
            {
                result = "{\"issuccess\":\"false\",\"errorcode\":\"2006\",\"data\":\"" + ex.Message + "\"}";
                Log.Error("BrivoRixService-Attendance异常：", ex);
            }
            return result;
        }
        #endregion

        #region 考勤详情
        /// <summary>
        /// 考勤详情
        /// </summary>
        /// <returns></returns>
        internal string GetAttendance()
        {
            // Sends no parameters beyond the OAuth fields and cookie, only the detail URL.
            OAuthRequest newReQuest = request.Copy();
            newReQuest.Nonce = GetNonce();
            newReQuest.TimeStamp = GetTimeStamp();
            newReQuest.RequestUrl = CommonService.AttendanceDetailUrl;
            newReQuest.MethodType = HttpMethodType.POST;
            newReQuest.CookieContainer = CommonService.CookieContainer;
            newReQuest.CommitRequest();

            string result = string.Empty;
            try
            {
                OAuthResponse oauthResult = newReQuest.GetResponse();
                result = oauthResult.ResponseText;
            }
            catch (WebException ex)
            {
                HttpWebResponse httpWebRes = ex.Response as HttpWebResponse;
                if (httpWebRes != null && httpWebRes.StatusCode == HttpStatusCode.BadRequest)
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"" + ResponseCode.BadRequest + "\",\"data\":\"" + ex.Message + "\"}";
                }
                else
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"2005\",\"data\":\"" + ex.Message + "\"}";
                }
                // Only the message is logged here, not the exception object.
                Log.Error("BrivoRixService-GetAttendance异常：" + ex.Message);
            }
            catch (Exception ex)
            {
                result = "{\"issuccess\":\"false\",\"errorcode\":\"2006\",\"data\":\"" + ex.Message + "\"}";
                Log.Error("BrivoRixService-GetAttendance异常：", ex);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Posts the given enterprise id to the enterprise detail URL, using the same signing,
        /// cookie and error mapping as the other authorized calls.
        /// </summary>
        internal string GetEnterpiseDetail(string enterpriseid)
        {
            Log.Info("BrivoRixService-GetEnterpiseDetail...");
            OAuthRequest newReQuest = request.Copy();
            newReQuest.Nonce = GetNonce();
            newReQuest.TimeStamp = GetTimeStamp();
            // The enterprise id is passed through unchanged as the enterpriseid parameter.
            newReQuest.AddParameter(new Parameter("enterpriseid", enterpriseid));
            newReQuest.RequestUrl = CommonService.EnterpriseDetailUrl;
            newReQuest.MethodType = HttpMethodType.POST;
            newReQuest.CookieContainer = CommonService.CookieContainer;
            newReQuest.CommitRequest();

            string result = string.Empty;
            try
            {
                OAuthResponse oauthResult = newReQuest.GetResponse();
                result = oauthResult.ResponseText;
            }
            catch (WebException ex)
            {
                HttpWebResponse httpWebRes = ex.Response as HttpWebResponse;
                if (httpWebRes != null && httpWebRes.StatusCode == HttpStatusCode.BadRequest)
                {
                    // 400 maps to ResponseCode.BadRequest, other web failures to 2005, anything
                    // else to 2006 below.
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"" + ResponseCode.BadRequest + "\",\"data\":\"" + ex.Message + "\"}";
                }
                else
                {
                    result = "{\"issuccess\":\"false\",\"errorcode\":\"2005\",\"data\":\"" + ex.Message + "\"}";
                }
                Log.Error("BrivoRixService-GetEnterpiseDetail异常：" + ex.Message);
            }
            catch (Exception ex)
            {
                result = "{\"issuccess\":\"false\",\"errorcode\":\"2006\",\"data\":\"" + ex.Message + "\"}";
                Log.Error("BrivoRixService-GetEnterpiseDetail异常：" + ex.Message);
            }
            return result;
        }
    }
}
