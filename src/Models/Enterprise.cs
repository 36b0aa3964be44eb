using System;
using System.Web;
using Newtonsoft.Json.Linq;
using OAuth.Net;
using OAuth.Net.Client;

namespace GarvoVel.Models
{
    internal class Enterprise : EntityBase
    {
        internal Guid PID { get; set; }

        internal string Name { get; set; }

        internal string ShortName { get; set; }

        internal string EmailDomain { get; set; }

        internal int IsUseAttendance { get; set; }

        internal EnumUseFun Usefun { get; set; }

        internal EnumAttendanceCheckType AttendanceCheckType { get; set; }

        /// <summary>
        /// 获取企业详情
        /// </summary>
        public bool GetDetail(User user)
        {
            #region API调用
            Log.Info("Enterprise-GetDetail...");
            BrivoRixService service = new BrivoRixService(new Consumer(CommonService.ConsumerKey, CommonService.ConsumerSecret), new AccessToken(user.UserTokenSetting.AccessToken, user.UserTokenSetting.AccessTokenSecret));
            string resultJson = service.GetEnterpiseDetail(user.TeamID);
            Log.Info("Enterprise-GetDetail：" + resultJson);
            // False on empty response, parse failure or issuccess false; only the last of these
            // sets LastError.
            return Format(resultJson);
            #endregion API调用
        }

        private bool Format(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }
            #region 解析json
            try
            {
                JObject o = JObject.Parse(json);
                bool isSuccess = Convert.ToBoolean(o.Property("issuccess").Value.ToString());
                if (isSuccess)
                {
                    // Fields absent from data keep their previous values, since this instance is
                    // updated in place.
                    JToken resultToken = o.Property("data").Value;
                    //PID
                    if (resultToken.SelectToken("pid") != null)
                    {
                        // A pid that is not a valid GUID string throws and makes the whole parse
                        // return false, possibly after earlier fields were already set.
                        this.PID = new Guid(resultToken.SelectToken("pid").ToString());
                    }
                    //企业名称
                    if (resultToken.SelectToken("name") != null)
                    {
                        // The name is HTML-decoded before being shortened, so entities such as
                        // &amp; count as one character toward the 22 limit.
                        this.Name = CommonService.SubText(HttpUtility.HtmlDecode(resultToken.SelectToken("name").ToString()), 22);
                    }
                    if (resultToken.SelectToken("shortname") != null)
                    {
                        this.ShortName = resultToken.SelectToken("shortname").ToString();
                    }
                    if (resultToken.SelectToken("emaildomain") != null)
                    {
                        this.EmailDomain = resultToken.SelectToken("emaildomain").ToString();
                    }
                    //企业是否使用考勤功能
                    if (resultToken.SelectToken("isuseattendance") != null)
                    {
                        this.IsUseAttendance = Convert.ToInt32(resultToken.SelectToken("isuseattendance").ToString());
                    }
                    //企业考勤签到类型
                    if (resultToken.SelectToken("attendancechecktype") != null)
                    {
                        // Integer casts to enums are not range-checked; an unknown value is stored
                        // as is.
                        this.AttendanceCheckType = (EnumAttendanceCheckType)Convert.ToInt32(resultToken.SelectToken("attendancechecktype").ToString());
                    }
                    //企业使用功能
                    if (resultToken.SelectToken("usefun") != null)
                    {
                        // Usefun is a flag set; OpenNews tests the Apply bit of it to choose
                        // approval pages.
                        this.Usefun = (EnumUseFun)Convert.ToInt32(resultToken.SelectToken("usefun").ToString());
                    }
                    return true;
                }
                else
                {
                    this.LastError = o.Property("data").Value.ToString();
                    Log.Error("Enterprise-" + o.Property("data").Value.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The error is only logged here, so LastError keeps whatever value it had before.
                Log.Error("Enterprise-Enterprise_Format：" + ex.Message);
                return false;
            }
            #endregion 解析json
        }
    }
}
