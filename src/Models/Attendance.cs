using GarvoVel.Models;
using Newtonsoft.Json.Linq;
using OAuth.Net.Client;
using System;
using System.Collections.Generic;

namespace GarvoVel.Models
{
    /// <summary>
    /// Holds one attendance record, and for the instance used by the UI, today's list of records in
    /// Attendances.
    /// </summary>
    class Attendance : EntityBase
    {
        internal DateTime Time { get; set; }

        /// <summary>
        /// 0上班，1下班
        /// </summary>
        internal int Type { get; set; }

        /// <summary>
        /// 来源 0未知 | 1PC | 2MOBILE 
        /// </summary>
        internal int Befrom { get; set; }

        /// <summary>
        /// 考勤返回list集合
        /// </summary>
        internal List<Attendance> Attendances { get; set; }

        /// <summary>
        /// 获取今日实际考勤情况，包括今天签到但未签退情况
        /// </summary>
        internal bool GetDetail(User user)
        {
            #region API调用
            Log.Info("Attendance-GetDetail...");
            // A fresh service is built per call from the app consumer pair and this user's access
            // token pair.
            BrivoRixService service = new BrivoRixService(new Consumer(CommonService.ConsumerKey, CommonService.ConsumerSecret), new AccessToken(user.UserTokenSetting.AccessToken, user.UserTokenSetting.AccessTokenSecret));
            string resultJson = service.GetAttendance();
            Log.Info("Attendance-GetDetail：" + resultJson);
            // False on empty response, parse failure or issuccess false; LastError then holds the
            // reason.
            return Format(resultJson);
            #endregion API调用
        }

        #region 获取考勤
        /// <summary>
        /// 考勤操作（上班/下班）
        /// </summary>
        /// <param name="type">操作类型：0上班  1下班</param>
        internal bool CheckInOut(User user, int type)
        {
            Log.Info("Attendance-CheckInOut...");
            BrivoRixService service = new BrivoRixService(
                new Consumer(CommonService.ConsumerKey, CommonService.ConsumerSecret),
                new AccessToken(user.UserTokenSetting.AccessToken, user.UserTokenSetting.AccessTokenSecret));
            string resultJson = service.Attendance(type);
            Log.Info("Attendance-CheckInOut：" + resultJson);
            if (string.IsNullOrEmpty(resultJson))
            {
                return false;
            }

            #region 解析json字符串
            try
            {
                JObject o = JObject.Parse(resultJson);
                // issuccess is read as text, so only "True"/"False" in any case parse; anything
                // else throws into the catch.
                bool isSuccess = Convert.ToBoolean(o.Property("issuccess").Value.ToString());
                if (isSuccess)
                {
                    JToken resultToken = o.Property("data").Value;
                    Attendance entity = new Attendance();
                    // Without a time field, Time stays DateTime.MinValue, which
                    // CheckAttendanceType treats as not today.
                    if (resultToken.SelectToken("time") != null)//签到／签退时间
                    {
                        entity.Time = Convert.ToDateTime(resultToken.SelectToken("time").ToString());
                    }
                    // A clock-in starts the day over: the list is replaced by this single record.
                    if (type == (int)EnumAttendanceType.上班)//上班打卡
                    {
                        entity.Type = (int)EnumAttendanceType.上班;
                        List<Attendance> items = new List<Attendance>();//生成能集合
                        items.Add(entity);//添加到集合中
                        Attendances = items;
                    }
                    else//下班打卡
                    {
                        entity.Type = (int)EnumAttendanceType.下班;
                        // Keeps at most one clock-out: with two records, the existing clock-out
                        // (at index 0 or 1) is dropped before the new one is added, so a repeated
                        // clock-out replaces the earlier time.
                        if (Attendances.Count == 2)//若存在上班，将已含有的下班信息移除（保证只能有一条下班信息）
                        {
                            if (Attendances[0].Type == (int)EnumAttendanceType.下班)
                            {
                                Attendances.RemoveAt(0);
                            }
                            else
                            {
                                Attendances.RemoveAt(1);
                            }
                        }
                        Attendances.Add(entity);//添加新增的下班信息
                    }
                    return true;
                }
                else
                {
                    // On failure the server sends its message in data, which becomes LastError.
                    this.LastError = o.Property("data").Value.ToString();
                    Log.Error("Attendance-" + o.Property("data").Value.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                Log.Error("Attendance_Format：" + ex.Message);
                return false;
            }
            #endregion 解析json字符串
        }
        #endregion 获取考勤

        /// <summary>
        /// Decides the next action: clock-in when there are no records, clock-out otherwise. Only
        /// the first record's date is checked.
        /// </summary>
        internal int CheckAttendanceType()
        {
            if (this.Attendances == null || this.Attendances.Count == 0)
            {
                return (int)EnumAttendanceType.上班;
            }
            Attendance entity = this.Attendances[0];
            DateTime dt = entity.Time;
            if (dt.Date < DateTime.Now.Date)//不是今天
            {
                // Yesterday's records are discarded here, so the list is also emptied as a side
                // effect of this query.
                this.Attendances.Clear();
                return (int)EnumAttendanceType.上班;
            }
            return (int)EnumAttendanceType.下班;
        }

        #region 解析（GetAttendance）
        /// <summary>
        /// 格式化
        /// </summary>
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
                    JToken resultToken = o.Property("data").Value;
                    // Iterates the values of data; each child is expected to be an object with
                    // time, type and befrom.
                    IEnumerable<JToken> list = o.Property("data").Values();
                    if (list != null)
                    {
                        List<Attendance> items = new List<Attendance>();
                        foreach (var item in list)//遍历集合
                        {
                            Attendance entity = new Attendance();
                            // Missing fields keep their defaults: MinValue time, type 0
                            // (clock-in), befrom 0 (unknown).
                            if (item.SelectToken("time") != null)//获取时间
                            {
                                entity.Time = Convert.ToDateTime(item.SelectToken("time").ToString());
                            }
                            if (item.SelectToken("type") != null)//获取上下班信息
                            {
                                entity.Type = Convert.ToInt32(item.SelectToken("type").ToString());
                            }
                            if (item.SelectToken("befrom") != null)//获取数据来源： 0：未知 | 1:PC | 2:mobile
                            {
                                entity.Befrom = Convert.ToInt32(item.SelectToken("befrom").ToString());
                            }
                            items.Add(entity);//添加到集合中
                        }
                        // The list is replaced only after every item parsed; a bad item throws and
                        // leaves the old list intact.
                        Attendances = items;
                    }
                    return true;
                }
                else
                {
                    this.LastError = o.Property("data").Value.ToString();
                    Log.Error("Attendance-" + o.Property("data").Value.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                Log.Error("Attendance_Format：" + ex.Message);
                return false;
            }
            #endregion 解析json
        }

        #endregion 解析（GetAttendance）
    }
}
