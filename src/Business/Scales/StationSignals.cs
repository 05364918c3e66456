/*
 * Wraps one station's PLC signals for the weighing stations. Writes and reads go through a
 * ScaleHandshake built from the station name, and the station's device settings are looked up
 * once, at construction. Watch and Call register callbacks; any exception a callback throws is
 * caught and logged so the polling goes on. Call chains a two-point read monitor and a request
 * notifier into a call-for-material handshake. Reset and Monitor both block their caller, Reset
 * until the reset group is written and Monitor forever, so both belong on background threads.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using AutoWeighingSystem.Business.Common.Device;
using global::DeviceService.Handshake;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// 工作站与站台 PLC 的讯号（两种工作站基类共用）：线圈写入、讯号监视、叫料交握、PC 请求交握、复位与通讯测试。
    /// 讯号的回报在站台轮询的背景线程上依序进行。
    /// </summary>
    public class StationSignals
    {
        private readonly string stationName;
        private readonly ScaleHandshake station;

        /// <summary>
        /// 站台设定（DeviceService.Device 的形式）；设定中没有此站台时为 null
        /// </summary>
        public global::DeviceService.Device.DeviceService DeviceService { get; }

        public StationSignals(string stationName)
        {
            this.stationName = stationName;
            // Matches the name exactly; with no match DeviceService stays null, and Handshake
            // needs it to be set.
            DeviceService = SystemClass.LoadDeviceXml.listDeviceServices_1.Where(n => n.Name == stationName).FirstOrDefault();
            station = new ScaleHandshake(stationName, null);
        }

        /// <summary>
        /// 写入一个位（PLC 回应正常为止，最多约 5 秒），并记录
        /// </summary>
        public bool Write(string title, string value)
        {
            bool written = station.Write(title, value);
            Log(title + (written ? " 写入 " : " 写入失败 ") + value);
            return written;
        }

        /// <summary>
        /// 讯号改变时回报（第一次读取也回报）
        /// </summary>
        public void Watch(string title, Action<string> onChange)
        {
            // The wrapper keeps an exception from the caller's handler away from the polling
            // thread and logs it as a station error instead.
            station.Watch(title, value =>
            {
                try
                {
                    onChange(value);
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Station);
                }
            });
        }

        /// <summary>
        /// 叫料（线体 A/B）：叫料讯号与叫料交握同为 ON 时回应收到（CallRecive、CallReciveComplete），
        /// 调用叫料处理，待 PLC 交握回到 OFF 后清除回应
        /// </summary>
        public void Call(string line, Action onCall)
        {
            // Created once per line. Starting it waits for CallHandshake_ to return to 0, and only
            // then are both receive bits cleared.
            RequestNotify handshakeOff = new RequestNotify(stationName, "CallHandshake_" + line, "0");
            handshakeOff.DeviceActionComplete += args =>
            {
                Write("CallRecive_" + line, "0");
                Write("CallReciveComplete_" + line, "0");
            };
            new ReadMoreMonitor(stationName, new[] { "CallSignal_" + line, "CallHandshake_" + line }).DeviceChange += values =>
            {
                // Goes on only when both points read "1"; an empty result or a mix such as
                // CallSignal 1 with CallHandshake 0 is ignored.
                if (values.Count == 0 || values.Values.Any(v => v != "1")) return;
                Log("叫料讯号 " + line);
                // Both receive bits go ON before the handler runs. The handler's exception is
                // caught so that handshakeOff is still started and the bits still get cleared.
                Write("CallRecive_" + line, "1");
                Write("CallReciveComplete_" + line, "1");
                try
                {
                    onCall();
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Station);
                }
                handshakeOff.DeviceAction();
            };
        }

        /// <summary>
        /// PC 请求交握（组内第一点 PC 请求、第二点 PLC 回应）
        /// </summary>
        public PCRequestHandshake Handshake(string groupName, Action onComplete)
        {
            PCRequestHandshake handshake = new PCRequestHandshake(DeviceService.listGroups.Where(g => g.Name == groupName).FirstOrDefault(), "", DeviceService.IP, DeviceService.Port, DeviceService.StationNo);
            handshake.DeviceActionComplete += args =>
            {
                Log(groupName + " 交握讯号完成");
                onComplete?.Invoke();
            };
            return handshake;
        }

        /// <summary>
        /// 系统复位：复位组全部写 0，写到成功为止
        /// </summary>
        public void Reset()
        {
            // Retries once a second with no limit, so the caller is held until the PLC accepts the
            // write.
            while (!station.WriteGroup("SystemReset", "0"))
            {
                Thread.Sleep(1000);
            }
            Log("系统复位完成");
        }

        /// <summary>
        /// 通讯测试：每 5 秒回送一次并回报是否连线（不返回）
        /// </summary>
        public void Monitor(Action<bool> onConnection)
        {
            while (true)
            {
                // Reports the loopback result on every pass, not only on change, so the handler
                // must tolerate repeated values.
                onConnection(station.LoopBack());
                Thread.Sleep(5000);
            }
        }

        public void Log(string message)
        {
            // The log writer takes a list, so the single message is wrapped in one.
            ArrayList log = new ArrayList();
            log.Add(message);
            global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.Station, stationName);
        }
    }
}
