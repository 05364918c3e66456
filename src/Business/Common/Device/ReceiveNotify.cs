/*
 * Waits for one PLC point to reach an expected value. DeviceAction hands a PointWatch.Wait on the
 * device's IO_Address to the PointWatch, and when Wait returns true DeviceActionComplete is raised
 * with the expected value. InitLoad stops the same watch. Unlike RequestNotify, it addresses the
 * PLC by its own IP, port and station number instead of registering with MasterMonitor.
 */
using global::DeviceService.Handshake;

namespace AutoWeighingSystem.Business.Common.Device
{
    /// <summary>
    /// 等待一个 PLC 讯号：DeviceAction 后轮询点位，等于期望值时引发一次 DeviceActionComplete；
    /// InitLoad 停止等待。
    /// </summary>
    public class ReceiveNotify
    {
        public delegate void DeviceActionEventArgs(string ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        private readonly SystemClass.Device device;
        private readonly string ip;
        private readonly string port;
        private readonly string stationNo;
        private readonly string value;
        private readonly PointWatch watch = new PointWatch();

        public ReceiveNotify(SystemClass.Device device, string ip, string port, string stationNo, string value)
        {
            this.device = device;
            this.ip = ip;
            this.port = port;
            this.stationNo = stationNo;
            this.value = value;
        }

        public void DeviceAction()
        {
            watch.Run(alive =>
            {
                // A false result from Wait raises nothing.
                if (PointWatch.Wait(ip, int.Parse(port), stationNo, device.IO_Address, value, alive))
                    DeviceActionComplete?.Invoke(value);
            });
        }

        public void InitLoad()
        {
            watch.Stop();
        }
    }
}
