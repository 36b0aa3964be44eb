using System;
using System.Text;
using System.IO;
using System.Xml;
using GarvoVel.UserControls;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GarvoVel
{
    /// <summary>
    /// 应用程序配置
    /// </summary>
    internal class AppSetting
    {
        private static AppSetting appSetting;
        private bool _App_AutoRun;
        string path =Path.Combine(CommonService.BaseApplicationPath, "AppSetting.xml");

        AppSetting(){ }

        internal static AppSetting CreateInstance()
        {
            if (appSetting ==null)
            {
                appSetting = new AppSetting();
            }
            return appSetting;
        }

        public bool App_AutoRun
        {
            get
            {
                return _App_AutoRun;
            }
            set
            {
                _App_AutoRun = value;
                RegistryKey r = Registry.CurrentUser;
                string strPath = System.Windows.Forms.Application.ExecutablePath;
                try
                {
                    RegistryKey RegeditKey =r.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                    if (RegeditKey != null)
                    {
                        if (value)
                        {
                            RegeditKey.SetValue("GarvoVel", strPath);
                        }
                        else
                        {
                            if (RegeditKey.GetValue("GarvoVel")!=null)
                            {  
                                RegeditKey.DeleteValue("GarvoVel");
                            }
                        }
                        RegeditKey.Close();
                        r.Close();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("写注册表失败。" + ex.Message);
                    MessageBox.Show("写注册表失败。失败原因：" + ex.Message);
                }
                finally
                {
                    r.Close();
                }
                _App_AutoRun = value;
            }
        }

        private bool _App_FormTop = true;
        internal bool App_FormTop
        {
            get
            {
                return _App_FormTop;
            }
            set
            {
                _App_FormTop = value;
            }
        }

        internal bool App_AutoSignIn { get; set; }

        private bool _App_OpenMsgBox = true;
        internal bool App_OpenMsgBox
        {
            get
            {
                return _App_OpenMsgBox;
            }
            set
            {
                _App_OpenMsgBox = value;
            }
        }

        internal string UserID { get; set; }

        #region 保存用户设置
        /// <summary>
        /// 保存用户设置
        /// </summary>
        public  void Save()
        {
            //判断目录存在否
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                catch (Exception ex)
                {
                    Log.Error("创建目录失败。" + ex.Message);
                }
            }

            //将配置信息保存到XML文件
            try
            {
                using (XmlWriter xw = XmlWriter.Create(path))
                {
                    xw.WriteStartElement("AppSetting");//开始根节点
                    xw.WriteElementString("App_AutoRun", App_AutoRun.ToString());
                    xw.WriteElementString("App_AutoSignIn", App_AutoSignIn.ToString());
                    xw.WriteElementString("App_FormTop", App_FormTop.ToString());
                    xw.WriteElementString("App_OpenMsgBox", App_OpenMsgBox.ToString());
                    xw.WriteElementString("UserID", UserID);
                    xw.WriteEndElement();//根节点结束
                    xw.Close();
                }
            }
            catch (Exception ex)
            {
                Log.Error("保存用户配置失败。"+ex.Message);
            }

        }
        #endregion

        #region 读取用户设置
        /// <summary>
        /// 读取用户设置
        /// </summary>
        /// <returns>是否成功读取</returns>
        public bool Load()
        {
            XmlDocument xmldoc = new XmlDocument();
            string xmlString = string.Empty;
            if (!File.Exists(path)) return false;

            try
            {
                using (StreamReader sr = new StreamReader(path, System.Text.Encoding.Default))
                {
                    xmlString = sr.ReadToEnd();
                }
                xmldoc.LoadXml(xmlString);
            }
            catch (Exception ex)
            {
                Log.Error("读取应用程序配置失败。" + ex.Message);
                return false;
            }


            XmlNode node = null;
            if ((node = xmldoc.SelectSingleNode("AppSetting/App_AutoRun")) != null)
            {
                App_AutoRun = bool.Parse(node.InnerText);
            }
            if ((node = xmldoc.SelectSingleNode("AppSetting/App_AutoSignIn")) != null)
            {
                App_AutoSignIn = bool.Parse(node.InnerText);
            }
            if ((node = xmldoc.SelectSingleNode("AppSetting/App_FormTop")) != null)
            {
                App_FormTop = bool.Parse(node.InnerText);
            }
            if ((node = xmldoc.SelectSingleNode("AppSetting/App_OpenMsgBox")) != null)
            {
                App_OpenMsgBox = bool.Parse(node.InnerText);
            }
            if ((node = xmldoc.SelectSingleNode("AppSetting/UserID")) != null)
            {
                UserID =node.InnerText;
            }

            return true;
        }
        #endregion
    }
}
