/*
 * Runs a PC-initiated handshake against one endpoint. DeviceAction takes the request and answer
 * addresses from the group's first two devices and starts PointWatch.Handshake on a background
 * thread. DeviceActionComplete is raised with "1" only when all four steps succeed.
 */
using DeviceService.Device;

namespace DeviceService.Handshake
{
    /// <summary>
    /// PC 请求交握：组内第一点为 PC 请求、第二点为 PLC 回应。DeviceAction 启动，完成时引发
    /// DeviceActionComplete；Dispose 中止并可再用。
    /// </summary>
    public class PCRequestHandshake
    {
        public delegate void DeviceActionEventArgs(object ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        private readonly Group group;
        private readonly string ip;
        private readonly int port;
        private readonly string stationNo;
        private readonly PointWatch watch = new PointWatch();

        public PCRequestHandshake(Group group, string name, string ip, int port, string stationNo)
        {
            this.group = group;
            this.ip = ip;
            this.port = port;
            this.stationNo = stationNo;
        }

        public void DeviceAction()
        {
            // With fewer than two devices it only logs and starts nothing.
            if (group == null || group.listDevices.Count < 2)
            {
                global::Common.Log.GetIns().WriteReadmeLog("交握组未设定", global::Common.Log.LogType.PLC);
                return;
            }
            string request = group.listDevices[0].IO_Address, answer = group.listDevices[1].IO_Address;
            // Calling DeviceAction again supersedes a handshake still in progress, which stops at
            // its next retry.
            watch.Run(alive =>
            {
                if (PointWatch.Handshake(ip, port, stationNo, request, answer, alive))
                    DeviceActionComplete?.Invoke("1");
            });
        }

        public void Dispose()
        {
            watch.Stop();
        }
    }
}
