/*
 * Turns MasterMonitor's polled values for one signal into change events. The constructor registers
 * a callback for the single title, and that callback raises DeviceChange with the resolved address
 * whenever the value differs from the last one seen.
 */
using System.Collections.Generic;

namespace AutoWeighingSystem.Business.Common.Device
{
    /// <summary>
    /// 监看站台的一个 PLC 讯号（由 MasterMonitor 轮询）：首次读到及每次变化时引发 DeviceChange
    /// </summary>
    public class ReadMonitor
    {
        public delegate void DeviceChangeEventArgs(string PointAddress, string PointValue);
        public event DeviceChangeEventArgs DeviceChange;

        /// <summary>
        /// Null until the first non-null read, so the first real value always raises the event.
        /// </summary>
        private string lastValue;

        public ReadMonitor(string stationName, string deviceTitle)
        {
            string address = MasterMonitor.Address(stationName, deviceTitle);
            MasterMonitor.Watch(stationName, new[] { deviceTitle }, values =>
            {
                string value;
                if (!values.TryGetValue(deviceTitle, out value) || value == lastValue) return;
                lastValue = value;
                DeviceChange?.Invoke(address, value);
            });
        }
    }
}
