/*
 * Sends Fatek FACON ASCII commands over TCP and returns the checked reply body. Links are cached
 * per endpoint, and each link allows one exchange at a time. A link connects lazily on first use
 * and after any failure. Frames are built with an LRC checksum, and replies are read from STX to
 * ETX and verified against the station, command and checksum before returning.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceService
{
    /// <summary>
    /// 一个 PLC 端点（IP:Port）的 TCP 连线，所有实例共用，一问一答串行进行。
    /// Fatek FACON 报文：STX 站号(2) 命令(2) 内容 LRC(2) ETX；回应在命令后多一位错误码。
    /// 逾时或连线错误时关闭连线并抛出异常，下次请求重新连线。
    /// </summary>
    internal class FatekLink
    {
        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private const int Timeout = 2000;

        /// <summary>
        /// Links are keyed by "ip:port" and are never removed. The dictionary itself is the lock
        /// for lookups.
        /// </summary>
        private static readonly Dictionary<string, FatekLink> links = new Dictionary<string, FatekLink>();

        private readonly string ip;
        private readonly int port;
        private readonly object locker = new object();
        private TcpClient client;
        private NetworkStream stream;

        private FatekLink(string ip, int port)
        {
            this.ip = ip;
            this.port = port;
        }

        public static FatekLink Get(string ip, int port)
        {
            lock (links)
            {
                string key = ip + ":" + port;
                FatekLink link;
                if (!links.TryGetValue(key, out link))
                {
                    link = new FatekLink(ip, port);
                    links.Add(key, link);
                }
                return link;
            }
        }

        /// <summary>
        /// 送出一个命令并等回应。返回 错误码 + 回应内容（不含站号、命令、LRC）。
        /// </summary>
        public string Exchange(string stationNo, string command, string text)
        {
            // A caller waits up to 4000 ms for an exchange already running on the same link. After
            // that it gets a TimeoutException, and nothing is sent.
            if (!Monitor.TryEnter(locker, Timeout * 2))
                throw new TimeoutException("PLC " + ip + ":" + port + " 忙碌");
            try
            {
                try
                {
                    Connect();
                    // The station number is decimal text sent as two hex digits, so "1" becomes 01
                    // and "17" becomes 11. Non-numeric text throws, which also closes the
                    // connection.
                    string station = int.Parse(stationNo).ToString("X2");
                    byte[] frame = Frame(station + command + text);
                    stream.Write(frame, 0, frame.Length);
                    string reply = Receive();
                    // 回应：站号(2) 命令(2) 错误码(1) 内容 LRC(2)
                    if (reply.Length < 7 || reply.Substring(0, 2) != station || reply.Substring(2, 2) != command)
                        throw new Exception("PLC 回应格式错误: " + reply);
                    // The checksum is recomputed over STX and everything before the last two
                    // characters, the same way Frame computes it.
                    string body = reply.Substring(0, reply.Length - 2);
                    if (Lrc(Encoding.ASCII.GetBytes((char)STX + body)) != reply.Substring(reply.Length - 2))
                        throw new Exception("PLC 回应校验错误: " + reply);
                    // Example: the reply 0146 0ABCD plus its LRC returns "0ABCD", which is the
                    // error code followed by the data.
                    return body.Substring(4);
                }
                catch (Exception)
                {
                    // Any failure drops the connection, including a protocol error on a healthy
                    // socket, so the next call starts with a new connection. The lock is still
                    // released in finally.
                    Close();
                    throw;
                }
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        private void Connect()
        {
            // Connected reflects the state as of the last I/O, so a peer that has gone quiet is
            // only noticed when a read or write fails.
            if (client != null && client.Connected) return;
            Close();
            client = new TcpClient();
            IAsyncResult ar = client.BeginConnect(ip, port, null, null);
            // The connect wait and the read and write timeouts are each 2000 ms. A timed-out
            // socket is closed by the catch in Exchange.
            if (!ar.AsyncWaitHandle.WaitOne(Timeout))
                throw new TimeoutException("PLC " + ip + ":" + port + " 连线逾时");
            client.EndConnect(ar);
            client.ReceiveTimeout = Timeout;
            client.SendTimeout = Timeout;
            stream = client.GetStream();
        }

        private string Receive()
        {
            StringBuilder sb = new StringBuilder();
            bool started = false;
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0) throw new Exception("PLC 连线已关闭");
                // Bytes before STX are skipped. A second STX restarts the buffer, so only the last
                // frame before ETX is returned.
                if (b == STX) { started = true; sb.Length = 0; continue; }
                if (!started) continue;
                if (b == ETX) return sb.ToString();
                sb.Append((char)b);
            }
        }

        private void Close()
        {
            try { if (client != null) client.Close(); } catch (Exception) { }
            client = null;
            stream = null;
        }

        private static byte[] Frame(string body)
        {
            byte[] head = Encoding.ASCII.GetBytes((char)STX + body);
            // The frame is STX plus the body, then two LRC characters, then ETX, which adds three
            // bytes after the head.
            byte[] frame = new byte[head.Length + 3];
            head.CopyTo(frame, 0);
            Encoding.ASCII.GetBytes(Lrc(head)).CopyTo(frame, head.Length);
            frame[frame.Length - 1] = ETX;
            return frame;
        }

        /// <summary>
        /// LRC：STX 起至内容末的字节和，取低字节，两位大写十六进制
        /// </summary>
        private static string Lrc(byte[] bytes)
        {
            // Example: a byte sum of 0x1A3 keeps the low byte A3.
            int sum = 0;
            foreach (byte b in bytes) sum += b;
            return (sum & 0xFF).ToString("X2");
        }
    }
}
