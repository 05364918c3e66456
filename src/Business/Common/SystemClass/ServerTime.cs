/*
 * ServerTime.Now runs SELECT NOW() against the database on every read, so each access is a round
 * trip rather than a cached value. DataInfo.RecordInfo writes text to the Record log.
 */
using System;
using AutoScale.DAL;

namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 服务器（数据库）时间
    /// </summary>
    public static class ServerTime
    {
        public static DateTime Now
        {
            get { return Convert.ToDateTime(DbHelper.Scalar("SELECT NOW()")); }
        }
    }

    /// <summary>
    /// 数据记录（写入 Record 日志）
    /// </summary>
    public static class DataInfo
    {
        public static void RecordInfo(string info)
        {
            global::Common.Log.GetIns().WriteReadmeLog(info, global::Common.Log.LogType.Record);
        }
    }
}
