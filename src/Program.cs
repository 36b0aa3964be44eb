using log4net;
using log4net.Config;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Windows.Forms;

namespace GarvoVel
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Process-wide for every HTTPS call: a server certificate is accepted only when the
            // platform reports no policy errors at all.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            // Logging is configured before anything else so sign-in and startup failures can
            // already be logged.
            XmlConfigurator.Configure();
            if (CheckFrameworkVersion())
            {
                try
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new FormSignIn());
                }
                catch (Exception ex)
                {
                    // Any exception escaping the sign-in form's message loop ends the program
                    // after this message.
                    MessageBox.Show("系统异常。异常信息：" + ex.Message);
                }
            }
        }

        private static bool CheckFrameworkVersion()
        {
            return true;
        }
    }
}
