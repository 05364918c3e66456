/*
 * Wraps the reads and writes for one station's PLC. The station is looked up by name in the loaded
 * device list; if it is missing, writes return false, reads return null and nothing is watched.
 * Single points are found by device title across the station's groups, while word blocks start at
 * a group's first address and run on consecutively. Reads and writes retry every 300 ms for about
 * 5 seconds. The constructor watches the function-flag register: each non-zero code raises
 * FunctionComplete synchronously, and the register is then written back to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AutoWeighingSystem.Business.Common.Device;
using global::DeviceService;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// 磅秤与 PLC 的交握（各磅站共用）。点位按设备标题（Title）在站台各组中查找。
    /// 配方区（一组，60 个字）每个管道 5 个字：设定值、落差、慢速、停止值（均 ×100，PC 写入）、实际值（×100，PLC 写回）。
    /// PC 以启动位（计量、排料、中间桶检测、中间桶排料）请求动作；PLC 完成后在功能号寄存器写入完成码
    /// （1 计量完成、2 排料完成、3 中间桶检测完成、4 中间桶排料完成），PC 处理后清除启动位并把功能号写回 0。
    /// </summary>
    public class ScaleHandshake
    {
        public const int MeteringDone = 1;
        public const int DischargeDone = 2;
        public const int MiddleCheckDone = 3;
        public const int MiddleDischargeDone = 4;
        /// <summary>
        /// 每个管道占用的字数
        /// </summary>
        public const int ConduitWords = 5;
        /// <summary>
        /// 写入确认的最长等待
        /// </summary>
        private const int WriteTimeout = 5000;

        public delegate void FunctionEventArgs(int Code);
        /// <summary>
        /// PLC 写入完成码
        /// </summary>
        public event FunctionEventArgs FunctionComplete;

        private readonly SystemClass.DeviceService deviceService;
        private readonly string stationName;

        public ScaleHandshake(string stationName, string functionFlag)
        {
            this.stationName = stationName;
            deviceService = SystemClass.LoadDeviceXml.listDeviceServices.Where(n => n.Name == stationName).FirstOrDefault();
            if (deviceService == null) return;
            new MasterMonitor(stationName);
            // The watch is set only when the title resolves to an address in this station.
            if (!string.IsNullOrEmpty(functionFlag) && Address(functionFlag) != null)
            {
                Watch(functionFlag, value =>
                {
                    int code = ToInt(value);
                    // The 0 written back below also arrives here as a change and is ignored, so
                    // each code is handled once.
                    if (code == 0) return;
                    FunctionComplete?.Invoke(code);
                    // The reset waits for every FunctionComplete handler, including their PLC
                    // writes with retries, so the register stays non-zero until they finish.
                    Write(functionFlag, 0);
                });
            }
        }

        /// <summary>
        /// 点位地址（无此标题时为 null）
        /// </summary>
        public string Address(string title)
        {
            if (deviceService == null || string.IsNullOrEmpty(title)) return null;
            // The search runs across all groups, and the first device with the title wins if
            // titles repeat.
            SystemClass.Device device = deviceService.listGroups.SelectMany(g => g.listDevices).Where(d => d.Title == title).FirstOrDefault();
            return device == null ? null : device.IO_Address;
        }

        /// <summary>
        /// 组内第一点的地址（配方区）
        /// </summary>
        public string GroupAddress(string groupName)
        {
            if (deviceService == null) return null;
            SystemClass.Group group = deviceService.listGroups.Where(g => g.Name == groupName).FirstOrDefault();
            return group == null || group.listDevices.Count == 0 ? null : group.listDevices[0].IO_Address;
        }

        /// <summary>
        /// 点位值改变时回报（第一次读取也回报）
        /// </summary>
        public void Watch(string title, Action<string> onChange)
        {
            if (deviceService == null) return;
            // Each Watch call creates its own monitor, and the address passed to it is not used.
            new ReadMonitor(stationName, title).DeviceChange += (address, value) => onChange(value);
        }

        /// <summary>
        /// 写入一个位（"0"/"1"），PLC 回应正常为止，最多约 5 秒
        /// </summary>
        public bool Write(string title, string value)
        {
            // An unknown title gives a null address, which WritePoints rejects before contacting
            // the PLC.
            return WritePoints(new string[,] { { Address(title), value } });
        }

        /// <summary>
        /// 写入一个寄存器（整数）
        /// </summary>
        public bool Write(string title, int value)
        {
            string address = Address(title);
            return WritePoints(new string[,] { { address, ToHex(address, value) } });
        }

        /// <summary>
        /// 组内各点写入同一值（复位组）
        /// </summary>
        public bool WriteGroup(string groupName, string value)
        {
            if (deviceService == null) return false;
            SystemClass.Group group = deviceService.listGroups.Where(g => g.Name == groupName).FirstOrDefault();
            if (group == null || group.listDevices.Count == 0) return false;
            string[,] points = new string[group.listDevices.Count, 2];
            for (int i = 0; i < group.listDevices.Count; i++)
            {
                points[i, 0] = group.listDevices[i].IO_Address;
                points[i, 1] = value;
            }
            return WritePoints(points);
        }

        /// <summary>
        /// 通讯测试（回送）：PLC 有回应为 true
        /// </summary>
        public bool LoopBack()
        {
            if (deviceService == null) return false;
            bool replied = false;
            FatekProtocol fp = new FatekProtocol();
            fp.LoopBackComplete += (sender, pointValue) => replied = pointValue.Count > 0;
            // The reply arrives through the event. The loop below polls 50 times at 100 ms, about
            // 5 seconds, then reports whatever has been seen.
            fp.LoopBack(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Get_Data, "ABC");
            for (int i = 0; i < 50 && !replied; i++)
            {
                Thread.Sleep(100);
            }
            return replied;
        }

        /// <summary>
        /// 自某组第一点起连续写入若干字
        /// </summary>
        public bool WriteWords(string groupName, int[] values)
        {
            string start = GroupAddress(groupName);
            if (start == null) return false;
            string[,] points = new string[values.Length, 2];
            for (int i = 0; i < values.Length; i++)
            {
                // Each consecutive address is formatted for its own width. For example, the value
                // 1234 is written as "04D2" on a 16-bit point.
                points[i, 0] = FatekProtocolYH.Offset(start, i);
                points[i, 1] = ToHex(points[i, 0], values[i]);
            }
            return WritePoints(points);
        }

        /// <summary>
        /// 自某组第一点起连续读取若干字；读取失败时为 null
        /// </summary>
        public int[] ReadWords(string groupName, int count)
        {
            string start = GroupAddress(groupName);
            if (start == null) return null;
            string[] addresses = Enumerable.Range(0, count).Select(i => FatekProtocolYH.Offset(start, i)).ToArray();
            Dictionary<string, string> values = Read(addresses);
            return values == null ? null : addresses.Select(a => ToInt(values[a])).ToArray();
        }

        /// <summary>
        /// 读取一个寄存器；读取失败时为 null
        /// </summary>
        public int? ReadInt(string title)
        {
            string address = Address(title);
            if (address == null) return null;
            Dictionary<string, string> values = Read(new[] { address });
            return values == null ? (int?)null : ToInt(values[address]);
        }

        private Dictionary<string, string> Read(string[] addresses)
        {
            for (int elapsed = 0; elapsed < WriteTimeout; elapsed += 300)
            {
                try
                {
                    // This returns on the first successful read. Exceptions are logged and
                    // retried, and null is returned once the time limit passes.
                    return FatekProtocolYH.ReadMixed(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, addresses);
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteReadmeLog(new ArrayList { stationName + " 读取 " + string.Join(",", addresses) + ": " + ex.Message }, global::Common.Log.LogType.PLC);
                }
                Thread.Sleep(300);
            }
            return null;
        }

        private bool WritePoints(string[,] points)
        {
            if (deviceService == null) return false;
            for (int i = 0; i < points.GetLength(0); i++)
            {
                // Any unresolved address fails the whole write before the PLC is contacted.
                if (points[i, 0] == null) return false;
            }
            for (int elapsed = 0; elapsed < WriteTimeout; elapsed += 300)
            {
                try
                {
                    Dictionary<string, string> errors = FatekProtocolYH.WriteMixed(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, points);
                    // Success requires every returned error code to be "0"; any other code causes
                    // the whole set of points to be written again.
                    if (errors.Values.All(e => e == "0")) return true;
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteReadmeLog(new ArrayList { stationName + " 写入 " + points[0, 0] + ": " + ex.Message }, global::Common.Log.LogType.PLC);
                }
                Thread.Sleep(300);
            }
            return false;
        }

        /// <summary>
        /// 重量（kg）换成 PLC 的字（×100，限于 0~65535）
        /// </summary>
        public static int ToWord(decimal weight)
        {
            // Math.Round on a decimal rounds halves to even. For example, 12.345 becomes 1234, −1
            // becomes 0, and 700 becomes 65535.
            return (int)Math.Max(0, Math.Min(65535, Math.Round(weight * 100)));
        }

        /// <summary>
        /// 寄存器值（十六进制）或位值换成整数
        /// </summary>
        public static int ToInt(string value)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            // A one-character value is a bit: "1" gives 1 and anything else gives 0. Longer values
            // are parsed as hex, so "04D2" gives 1234. Empty or null gives 0.
            return value.Length == 1 ? (value == "1" ? 1 : 0) : Convert.ToInt32(value, 16);
        }

        private static string ToHex(string address, int value)
        {
            // An address of width 8 gets eight hex digits. Any other width keeps only the low 16
            // bits, so −1 is written as "FFFF".
            return FatekProtocolYH.Width(address) == 8 ? value.ToString("X8") : (value & 0xFFFF).ToString("X4");
        }
    }
}
