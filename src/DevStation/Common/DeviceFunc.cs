/*
 * Provides one shared instance whose DeviceResponse writes the station key and tag ID as a single
 * line to the PLC log. Nothing is sent to a device.
 */
namespace DevStation.Common
{
    /// <summary>
    /// 计量开始时向设备回应本站的识别（SystemSetting.Key、TagID）。接收端不在本系统内：
    /// 此处只记入日志（替身）。
    /// </summary>
    public class DeviceFunc
    {
        private static readonly DeviceFunc ins = new DeviceFunc();

        public static DeviceFunc GetIns
        {
            get { return ins; }
        }

        public void DeviceResponse(string key, string tagID)
        {
            global::Common.Log.GetIns().WriteReadmeLog("DeviceResponse Key:" + key + " TagID:" + tagID, global::Common.Log.LogType.PLC);
        }
    }
}
