/*
 * Polls a station's PLC on a background thread and passes the values to registered callbacks.
 * Watch adds a (station, titles, callback) entry to one static list shared by all stations. On
 * each pass the station's thread copies its own entries and resolves their titles to IO addresses
 * from the loaded device configuration. It reads all the distinct addresses in one ReadMixed call
 * and gives each callback only its own titles. The first MasterMonitor built for a station name
 * starts the thread, which never ends; callbacks run on that thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using global::DeviceService;

namespace AutoWeighingSystem.Business.Common.Device
{
    /// <summary>
    /// 一个站台的 PLC 讯号轮询：建立后于背景每 300 ms 以一次混合读取读取所有已登记的点位
    /// （ReadMonitor、ReadMoreMonitor、RequestNotify 依 Title 登记，于站台各组中查找地址），
    /// 再把值（Title→值）交给各登记者。同一站台只轮询一次。
    /// </summary>
    public class MasterMonitor
    {
        private const int Interval = 300;
        /// <summary>
        /// Entries are never removed, so a callback stays registered for the rest of the process.
        /// Both collections are guarded by lock(watchers).
        /// </summary>
        private static readonly List<Tuple<string, string[], Action<Dictionary<string, string>>>> watchers = new List<Tuple<string, string[], Action<Dictionary<string, string>>>>();
        /// <summary>
        /// Names of stations whose polling thread has already been started.
        /// </summary>
        private static readonly HashSet<string> stations = new HashSet<string>();

        private readonly string stationName;

        public MasterMonitor(string stationName)
        {
            this.stationName = stationName;
            lock (watchers)
            {
                // Add returns false for a name already polled, so a second monitor for that
                // station returns here without starting a thread.
                if (!stations.Add(stationName)) return;
            }
            new Thread(Poll) { IsBackground = true }.Start();
        }

        internal static void Watch(string stationName, string[] titles, Action<Dictionary<string, string>> onValues)
        {
            lock (watchers)
            {
                watchers.Add(Tuple.Create(stationName, titles, onValues));
            }
        }

        private void Poll()
        {
            // Limits logging to the first failure in a run of failures; a successful read resets
            // it.
            bool logged = false;
            while (true)
            {
                try
                {
                    List<Tuple<string, string[], Action<Dictionary<string, string>>>> list;
                    lock (watchers)
                    {
                        // The copy is taken under the lock, so callbacks run without holding it
                        // and can call Watch. New entries take effect on the next pass.
                        list = watchers.Where(w => w.Item1 == stationName).ToList();
                    }
                    // Looked up on every pass. If the station is unknown, ds is null, and the
                    // address lookup below throws as soon as any title is watched; the outer catch
                    // handles it.
                    SystemClass.DeviceService ds = SystemClass.LoadDeviceXml.listDeviceServices.Where(n => n.Name == stationName).FirstOrDefault();
                    Dictionary<string, string> address = new Dictionary<string, string>();
                    foreach (string title in list.SelectMany(w => w.Item2).Distinct())
                    {
                        SystemClass.Device device = ds.listGroups.SelectMany(g => g.listDevices).Where(d => d.Title == title).FirstOrDefault();
                        // Titles with no matching device are left out, so their callbacks get no
                        // entry for them. If several devices share a title, the first one found is
                        // used.
                        if (device != null) address[title] = device.IO_Address;
                    }
                    if (address.Count > 0)
                    {
                        // Titles that share an address are read only once. The port is parsed here
                        // on every pass.
                        Dictionary<string, string> pointValue = FatekProtocolYH.ReadMixed(ds.IP, int.Parse(ds.Port), ds.StationNo, address.Values.Distinct().ToArray());
                        logged = false;
                        foreach (var w in list)
                        {
                            // For example, if a watcher's titles are {"A","B"} and only A
                            // resolved, the callback gets {"A": value}. A missing address in
                            // pointValue, or a title listed twice by one watcher, throws here. The
                            // outer catch then handles it, and the remaining callbacks are skipped
                            // for that pass.
                            Dictionary<string, string> values = w.Item2.Where(t => address.ContainsKey(t)).ToDictionary(t => t, t => pointValue[address[t]]);
                            try
                            {
                                // Each callback has its own try, so one failure is logged and the
                                // others still run.
                                w.Item3(values);
                            }
                            catch (Exception ex)
                            {
                                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.PLC);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged, once per run of failures; the loop then waits
                    // and tries again.
                    if (!logged) global::Common.Log.GetIns().WriteReadmeLog(stationName + " 讯号轮询: " + ex.Message, global::Common.Log.LogType.PLC);
                    logged = true;
                }
                // The wait follows every pass, whether it succeeded or failed, so one cycle is the
                // read time plus 300 ms.
                Thread.Sleep(Interval);
            }
        }

        /// <summary>
        /// 点位地址（供回报用）
        /// </summary>
        internal static string Address(string stationName, string title)
        {
            // Falls back to returning the title itself when the station or point is unknown.
            SystemClass.DeviceService ds = SystemClass.LoadDeviceXml.listDeviceServices.Where(n => n.Name == stationName).FirstOrDefault();
            SystemClass.Device device = ds == null ? null : ds.listGroups.SelectMany(g => g.listDevices).Where(d => d.Title == title).FirstOrDefault();
            return device == null ? title : device.IO_Address;
        }
    }
}
