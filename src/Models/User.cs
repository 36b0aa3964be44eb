using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using OAuth.Net.Client;
using System.IO;
using System.Web;

namespace GarvoVel.Models
{
    /// <summary>
    /// 个人信息
    /// </summary>
    class User : EntityBase
    {
        //实例化
        private static User user;

        UserSetting _UserSetting = new UserSetting();
        UserToken _UserTokenSetting = new UserToken();
        UserSignInSetting _UserSignInSetting = new UserSignInSetting();
        List<NewMsg> _NewMsgList = new List<NewMsg>();

        internal string UserName { get; set; }
        internal string Name { get; set; }
        internal string Logo { get; set; }
        internal string TeamID { get; set; }
        internal string UserID { get; set; }
        internal string TeamStatus { get; set; }
        internal Stream stream { get; set; }
        internal UserSetting UserSetting
        {
            get { return _UserSetting; }
        }
        internal UserToken UserTokenSetting
        {
            get { return _UserTokenSetting; }
            set { _UserTokenSetting = value; }
        }
        internal UserSignInSetting UserSignInSetting
        {
            get { return _UserSignInSetting; }
            set { _UserSignInSetting = value; }
        }
        internal Enterprise Enterprise { get; set; }
        
        //构造函数
        User()
        {
        }

        //创建
        internal static User CreateInstance()
        {
            if (user==null)
            {
                user = new User();
            }
            return user;
        }

        /// <summary>
        /// 获取用户新消息列表
        /// </summary>
        internal void GetUserNewMsgs()
        {
            Log.Info("User-GetUserNewMsgs...");
            BrivoRixService teamService = new BrivoRixService(new Consumer(CommonService.ConsumerKey, CommonService.ConsumerSecret), new AccessToken(UserTokenSetting.AccessToken, UserTokenSetting.AccessTokenSecret));
            string json = teamService.GetUserNewMsgs(this);
            Log.Info("User-GetUserNewMsgs："+json);
            

            //调用接口出现异常
            if (string.IsNullOrEmpty(json))
            {
                Log.Error("User-调用接口异常。");
                return;
            }

            try
            {
                JObject jo = JObject.Parse(json);
                IsSuccess = Convert.ToBoolean(jo.Property("issuccess").Value.ToString());
                if (IsSuccess)
                {
                    JToken jt = jo.Property("data").Value;
                    List<NewMsg> s = new List<NewMsg>();
                    if (jt.SelectToken("worknotice")!= null && Convert.ToInt32(jt.SelectToken("worknotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("worknotice", Convert.ToInt32(jt.SelectToken("worknotice").ToString())));
                    }
                    if (jt.SelectToken("teamnotice") != null && Convert.ToInt32(jt.SelectToken("teamnotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("teamnotice", Convert.ToInt32(jt.SelectToken("teamnotice").ToString())));
                    }
                    if (jt.SelectToken("meetingnotice") != null && Convert.ToInt32(jt.SelectToken("meetingnotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("meetingnotice", Convert.ToInt32(jt.SelectToken("meetingnotice").ToString())));
                    }
                    if (jt.SelectToken("replynotice") != null && Convert.ToInt32(jt.SelectToken("replynotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("replynotice", Convert.ToInt32(jt.SelectToken("replynotice").ToString())));
                    }
                    if (jt.SelectToken("tellmenotice") != null && Convert.ToInt32(jt.SelectToken("tellmenotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("tellmenotice", Convert.ToInt32(jt.SelectToken("tellmenotice").ToString())));
                    }
                    if (jt.SelectToken("fansnotice") != null && Convert.ToInt32(jt.SelectToken("fansnotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("fansnotice", Convert.ToInt32(jt.SelectToken("fansnotice").ToString())));
                    }
                    if (jt.SelectToken("opermsgnotice") != null && Convert.ToInt32(jt.SelectToken("opermsgnotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("opermsgnotice", Convert.ToInt32(jt.SelectToken("opermsgnotice").ToString())));
                    }
                    if (jt.SelectToken("applynotice") != null && Convert.ToInt32(jt.SelectToken("applynotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("applynotice", Convert.ToInt32(jt.SelectToken("applynotice").ToString())));
                    }
                    if (jt.SelectToken("ccapplynotice") != null && Convert.ToInt32(jt.SelectToken("ccapplynotice").ToString()) > 0)
                    {
                        s.Add(new NewMsg("ccapplynotice", Convert.ToInt32(jt.SelectToken("ccapplynotice").ToString())));
                    }
                    if (jt.SelectToken("applyresulttime") != null && Convert.ToInt32(jt.SelectToken("applyresulttime").ToString()) > 0)
                    {
                        s.Add(new NewMsg("applyresulttime", Convert.ToInt32(jt.SelectToken("applyresulttime").ToString())));
                    }
                    if (jt.SelectToken("announcement") != null && Convert.ToInt32(jt.SelectToken("announcement").ToString()) > 0)
                    {
                        s.Add(new NewMsg("announcement", Convert.ToInt32(jt.SelectToken("announcement").ToString())));
                    }

                    //提醒我
                    JToken jt2 = jo.Property("remind").Value;
                    if (jt2.SelectToken("count") != null && Convert.ToInt32(jt2.SelectToken("count").ToString()) > 0)
                    {
                        s.Add(new NewMsg("remind", Convert.ToInt32(jt2.SelectToken("count").ToString())));
                    }

                    NewMsgList = s;
                    RemoveNotNeedItems();
                }
                else
                {
                    //错误信息提示
                    ErrorCode = Convert.ToInt32(jo.Property("errorcode").Value.ToString());
                    LastError = jo.Property("data").Value.ToString();
                    Log.Info(jo.Property("data").Value.ToString());
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                Log.Error("User-GetUserNewMsgs=>"+ex.Message);
            }
        }

        /// <summary>
        /// 用户登陆
        /// </summary>
        /// <param name="UserName">用户名／邮箱</param>
        /// <param name="Password">密码</param>
        /// <param name="appversion">标识是来自客户端登录</param>
        internal string SignIn(string UserName, string Password, string appversion)
        {
            Log.Info("User-SignIn...");
            BrivoRixService teamService = new BrivoRixService(CommonService.ConsumerKey, CommonService.ConsumerSecret);
            return teamService.SignIn(UserName, Password, this, appversion);
        }

        /// <summary>
        /// 获取用户详细信息
        /// </summary>
        internal bool GetUserDetail(string appversion)
        {
            Log.Info("User-GetUserDetail...");
            BrivoRixService teamService = new BrivoRixService(new Consumer(CommonService.ConsumerKey, CommonService.ConsumerSecret), new AccessToken(UserTokenSetting.AccessToken, UserTokenSetting.AccessTokenSecret));
            string json = teamService.GetUserDetail(appversion);
            Log.Info("User-GetUserDetail："+json);
            if (string.IsNullOrEmpty(json)) return false;
            if (ParseJson(json))
            {
                UserSetting.UserID = UserID;
                if (!string.IsNullOrEmpty(Logo))
                {
                    string fileName = Path.Combine(CommonService.BaseApplicationPath, @"{0}\logo.jpg");
                    fileName = string.Format(fileName, CommonService.GetMD5Hash(UserName));

                    stream = CommonService.DownloadImage(CommonService.LogoUrl + UserID, fileName);
                }
                return true;
            }
            return false;
        }

        #region 解析JSON
        /// <summary>
        /// 解析Json获取个人信息
        /// </summary>
        /// <param name="json">json</param>
        private bool ParseJson(string json)
        {
            try
            {
                JObject jo = JObject.Parse(json);
                bool result = Convert.ToBoolean(jo.Property("issuccess").Value.ToString());
                if (result)
                {
                    JToken jt = jo.Property("data").Value;
                
                    if (jt.SelectToken("name") != null) Name =CommonService.SubText(HttpUtility.HtmlDecode(jt.SelectToken("name").ToString()),22);
                    if (jt.SelectToken("logo") != null) Logo = jt.SelectToken("logo").ToString();
                    if (jt.SelectToken("teamid") != null) TeamID = jt.SelectToken("teamid").ToString();
                    if (jt.SelectToken("teamstatus") != null) TeamStatus = jt.SelectToken("teamstatus").ToString();
                    if (jt.SelectToken("userid") != null) UserID = jt.SelectToken("userid").ToString();
                    if (jt.SelectToken("platformurl") != null) CommonService.baseMainUrl = jt.SelectToken("platformurl").ToString();
                    

                    return true;
                }
                else
                {
                    ErrorCode = Convert.ToInt32(jo.Property("errorcode").Value.ToString());
                    LastError = jo.Property("data").Value.ToString();
                    Log.Error("User-" + jo.Property("data").Value.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                Log.Error("User-系统异常，异常原因：" + ex.Message);
                return false;
            }
            

        }

        

        #endregion

        #region NewMsgList
        internal List<NewMsg> NewMsgList
        {
            get
            {
                return _NewMsgList;
            }
            set
            {
                _NewMsgList = value;
            }
        }

        private void RemoveNotNeedItems()
        {
            if (NewMsgList == null || NewMsgList.Count<=0)
            {
                return;
            }

            List<NewMsg> temp = new List<NewMsg>();
            for (int i = 0; i < NewMsgList.Count; i++)
            {
                //新的粉丝
                if (UserSetting.AlertSettings_NewFans && NewMsgList[i].TypeName.Equals("FansNotice",StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //新的回复
                if (UserSetting.AlertSettings_NewReply && NewMsgList[i].TypeName.Equals("ReplyNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //提醒我
                if (UserSetting.AlertSettings_RemindMe && NewMsgList[i].TypeName.Equals("TellmeNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //团队公告
                if ( UserSetting.AlertSettings_TeamNotice && NewMsgList[i].TypeName.Equals("TeamNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //工作通知
                if (UserSetting.AlertSettings_WorkNotice && NewMsgList[i].TypeName.Equals("WorkNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //会议
                if (UserSetting.AlertSettings_MeetingNotice && NewMsgList[i].TypeName.Equals("MeetingNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //审批请求
                if (UserSetting.AlertSettings_ApplyNotice && NewMsgList[i].TypeName.Equals("ApplyNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //抄送审批
                if (UserSetting.AlertSettings_CCApplyNotice && NewMsgList[i].TypeName.Equals("CCApplyNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //审批结果
                if (UserSetting.AlertSettings_ApplyResultTime && NewMsgList[i].TypeName.Equals("ApplyResultTime", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //系统公告
                if (UserSetting.AlertSettings_Announcement && NewMsgList[i].TypeName.Equals("Announcement", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //管理提醒
                if (NewMsgList[i].TypeName.Equals("OperMsgNotice", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
                //工作提醒
                if (NewMsgList[i].TypeName.Equals("remind", StringComparison.CurrentCultureIgnoreCase))
                {
                    temp.Add(NewMsgList[i]);
                }
            }
            NewMsgList = temp;

        }
        #endregion
    }
}
