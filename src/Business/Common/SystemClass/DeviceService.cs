/*
 * Settings record for one PLC as LoadDeviceXml builds it. Port keeps the attribute's text, unlike
 * the integer Port of the parallel model built alongside it.
 */
using System.Collections.Generic;

namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 设备设定（DeviceConfig.xml 的一个 DeviceService）：一台 PLC 的名称、IP、埠号、站号与点位组
    /// </summary>
    public class DeviceService
    {
        public string Name { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string StationNo { get; set; }
        public List<Group> listGroups { get; set; }
    }
}
