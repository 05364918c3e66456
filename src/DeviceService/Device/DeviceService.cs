/*
 * Plain data classes for one device configuration. A service holds connection settings (IP, an
 * integer Port, StationNo and LineNo) and named groups, and each group lists its PLC points. These
 * mirror the SystemClass types that ServiceHub searches, where Port is a string parsed on each
 * call.
 */
using System.Collections.Generic;

namespace DeviceService.Device
{
    /// <summary>
    /// 设备设定（与 SystemClass.DeviceService 同出 DeviceConfig.xml），埠号为整数，另有产线号
    /// </summary>
    public class DeviceService
    {
        public string Name { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public string StationNo { get; set; }
        public string LineNo { get; set; }
        /// <summary>
        /// The group and device lists are null unless the loader assigns them.
        /// </summary>
        public List<Group> listGroups { get; set; }
    }

    public class Group
    {
        public string Name { get; set; }
        public List<Device> listDevices { get; set; }
    }

    /// <summary>
    /// 一个 PLC 点位；Byte 为 1 时是 16 位寄存器，否则 32 位
    /// </summary>
    public class Device
    {
        public string Title { get; set; }
        public string IO_Address { get; set; }
        public int Length { get; set; }
        public string DataType { get; set; }
        public int DecimalDigit { get; set; }
        public int Step { get; set; }
        public int Byte { get; set; }
    }
}
