/*
 * Arms a one-shot match on a MasterMonitor-polled signal. The constructor registers the callback
 * once and DeviceAction sets the armed flag. The first poll after that whose value equals the
 * expected value clears the flag and raises DeviceActionComplete.
 */
namespace AutoWeighingSystem.Business.Common.Device
{
    /// <summary>
    /// 等待站台的一个 PLC 讯号（由 MasterMonitor 轮询）：DeviceAction 后，讯号等于期望值时
    /// 引发一次 DeviceActionComplete；InitLoad 取消等待。
    /// </summary>
    public class RequestNotify
    {
        public delegate void DeviceActionEventArgs(string ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        /// <summary>
        /// Written by DeviceAction and InitLoad and read by the polling callback.
        /// </summary>
        private volatile bool armed;

        public RequestNotify(string stationName, string deviceTitle, string value)
        {
            MasterMonitor.Watch(stationName, new[] { deviceTitle }, values =>
            {
                string v;
                if (!armed || !values.TryGetValue(deviceTitle, out v) || v != value) return;
                // Cleared before the event is raised, so later matching polls stay silent until
                // DeviceAction arms it again.
                armed = false;
                DeviceActionComplete?.Invoke(v);
            });
        }

        public void DeviceAction()
        {
            armed = true;
        }

        public void InitLoad()
        {
            armed = false;
        }
    }
}
