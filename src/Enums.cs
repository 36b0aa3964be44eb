/*
 * Shared enumerations, response error codes and delegate types. The attendance type separates
 * check-in (0) from check-out (1). Two flag sets describe what an enterprise uses, and the
 * delegates pass callbacks between forms.
 */
using System;

namespace GarvoVel
{
    /// <summary>
    /// 考勤类型：0上班，1下班
    /// </summary>
    internal enum EnumAttendanceType
    {
        上班 = 0,
        下班 = 1
    }

    /// <summary>
    /// 企业使用的功能
    /// </summary>
    [Flags]
    internal enum EnumUseFun
    {
        /// <summary>
        /// Because of [Flags], values combine by bitwise OR and are tested with &amp; or HasFlag.
        /// None, being 0, means no bit is set, and HasFlag(None) is always true.
        /// </summary>
        None = 0,
        Apply = 1
    }

    /// <summary>
    /// 企业考勤签到方式
    /// </summary>
    [Flags]
    internal enum EnumAttendanceCheckType
    {
        None = 0,
        DesktopClient = 1
    }

    /// <summary>
    /// 接口返回的错误码
    /// </summary>
    internal static class ResponseCode
    {
        /// <summary>
        /// HTTP 400：请求被拒绝（授权无效）
        /// </summary>
        internal const int BadRequest = 400;

        /// <summary>
        /// 登录已失效
        /// </summary>
        internal const int SignInLost = 1001;
    }

    public delegate void DgtRelease(bool IsClose);

    public delegate void DgtSetFormTop(bool IsTop);

    public delegate int DgtTotalCount();

    public delegate void DgtOpenNewsForm();
}

namespace GarvoVel.Forms { }

namespace GarvoVel.DBLocalStorageUtil { }
