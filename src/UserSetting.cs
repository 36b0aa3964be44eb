using System;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Xml;
using GarvoVel.Forms;
using GarvoVel.Models;
using GarvoVel.UserControls;
using OAuth.Net.Client;

namespace GarvoVel
{
    #region 个人设置
    internal class UserSetting
    {
        //桌面提醒设置
        bool _AlertSettings_NewReply = true;
        bool _AlertSettings_RemindMe = true;
        bool _AlertSettings_WorkNotice = true;
        bool _AlertSettings_MeetingNotice = true;
        bool _AlertSettings_TeamNotice = true;
        bool _AlertSettings_NewFans = true;
        bool _AlertSettings_ApplyNotice = true;
        bool _AlertSettings_CCApplyNotice = true;
        bool _AlertSettings_ApplyResultTime = true;
        bool _AlertSettings_Announcement = true;
        

        #region Properties
        public bool AlertSettings_NewReply
        {
            get
            {
                return _AlertSettings_NewReply;
            }
            set
            {
                _AlertSettings_NewReply = value;
            }
        }
        public bool AlertSettings_RemindMe
        {
            get
            {
                return _AlertSettings_RemindMe;
            }
            set
            {
                _AlertSettings_RemindMe = value;
            }
        }
        public bool AlertSettings_WorkNotice
        {
            get
            {
                return _AlertSettings_WorkNotice;
            }
            set
            {
                _AlertSettings_WorkNotice = value;
            }
        }
        public bool AlertSettings_MeetingNotice
        {
            get
            {
                return _AlertSettings_MeetingNotice;
            }
            set
            {
                _AlertSettings_MeetingNotice = value;
            }
        }
        public bool AlertSettings_TeamNotice
        {
            get
            {
                return _AlertSettings_TeamNotice;
            }
            set
            {
                _AlertSettings_TeamNotice = value;
            }
        }
        public bool AlertSettings_NewFans
        {
            get
            {
                return _AlertSettings_NewFans;
            }
            set
            {
                _AlertSettings_NewFans = value;
            }
        }
        //审批申请
        public bool AlertSettings_ApplyNotice
        {
            get
            {
                return _AlertSettings_ApplyNotice;
            }
            set
            {
                _AlertSettings_ApplyNotice = value;
            }
        }
        //抄送申请
        public bool AlertSettings_CCApplyNotice
        {
            get
            {
                return _AlertSettings_CCApplyNotice;
            }
            set
            {
                _AlertSettings_CCApplyNotice = value;
            }
        }
        //审批结果
        public bool AlertSettings_ApplyResultTime
        {
            get
            {
                return _AlertSettings_ApplyResultTime;
            }
            set
            {
                _AlertSettings_ApplyResultTime = value;
            }
        }

        //系统公告
        public bool AlertSettings_Announcement
        {
            get
            {
                return _AlertSettings_Announcement;
            }
            set
            {
                _AlertSettings_Announcement = value;
            }
        }
        public string UserID { get; set; }
        #endregion

        #region 保存用户设置
        /// <summary>
        /// 保存用户设置
        /// </summary>
        public  void Save()
        {
            string path = Path.Combine(CommonService.BaseApplicationPath, "{0}/UserSetting.xml");
            if (string.IsNullOrEmpty(UserID))
            {      
                return;
            }
            path = string.Format(path, UserID);

            //判断目录存在否
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                catch (Exception ex)
                {
                    Log.Error("UserSetting-创建目录失败。" + ex.Message);
                }
            }

            //将配置信息保存到XML文件
            try
            {
                XmlWriter xw = XmlWriter.Create(path);
                xw.WriteStartElement("UserSetting");//开始根节点
                xw.WriteElementString("AlertSettings_NewReply", AlertSettings_NewReply.ToString());
                xw.WriteElementString("AlertSettings_RemindMe", AlertSettings_RemindMe.ToString());
                xw.WriteElementString("AlertSettings_WorkNotice", AlertSettings_WorkNotice.ToString());

                xw.WriteElementString("AlertSettings_TeamNotice", AlertSettings_TeamNotice.ToString());
                xw.WriteElementString("AlertSettings_MeetingNotice", AlertSettings_MeetingNotice.ToString());
                xw.WriteElementString("AlertSettings_NewFans", AlertSettings_NewFans.ToString());
                xw.WriteElementString("AlertSettings_ApplyNotice", AlertSettings_ApplyNotice.ToString());
                xw.WriteElementString("AlertSettings_CCApplyNotice", AlertSettings_CCApplyNotice.ToString());
                xw.WriteElementString("AlertSettings_ApplyResultTime", AlertSettings_ApplyResultTime.ToString());
                xw.WriteElementString("AlertSettings_Announcement", AlertSettings_Announcement.ToString());
                xw.WriteEndElement();//根节点结束
                xw.Close();
            }
            catch (Exception ex)
            {
                Log.Error("UserSetting-保存用户配置失败。"+ex.Message);
            }

        }
        #endregion

        #region 读取用户设置
        /// <summary>
        /// 读取用户设置
        /// </summary>
        public  void Load()
        {
            string path = Path.Combine(CommonService.BaseApplicationPath, "{0}/UserSetting.xml");

            if (string.IsNullOrEmpty(UserID))
            {
                return;
            }
            path = string.Format(path, UserID);

            XmlDocument xmldoc = new XmlDocument();
            string xmlString = string.Empty;
            if (!File.Exists(path)) return ;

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
                Log.Error("UserSetting-读取用户配置失败。" +ex.Message);
            }
            {
                XmlNode node = null;
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_NewReply")) != null)
                {
                    AlertSettings_NewReply = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_RemindMe")) != null)
                {
                    AlertSettings_RemindMe = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_WorkNotice")) != null)
                {
                    AlertSettings_WorkNotice = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_MeetingNotice")) != null)
                {
                    AlertSettings_MeetingNotice = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_TeamNotice")) != null)
                {
                    AlertSettings_TeamNotice = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_NewFans")) != null)
                {
                    AlertSettings_NewFans = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_ApplyNotice")) != null)
                {
                    AlertSettings_ApplyNotice = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_CCApplyNotice")) != null)
                {
                    AlertSettings_CCApplyNotice = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_ApplyResultTime")) != null)
                {
                    AlertSettings_ApplyResultTime = bool.Parse(node.InnerText);
                }
                if ((node = xmldoc.SelectSingleNode("UserSetting/AlertSettings_Announcement")) != null)
                {
                    AlertSettings_Announcement = bool.Parse(node.InnerText);
                }
            }
        }
        #endregion
    }
    #endregion
}
