/*
 * Turns a boolean that other code sets into change notifications: only a value that differs from
 * the stored one raises DeviceActionComplete, synchronously on the setter's thread, with "1" or
 * "0".
 */
namespace DeviceService.Handshake
{
    /// <summary>
    /// 讯号变化通知（不通讯）：DeviceValue 与上次不同时以 "1"/"0" 引发 DeviceActionComplete
    /// </summary>
    public class MonitorDevice
    {
        public delegate void DeviceActionEventArgs(object ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        private bool deviceValue;

        public MonitorDevice(string name)
        {
            MonitorName = name;
        }

        public string MonitorName { get; set; }

        public bool DeviceValue
        {
            get { return deviceValue; }
            set
            {
                // The field starts false, so setting false first raises nothing.
                if (deviceValue == value) return;
                deviceValue = value;
                DeviceActionComplete?.Invoke(value ? "1" : "0");
            }
        }
    }
}
