/*
 * Appends timestamped text lines to log files below the application base folder. Each LogType,
 * plus an optional sub-name, maps to its own file in a folder for the current day. All public
 * write methods end in the private Write, which takes a static lock and catches every exception,
 * so a failed write is dropped without notice.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// 日志：每种类型一个文件，按日期分目录（Log\yyyyMMdd\类型[_子名].log）。
    /// 列表在调用时同步复制，写入串行化，自身从不抛出异常。
    /// </summary>
    public class Log
    {
        private static readonly Log ins = new Log();
        /// <summary>
        /// The lock is static, so writes are serialized across every Log instance in the process,
        /// including instances of derived classes.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// A member's name becomes the file name, so renaming a member moves its log to a new file.
        /// Names that differ only in case, such as Error and ERROR, point to the same file on a
        /// case-insensitive file system.
        /// </summary>
        public enum LogType
        {
            Error,
            UI设定错误,
            RunningService,
            Warning,
            ERROR,
            Scale,
            PLC,
            System,
            WRONG,
            Weighing,
            UserControl,
            DEBUG,
            Station,
            Process,
            BasicInformationSettings,
            磅秤讯息,
            设备运行,
            Machine,
            ServiceDebug,
            多段多料站,
            SystemFlow,
            DataBase,
            ParameterSetting,
            Production,
            SCALE,
            错误日志,
            Login_In,
            Other,
            Change,
            DeviceException,
            WriteFile,
            Common,
            DEVICE_LOG,
            Debug,
            ErrorLog,
            MIXER,
            MixerService,
            Require_Attention,
            工艺讯息,
            控制,
            Initial,
            MachineRunLog,
            PLC_LIGHT_LOG,
            STATION_LOG,
            MAIN_LOG,
            DataCollection,
            Log_StationException,
            SYSTEM,
            ScaleOperation,
            功能模块异常,
            Others,
            READM_Discharge,
            SERVER_LOG,
            DATABUSINESS,
            Service,
            ViewLog,
            AutoDischargeLog,
            BarcodeScanningLog,
            DataError,
            Database,
            Fatal,
            Monitor,
            PLC_LOG,
            SUCCESS,
            通讯,
            EXCEPTION,
            IntelligentSystem,
            ScaleMessage,
            WORK_ORDER_LOG,
            DATACOLLECTION,
            DB_LOG,
            Flow,
            PLCReq,
            PROGRAM_SETTING_LOG,
            数据库异常,
            硬件通信操作错误,
            系统操作错误,
            资料错误,
            转换相关,
            AWS,
            BLL,
            BatchCall_Station_Main_LOG,
            DBErrorLog,
            Device,
            Log_ThreadException,
            MIDDLE_LOG,
            Normal_Errors,
            OPC,
            OPERATE,
            PLC_AUTO,
            READM_Devices,
            Record,
            RecordSQL,
            RunState,
            SQLite,
            SYS_ERROR,
            Warn,
            设备接收,
            错误,
        }

        public static Log GetIns()
        {
            return ins;
        }

        public void WriteErrorLog(Exception ex, LogType type)
        {
            if (ex == null) return;
            // Only the message and stack trace of the outer exception are written. Inner
            // exceptions are not, and a null exception writes nothing.
            Write(type, null, "[ERROR] " + ex.Message + Environment.NewLine + ex.StackTrace);
        }

        public void WriteReadmeLog(IList lines, LogType type)
        {
            WriteReadmeLog(lines, type, null);
        }

        public void WriteReadmeLog(IList lines, LogType type, string subName)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (lines == null) return;
                // A snapshot is taken before formatting, so later changes to the list do not
                // affect the text. If the count changes before CopyTo, CopyTo throws and nothing
                // from the list is written.
                object[] copy = new object[lines.Count];
                lines.CopyTo(copy, 0);
                foreach (object line in copy) sb.AppendLine(Convert.ToString(line));
            }
            catch (Exception)
            {
                // 列表被其他线程改动时只写已复制的部分
            }
            // TrimEnd removes the last line break, because Write adds its own. An empty or null
            // list writes nothing.
            if (sb.Length > 0) Write(type, subName, sb.ToString().TrimEnd());
        }

        public void WriteReadmeLog(string line, LogType type)
        {
            Write(type, null, line);
        }

        private void Write(LogType type, string subName, string text)
        {
            try
            {
                // One timestamp is used for both the folder and the line. For example, type PLC
                // with subName "1" writes to Log\<yyyyMMdd>\PLC_1.log, with a line prefixed by
                // yyyy-MM-dd HH:mm:ss.fff.
                DateTime now = DateTime.Now;
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", now.ToString("yyyyMMdd"));
                string file = Path.Combine(dir, type + (string.IsNullOrEmpty(subName) ? "" : "_" + subName) + ".log");
                // Folder creation and append run under the lock, so lines from different threads
                // are not interleaved within this process.
                lock (locker)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(file, now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
