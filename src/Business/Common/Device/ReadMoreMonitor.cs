/*
 * Watches several titles of one station through MasterMonitor. It raises DeviceChange with the
 * whole polled dictionary whenever any value, or the set of titles, differs from the previous
 * poll.
 */
using System.Collections.Generic;
using System.Linq;

namespace AutoWeighingSystem.Business.Common.Device
{
    /// <summary>
    /// 监看站台的数个 PLC 讯号（由 MasterMonitor 轮询）：首次读到及任一变化时，以全部当前值
    /// （Title→值）引发 DeviceChange
    /// </summary>
    public class ReadMoreMonitor
    {
        public delegate void DeviceChangeEventArgs(Dictionary<string, string> DeviceValue);
        public event DeviceChangeEventArgs DeviceChange;

        private Dictionary<string, string> lastValue;

        public ReadMoreMonitor(string stationName, string[] deviceTitles)
        {
            MasterMonitor.Watch(stationName, deviceTitles, values =>
            {
                // Equal counts plus every key present with an equal value means no change. For
                // example, {A:1,B:0} followed by {A:1,B:1} fires because B differs.
                if (lastValue != null && values.Count == lastValue.Count && values.All(v => lastValue.ContainsKey(v.Key) && lastValue[v.Key] == v.Value)) return;
                lastValue = values;
                DeviceChange?.Invoke(values);
            });
        }
    }
}
