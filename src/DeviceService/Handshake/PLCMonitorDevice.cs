/*
 * Waits on a background thread until the device's address reads back as the expected value, then
 * raises DeviceActionComplete with that value. PointWatch's generation counter lets a new
 * DeviceAction restart the wait and Dispose cancel it.
 */
namespace DeviceService.Handshake
{
    /// <summary>
    /// 等待 PLC 讯号：DeviceAction 后轮询点位，等于期望值时引发一次 DeviceActionComplete；
    /// Dispose 停止等待并可再用。
    /// </summary>
    public class PLCMonitorDevice
    {
        public delegate void DeviceActionEventArgs(object ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        private readonly DeviceService.Device.Device device;
        private readonly string ip;
        private readonly int port;
        private readonly string stationNo;
        private readonly string value;
        private readonly PointWatch watch = new PointWatch();

        public PLCMonitorDevice(DeviceService.Device.Device device, string ip, int port, string stationNo, string value)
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
                // This is an exact string compare against ReadMixed's raw text, so a 16-bit
                // register needs the full hex form, e.g. "0001" rather than "1".
                if (PointWatch.Wait(ip, port, stationNo, device.IO_Address, value, alive))
                    DeviceActionComplete?.Invoke(value);
            });
        }

        public void Dispose()
        {
            watch.Stop();
        }
    }
}
