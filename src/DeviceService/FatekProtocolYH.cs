/*
 * Builds FACON command text for a Fatek PLC, sends it through the FatekLink obtained for the
 * endpoint, and parses the reply, whose first character is the error code and whose data follows
 * as fixed-width hex text per point. The public methods hand their exchange to Run on the thread
 * pool and deliver an address-keyed dictionary through Raise. ReadMixed and WriteMixed are
 * synchronous cores that PointWatch also calls. Requests over 64 points are split into batches,
 * each its own exchange; Width sets a point's reply width and Offset steps addresses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using DeviceService.NetWork.ReceiveEvent;

namespace DeviceService
{
    /// <summary>
    /// Fatek PLC 通讯（FACON 协议，TCP）。每个方法立即返回，在背景线程完成交换后以事件回报；
    /// 逾时或连线错误只记日志、不引发事件（由调用方重送）。PLC 回应错误码时，写入仍以错误码回报。
    /// </summary>
    public class FatekProtocolYH
    {
        /// <summary>一个报文最多的点数</summary>
        private const int MaxPoints = 64;

        /// <summary>
        /// Set by the derived class's constructor; the methods in this class take the endpoint as
        /// arguments and never read these fields.
        /// </summary>
        protected string ip;
        protected int port;
        protected string stationNo;

        public event PLCRespondHandler ReadMixedDataComplete;
        public event PLCRespondHandler ReadSeriesDataComplete;
        public event PLCRespondHandler WriteSeriesDataComplete;
        public event PLCRespondHandler WriteMixedDataComplete;
        public event PLCRespondHandler LoopBackComplete;

        /// <summary>
        /// 读取不连续的点位（命令 48）。回应键为调用方所写的地址。
        /// </summary>
        public void ReadMixedData(string ip, int port, string stationNo, CommandCode cc, string[] addresses)
        {
            // cc only labels the log line in Run; the command sent is fixed at 48 inside
            // ReadMixed.
            Run("ReadMixedData", cc, ip, port, stationNo, () => Raise(ReadMixedDataComplete, ReadMixed(ip, port, stationNo, addresses)));
        }

        /// <summary>
        /// 自起始地址连续读取 count 点（位：命令 44，寄存器：命令 46）。
        /// 键与起始地址同格式，32 位寄存器每点地址加 2。
        /// </summary>
        public void ReadSeriesData(string ip, int port, string stationNo, CommandCode cc, string startAddress, int count)
        {
            Run("ReadSeriesData", cc, ip, port, stationNo, () =>
            {
                FatekLink link = FatekLink.Get(ip, port);
                Dictionary<string, string> pointValue = new Dictionary<string, string>();
                // The start address's width applies to every point, so one call reads a single
                // kind: bits, 16-bit registers or 32-bit registers.
                int w = Width(startAddress);
                for (int i = 0; i < count; i += MaxPoints)
                {
                    // Batches hold at most 64 points: count 100 sends 64 points (count text "40")
                    // from the start address, then 36 ("24") from Offset(start, 64).
                    int n = Math.Min(MaxPoints, count - i);
                    // Check throws on a non-zero error code, which discards any earlier batches,
                    // and no event is raised.
                    string reply = Check(link.Exchange(stationNo, w == 1 ? "44" : "46", n.ToString("X2") + Offset(startAddress, i).ToUpper()));
                    for (int j = 0; j < n; j++)
                        pointValue[Offset(startAddress, i + j)] = reply.Substring(1 + j * w, w);
                }
                Raise(ReadSeriesDataComplete, pointValue);
            });
        }

        /// <summary>
        /// 自起始地址连续写入（位：命令 45，值 "0"/"1"；寄存器：命令 47，值为 4 或 8 位十六进制）。
        /// 回应 地址→错误码。
        /// </summary>
        public void WriteSeriesData(string ip, int port, string stationNo, CommandCode cc, string startAddress, string[] values)
        {
            Run("WriteSeriesData", cc, ip, port, stationNo, () =>
            {
                FatekLink link = FatekLink.Get(ip, port);
                Dictionary<string, string> pointValue = new Dictionary<string, string>();
                // Bit writes use command 45; every other width uses command 47.
                bool bit = Width(startAddress) == 1;
                for (int i = 0; i < values.Length; i += MaxPoints)
                {
                    int n = Math.Min(MaxPoints, values.Length - i);
                    StringBuilder text = new StringBuilder(n.ToString("X2") + Offset(startAddress, i).ToUpper());
                    // Values are joined without separators, so each one must already have the
                    // point's exact width.
                    for (int j = i; j < i + n; j++) text.Append(values[j].Trim().ToUpper());
                    // Writes do not pass through Check: the reply's first character becomes the
                    // code of every point in that batch, and the event is raised even when that
                    // code is not "0".
                    string error = link.Exchange(stationNo, bit ? "45" : "47", text.ToString()).Substring(0, 1);
                    for (int j = i; j < i + n; j++) pointValue[Offset(startAddress, j)] = error;
                }
                Raise(WriteSeriesDataComplete, pointValue);
            });
        }

        /// <summary>
        /// 写入不连续的点位（命令 49）：[i,0] 地址，[i,1] 值。回应 地址→错误码。
        /// </summary>
        public void WriteMixedData(string ip, int port, string stationNo, CommandCode cc, string[,] addressValue)
        {
            Run("WriteMixedData", cc, ip, port, stationNo, () => Raise(WriteMixedDataComplete, WriteMixed(ip, port, stationNo, addressValue)));
        }

        /// <summary>
        /// 回送测试（命令 4E），回应 文本→PLC 回送的文本。
        /// </summary>
        public void LoopBack(string ip, int port, string stationNo, CommandCode cc, string text)
        {
            Run("LoopBack", cc, ip, port, stationNo, () =>
            {
                string reply = Check(FatekLink.Get(ip, port).Exchange(stationNo, "4E", text));
                // The key is the text that was sent; the value is the reply without its error
                // code.
                Raise(LoopBackComplete, new Dictionary<string, string> { { text, reply.Substring(1) } });
            });
        }

        /// <summary>
        /// 同步读取不连续的点位（命令 48），失败时抛出异常
        /// </summary>
        internal static Dictionary<string, string> ReadMixed(string ip, int port, string stationNo, string[] addresses)
        {
            FatekLink link = FatekLink.Get(ip, port);
            Dictionary<string, string> pointValue = new Dictionary<string, string>();
            for (int i = 0; i < addresses.Length; i += MaxPoints)
            {
                int n = Math.Min(MaxPoints, addresses.Length - i);
                StringBuilder text = new StringBuilder(n.ToString("X2"));
                // Addresses are sent trimmed and upper-cased but stored under the caller's
                // spelling; a repeated address is sent twice and keeps the last value read.
                for (int j = i; j < i + n; j++) text.Append(addresses[j].Trim().ToUpper());
                string reply = Check(link.Exchange(stationNo, "48", text.ToString()));
                int pos = 1;
                for (int j = i; j < i + n; j++)
                {
                    // Widths can differ within one reply, so pos walks through it: for "M1", "R2",
                    // "DR4" the values start at 1 (1 char), 2 (4 chars) and 6 (8 chars).
                    int w = Width(addresses[j]);
                    pointValue[addresses[j]] = reply.Substring(pos, w);
                    pos += w;
                }
            }
            return pointValue;
        }

        /// <summary>
        /// 同步写入不连续的点位（命令 49），返回 地址→错误码；连线失败时抛出异常
        /// </summary>
        internal static Dictionary<string, string> WriteMixed(string ip, int port, string stationNo, string[,] addressValue)
        {
            FatekLink link = FatekLink.Get(ip, port);
            Dictionary<string, string> pointValue = new Dictionary<string, string>();
            int count = addressValue.GetLength(0);
            for (int i = 0; i < count; i += MaxPoints)
            {
                int n = Math.Min(MaxPoints, count - i);
                StringBuilder text = new StringBuilder(n.ToString("X2"));
                // Each entry is the address followed directly by its value.
                for (int j = i; j < i + n; j++) text.Append(addressValue[j, 0].Trim().ToUpper() + addressValue[j, 1].Trim().ToUpper());
                // Only a connection failure throws here; a PLC error code is returned in the
                // dictionary, which is what lets PointWatch.Write retry until it reads "0".
                string error = link.Exchange(stationNo, "49", text.ToString()).Substring(0, 1);
                for (int j = i; j < i + n; j++) pointValue[addressValue[j, 0]] = error;
            }
            return pointValue;
        }

        /// <summary>
        /// Callers return at once. Any exception in the exchange, including Check's, is logged with
        /// the method, cc, endpoint and station, and no event follows.
        /// </summary>
        private void Run(string method, CommandCode cc, string ip, int port, string stationNo, Action exchange)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    exchange();
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteReadmeLog(string.Format("{0}({1}) {2}:{3} 站号{4}: {5}", method, cc, ip, port, stationNo, ex.Message), global::Common.Log.LogType.PLC);
                }
            });
        }

        private void Raise(PLCRespondHandler handler, Dictionary<string, string> pointValue)
        {
            if (handler == null) return;
            try
            {
                // Subscribers run on the worker thread. Their exceptions are logged here as
                // errors, so they never reach Run's catch.
                handler(this, pointValue);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.PLC);
            }
        }

        /// <summary>
        /// 读取的回应错误码不为 0 时不回报
        /// </summary>
        private static string Check(string reply)
        {
            // reply[0] is the PLC's error code; "0" means success.
            if (reply[0] != '0') throw new Exception("PLC 回应错误码 " + reply[0]);
            return reply;
        }

        /// <summary>
        /// 每点回应的字数：位 1，16 位寄存器 4，32 位寄存器（DR、DD…）8
        /// </summary>
        internal static int Width(string address)
        {
            string a = address.Trim().ToUpper();
            // A letter from XYMSTC followed by a digit is a bit: "M12" and "X0001" give 1, "R100"
            // and "D100" give 4, and "DR10" gives 8 because its D is followed by a letter.
            if ("XYMSTC".IndexOf(a[0]) >= 0 && char.IsDigit(a[1])) return 1;
            return a[0] == 'D' && char.IsLetter(a[1]) ? 8 : 4;
        }

        /// <summary>
        /// 起始地址后第 n 点的地址，位数与起始地址相同；32 位寄存器每点占两个字
        /// </summary>
        internal static string Offset(string address, int n)
        {
            int i = address.Length;
            while (i > 0 && char.IsDigit(address[i - 1])) i--;
            string digits = address.Substring(i);
            int step = Width(address) == 8 ? 2 : 1;
            // The digits keep their width, so Offset("R00100", 3) is "R00103". For a 32-bit
            // register the step doubles, so Offset("DR00010", 2) is "DR00014".
            return address.Substring(0, i) + (int.Parse(digits) + n * step).ToString(new string('0', digits.Length));
        }
    }
}
