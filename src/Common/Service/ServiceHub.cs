/*
 * Reads and writes PLC points by their configured Title. Each name is looked up in the device
 * services loaded from configuration, and the Fatek address and station settings found there are
 * used. Reads are batched so that each station gets one mixed read for all its requested points.
 * Writes go out one point at a time.
 */
using System.Collections.Generic;
using System.Linq;
using AutoWeighingSystem.Business.Common.SystemClass;
using DeviceService;

namespace Common.Service
{
    /// <summary>
    /// 以名称（如 "P_RunBegin_1"）读写 PLC 点位：名称为设备设定中某站台点位的 Title（DeviceConfig.xml
    /// 的 Tags 组），经 Fatek 通讯同步读写。位为 0/1，寄存器为其数值；未设定的名称读作 0、写入略过。
    /// 通讯失败时抛出异常。
    /// </summary>
    public class ServiceHub
    {
        private static readonly ServiceHub instance = new ServiceHub();

        public static ServiceHub Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The cast keeps only the low byte in the default unchecked context. For example, a
        /// register value of 300 is returned as 44.
        /// </summary>
        public Dictionary<string, byte> GetDeviceByte(string[] names)
        {
            return Read(names).ToDictionary(p => p.Key, p => (byte)p.Value);
        }

        public Dictionary<string, int> GetDeviceReal(string[] names)
        {
            return Read(names);
        }

        public int GetDeviceReal(string name)
        {
            // A name with no configured point returns 0, the default that Read starts with.
            return Read(new[] { name })[name];
        }

        public void SetDevice(string[] names, byte[] values)
        {
            // values must hold at least as many entries as names. Each name is sent as its own
            // request, so a failure part way through leaves the earlier points written.
            for (int i = 0; i < names.Length; i++)
            {
                var point = Find(names[i]);
                if (point == null)
                {
                    global::Common.Log.GetIns().WriteReadmeLog("未设定的点位 " + names[i], global::Common.Log.LogType.PLC);
                    continue;
                }
                int width = FatekProtocolYH.Width(point.Item2.IO_Address);
                // A bit point receives "1" for any non-zero byte. A register receives upper-case
                // hex padded to its width; for example, 10 with width 4 is sent as 000A.
                string value = width == 1 ? (values[i] != 0 ? "1" : "0") : global::Common.Function.GetIns().Convert10To16(values[i], width);
                // Port is parsed on every call, so a non-numeric Port throws FormatException here.
                FatekProtocolYH.WriteMixed(point.Item1.IP, int.Parse(point.Item1.Port), point.Item1.StationNo, new string[,] { { point.Item2.IO_Address, value } });
            }
        }

        public void SetDevice(string name, byte value)
        {
            SetDevice(new[] { name }, new[] { value });
        }

        private Dictionary<string, int> Read(string[] names)
        {
            // Duplicate names collapse to one entry, and every name starts at 0, so unconfigured
            // names are returned as 0.
            Dictionary<string, int> values = names.Distinct().ToDictionary(n => n, n => 0);
            // Points are grouped by their owning DeviceService, which gives one ReadMixed call per
            // station.
            foreach (var station in names.Distinct().Select(n => new { Name = n, Point = Find(n) }).Where(p => p.Point != null).GroupBy(p => p.Point.Item1))
            {
                Dictionary<string, string> pointValue = FatekProtocolYH.ReadMixed(station.Key.IP, int.Parse(station.Key.Port), station.Key.StationNo, station.Select(p => p.Point.Item2.IO_Address).Distinct().ToArray());
                foreach (var p in station)
                {
                    string v = pointValue[p.Point.Item2.IO_Address];
                    // Bits are parsed as decimal digits. Registers are parsed as hex, so "0B0E"
                    // gives 2830.
                    values[p.Name] = FatekProtocolYH.Width(p.Point.Item2.IO_Address) == 1 ? int.Parse(v) : global::Common.Function.GetIns().Convert16To10(v);
                }
            }
            return values;
        }

        private static System.Tuple<AutoWeighingSystem.Business.Common.SystemClass.DeviceService, Device> Find(string name)
        {
            // Services are searched in load order with a case-sensitive Title match. When a Title
            // appears twice, the first match wins.
            foreach (var ds in LoadDeviceXml.listDeviceServices)
            {
                Device device = ds.listGroups.SelectMany(g => g.listDevices).Where(d => d.Title == name).FirstOrDefault();
                if (device != null) return System.Tuple.Create(ds, device);
            }
            return null;
        }
    }
}
