/*
 * Saves sign-in details to UserSignInSetting.xml under BaseApplicationPath, as a root
 * UserSignInSetting element with UserName and Password children. Load reads them back, and Clear
 * deletes the file. Save and Clear log failures instead of throwing, so callers cannot tell
 * whether they worked. Load reports a missing or unreadable file only by returning false. The
 * class stores whatever Password string it is given and hashes nothing itself.
 */
using System;
using System.IO;
using System.Xml;

namespace GarvoVel
{
    /// <summary>
    /// 自动登录信息（用户名与密码的MD5）
    /// </summary>
    internal class UserSignInSetting
    {
        /// <summary>
        /// The path is fixed when the instance is created, so reassigning BaseApplicationPath later
        /// does not move an existing instance's file.
        /// </summary>
        string path = Path.Combine(CommonService.BaseApplicationPath, "UserSignInSetting.xml");

        internal string UserName { get; set; }

        internal string Password { get; set; }

        #region 保存登录信息
        /// <summary>
        /// 保存登录信息
        /// </summary>
        public void Save()
        {
            //判断目录存在否
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                // A failure here is only logged. Save then still tries to write the file, which
                // fails in turn and logs a second error.
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                catch (Exception ex)
                {
                    Log.Error("UserSignInSetting-创建目录失败。" + ex.Message);
                }
            }

            //将登录信息保存到XML文件
            try
            {
                // XmlWriter.Create replaces any existing file at the path, so each Save fully
                // rewrites the stored details.
                XmlWriter xw = XmlWriter.Create(path);
                xw.WriteStartElement("UserSignInSetting");//开始根节点
                xw.WriteElementString("UserName", UserName);
                xw.WriteElementString("Password", Password);
                xw.WriteEndElement();//根节点结束
                xw.Close();
            }
            catch (Exception ex)
            {
                Log.Error("UserSignInSetting-保存登录信息失败。" + ex.Message);
            }
        }
        #endregion

        #region 读取登录信息
        /// <summary>
        /// 读取登录信息
        /// </summary>
        /// <returns>是否成功读取</returns>
        public bool Load()
        {
            // A missing file returns false without logging, which is the normal case when nothing
            // has been saved.
            if (!File.Exists(path)) return false;

            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.Load(path);
            }
            catch (Exception ex)
            {
                Log.Error("UserSignInSetting-读取登录信息失败。" + ex.Message);
                return false;
            }

            XmlNode node = null;
            // An element that is absent leaves its property at its previous value. A file holding
            // only an empty UserSignInSetting element still returns true, with UserName and
            // Password unchanged.
            if ((node = xmldoc.SelectSingleNode("UserSignInSetting/UserName")) != null)
            {
                UserName = node.InnerText;
            }
            if ((node = xmldoc.SelectSingleNode("UserSignInSetting/Password")) != null)
            {
                Password = node.InnerText;
            }
            return true;
        }
        #endregion

        #region 清除登录信息
        /// <summary>
        /// 清除保存的登录信息
        /// </summary>
        public void Clear()
        {
            try
            {
                // The existence check makes Clear a no-op when nothing was saved.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                Log.Error("UserSignInSetting-清除登录信息失败。" + ex.Message);
            }
        }
        #endregion
    }
}
