/*
 * Runs a two-point request/answer handshake with a PLC for one configured group and reports when
 * it succeeds. DeviceAction takes the request and answer addresses from the group's first two
 * devices and hands the handshake to a PointWatch. A successful handshake raises
 * DeviceActionComplete with "1". InitLoad stops that same PointWatch, so the two methods share one
 * watch instance.
 */
using global::DeviceService.Handshake;

namespace AutoWeighingSystem.Business.Common.Device
{
    /// <summary>
    /// PC 请求交握：组内第一点为 PC 请求、第二点为 PLC 回应（请求 1 → 回应 1 → 请求 0 → 回应 0）。
    /// DeviceAction 启动，完成时引发 DeviceActionComplete；InitLoad 中止。组为 null 时不动作。
    /// </summary>
    public class MasterNotify
    {
        public delegate void DeviceActionEventArgs(string ActionEventArgs);
        public event DeviceActionEventArgs DeviceActionComplete;

        private readonly SystemClass.Group group;
        private readonly string ip;
        private readonly string port;
        private readonly string stationNo;
        private readonly PointWatch watch = new PointWatch();

        public MasterNotify(SystemClass.Group group, string ip, string port, string stationNo)
        {
            this.group = group;
            this.ip = ip;
            this.port = port;
            this.stationNo = stationNo;
        }

        public void DeviceAction()
        {
            // With fewer than two devices there is no answer point, so the call only logs; nothing
            // starts and no event is raised.
            if (group == null || group.listDevices.Count < 2)
            {
                global::Common.Log.GetIns().WriteReadmeLog("交握组未设定", global::Common.Log.LogType.PLC);
                return;
            }
            string request = group.listDevices[0].IO_Address, answer = group.listDevices[1].IO_Address;
            watch.Run(alive =>
            {
                // The port text is parsed only when the watched work runs, not in the constructor;
                // a false result from Handshake raises no event.
                if (PointWatch.Handshake(ip, int.Parse(port), stationNo, request, answer, alive))
                    DeviceActionComplete?.Invoke("1");
            });
        }

        public void InitLoad()
        {
            watch.Stop();
        }
    }
}
