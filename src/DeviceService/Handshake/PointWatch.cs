/*
 * Background retry loops for PLC signals. Run starts each flow on its own background thread with
 * an alive check tied to a generation number. Write, Wait and Handshake poll through
 * FatekProtocolYH's synchronous calls every 300 ms until they succeed or the flow is superseded.
 */
using System;
using System.Threading;

namespace DeviceService.Handshake
{
    /// <summary>
    /// 交握与等待讯号的背景流程：每次 Run 开始新流程并作废先前未完成者，Stop 作废当前流程。
    /// 写入重送到 PLC 回应正常为止，读取轮询到点位等于期望值为止。
    /// </summary>
    internal class PointWatch
    {
        private const int Interval = 300;
        private int generation;

        public void Run(Action<Func<bool>> steps)
        {
            int g = Interlocked.Increment(ref generation);
            // A later Run or Stop bumps the counter, so the alive check of every earlier flow
            // turns false; a flow only notices at the top of its next loop pass.
            Func<bool> alive = () => Volatile.Read(ref generation) == g;
            new Thread(() =>
            {
                try
                {
                    steps(alive);
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.PLC);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Interlocked.Increment(ref generation);
        }

        public static bool Write(string ip, int port, string stationNo, string address, string value, Func<bool> alive)
        {
            // Succeeds only when the PLC's error code for the point is "0"; any other code leads
            // to a retry.
            return Until(alive, "写入 " + address + "=" + value + " " + ip + ":" + port + ": ",
                () => FatekProtocolYH.WriteMixed(ip, port, stationNo, new string[,] { { address, value } })[address] == "0");
        }

        public static bool Wait(string ip, int port, string stationNo, string address, string value, Func<bool> alive)
        {
            return Until(alive, "读取 " + address + " " + ip + ":" + port + ": ",
                () => FatekProtocolYH.ReadMixed(ip, port, stationNo, new[] { address })[address] == value);
        }

        /// <summary>
        /// 重试到 done 为真或流程作废；通讯错误只记第一次
        /// </summary>
        private static bool Until(Func<bool> alive, string what, Func<bool> done)
        {
            bool logged = false;
            while (alive())
            {
                try
                {
                    if (done()) return true;
                }
                catch (Exception ex)
                {
                    // Only the first exception of a loop is logged, so an unreachable PLC does not
                    // add a log line every 300 ms.
                    if (!logged) global::Common.Log.GetIns().WriteReadmeLog(what + ex.Message, global::Common.Log.LogType.PLC);
                    logged = true;
                }
                Thread.Sleep(Interval);
            }
            return false;
        }

        /// <summary>
        /// PC 请求交握：请求点 1 → 等回应点 1 → 请求点 0 → 等回应点 0
        /// </summary>
        public static bool Handshake(string ip, int port, string stationNo, string request, string answer, Func<bool> alive)
        {
            // The steps short-circuit: once one returns false because the flow was superseded, the
            // later steps never run and the result is false.
            return Write(ip, port, stationNo, request, "1", alive)
                && Wait(ip, port, stationNo, answer, "1", alive)
                && Write(ip, port, stationNo, request, "0", alive)
                && Wait(ip, port, stationNo, answer, "0", alive);
        }
    }
}
