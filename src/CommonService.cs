/*
 * Holds the client's shared settings and helpers: service endpoints built from App.config's
 * ServiceUrl, page URL templates built from baseMainUrl, OAuth consumer credentials, one shared
 * cookie container, and small utilities for MD5 hex, text truncation, image download with a local
 * copy, and opening a URL in a browser. The API URLs are computed once, when the class is first
 * used, so they stay tied to ServiceUrl. The page properties read baseMainUrl on every access, so
 * reassigning that field changes every page URL returned from then on. All state is static and
 * shared by the whole program.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace GarvoVel
{
    /// <summary>
    /// 公共服务：服务地址、页面地址、Cookie与常用方法
    /// </summary>
    internal static class CommonService
    {
        /// <summary>
        /// 服务地址（App.config 的 ServiceUrl）
        /// </summary>
        internal static readonly string ServiceUrl = ConfigurationManager.AppSettings["ServiceUrl"];

        /// <summary>
        /// 配置、头像与下载文件的目录
        /// </summary>
        internal static string BaseApplicationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GarvoVel");

        /// <summary>
        /// AppSettings returns null for a key that is absent from App.config, so these fields are
        /// null rather than throwing when the key is missing.
        /// </summary>
        internal static readonly string ConsumerKey = ConfigurationManager.AppSettings["ConsumerKey"];
        internal static readonly string ConsumerSecret = ConfigurationManager.AppSettings["ConsumerSecret"];
        /// <summary>
        /// In OAuth 1.0, "oob" is the out-of-band callback value, meaning no redirect URL is used.
        /// </summary>
        internal const string CallbackUrl = "oob";

        /// <summary>
        /// This path is resolved against the program's own folder, not BaseApplicationPath, so it
        /// points at a file installed with the program rather than one downloaded per user.
        /// </summary>
        internal static readonly string DefaultLogoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "logo.png");
        internal static float settingFontSize = 10.5F;

        /// <summary>
        /// 网站地址，登录后取自用户详情的 platformurl
        /// </summary>
        internal static string baseMainUrl = ServiceUrl;
        internal static readonly string domain = new Uri(ServiceUrl).Host;
        /// <summary>
        /// One container is shared, so cookies received on one request are sent with later requests
        /// that use this same instance.
        /// </summary>
        internal static CookieContainer CookieContainer = new CookieContainer();
        internal static string CookieString;

        #region 接口地址
        internal static readonly string SignInUri = ServiceUrl + "api/signin";
        internal static readonly string GetUserDetailForDesktopUri = ServiceUrl + "api/userdetail";
        internal static readonly string GetMsgListUri = ServiceUrl + "api/newmsgs";
        internal static readonly string AttendanceUrl = ServiceUrl + "api/attendance";
        internal static readonly string AttendanceDetailUrl = ServiceUrl + "api/attendancedetail";
        internal static readonly string EnterpriseDetailUrl = ServiceUrl + "api/enterprise";
        internal static readonly string VersionUrl = ServiceUrl + "api/version";
        internal static readonly string AppUrl = ServiceUrl + "download/GarvoVelSetup.msi";
        /// <summary>
        /// The trailing slash lets a key be appended directly to form a per-item URL.
        /// </summary>
        internal static readonly string LogoUrl = ServiceUrl + "api/logo/";
        #endregion

        #region 页面地址
        /// <summary>
        /// {0}用户ID，{1}AccessToken，{2}编码后的目标页面
        /// </summary>
        internal static string LoginUrl { get { return baseMainUrl + "account/desktoplogin?userid={0}&token={1}&returnurl={2}"; } }
        internal static string UserWaitDo { get { return baseMainUrl + "team/{0}/waitdo"; } }
        internal static string MyScheduleTableUri { get { return baseMainUrl + "team/{0}/schedule"; } }
        internal static string FansNoticeUrl { get { return baseMainUrl + "team/{0}/notice/fans"; } }
        internal static string ReplyNoticeUrl { get { return baseMainUrl + "team/{0}/notice/reply"; } }
        internal static string TellmeNoticeUrl { get { return baseMainUrl + "team/{0}/notice/tellme"; } }
        internal static string TeamNoticeUrl { get { return baseMainUrl + "team/{0}/notice/team"; } }
        internal static string WorkNoticeUrl { get { return baseMainUrl + "team/{0}/notice/work"; } }
        internal static string MeetingNoticeUrl { get { return baseMainUrl + "team/{0}/notice/meeting"; } }
        internal static string OperMsgNoticeUri { get { return baseMainUrl + "team/{0}/notice/opermsg"; } }
        internal static string ApplyNoticeUri { get { return baseMainUrl + "team/{0}/apply/notice"; } }
        internal static string ApplyNoticeAdvancedUri { get { return baseMainUrl + "team/{0}/applyadvanced/notice"; } }
        internal static string CCApplyNoticeUri { get { return baseMainUrl + "team/{0}/apply/ccnotice"; } }
        internal static string CCApplyNoticeAdvancedUri { get { return baseMainUrl + "team/{0}/applyadvanced/ccnotice"; } }
        internal static string ApplyResultTimeUri { get { return baseMainUrl + "team/{0}/apply/result"; } }
        internal static string ApplyResultTimeAdvancedUri { get { return baseMainUrl + "team/{0}/applyadvanced/result"; } }
        internal static string AnnouncementListUri { get { return baseMainUrl + "team/{0}/announcement"; } }
        /// <summary>
        /// These two have no placeholder and can be used as they are.
        /// </summary>
        internal static string FindPasswordUrl { get { return baseMainUrl + "account/findpassword"; } }
        internal static string SignUpUrl { get { return baseMainUrl + "account/signup"; } }
        #endregion

        /// <summary>
        /// MD5（32位小写十六进制）
        /// </summary>
        internal static string GetMD5Hash(string text)
        {
            // The text is hashed as UTF-8 bytes into 16 bytes, and each byte becomes two lowercase
            // hex digits, so the result is always 32 characters. For example, a byte of 0x0A
            // becomes "0a". A null text throws ArgumentNullException from Encoding.GetBytes.
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 截取文本，超出长度时以“...”结尾
        /// </summary>
        internal static string SubText(string text, int length)
        {
            // Null and empty strings come back unchanged. Length counts UTF-16 chars, and the
            // "..." is added on top, so SubText("abcdef", 4) gives "abcd..." with 7 chars. For a
            // non-empty text, a negative length fails this test and then throws from Substring.
            if (string.IsNullOrEmpty(text) || text.Length <= length)
            {
                return text;
            }
            return text.Substring(0, length) + "...";
        }

        /// <summary>
        /// 下载图片保存到文件，并返回图片流
        /// </summary>
        internal static Stream DownloadImage(string url, string fileName)
        {
            // The whole body is downloaded into memory before anything touches the disk. Any
            // failure is logged and turned into a null return, so callers must check for null.
            // That covers the network, the directory, the file write, or a fileName with no folder
            // part, since CreateDirectory("") throws. If the write fails after a good download,
            // the bytes are dropped.
            try
            {
                byte[] data;
                using (WebClient wc = new WebClient())
                {
                    data = wc.DownloadData(url);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                // An existing file at fileName is overwritten.
                File.WriteAllBytes(fileName, data);
                // The stream wraps the same array that was written to the file, so the caller gets
                // the image without reading the file back. The caller owns the stream and should
                // dispose it.
                return new MemoryStream(data);
            }
            catch (Exception ex)
            {
                Log.Error("CommonService-DownloadImage：" + url, ex);
                return null;
            }
        }

        /// <summary>
        /// 用浏览器打开地址
        /// </summary>
        internal static void OpenUrlByWeb(string url)
        {
            // On Unix, the URL goes to xdg-open as one quoted argument, with the shell bypassed.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
            }
            else
            {
                // On the .NET Framework, Process.Start with a single string uses shell execution,
                // so the system's default handler (the browser, for http URLs) opens it.
                Process.Start(url);
            }
        }
    }
}
