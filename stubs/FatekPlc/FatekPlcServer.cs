/*
 * Stand-in for a Fatek FBs PLC with an Ethernet module (not a Fatek product): answers the FACON
 * ASCII frames over TCP from an in-memory table of relays (X/Y/M/S/T/C) and 16-bit registers
 * (R/D/F, WM/WX/WY/WS, RT/RC), one table per station number. A 32-bit register DRn/DDn is the
 * word n (low) and n+1 (high). Commands: 44/45 read/write discretes, 46/47 read/write
 * registers, 48/49 mixed read/write, 4E loop-back. A test (or the console) sets points as the
 * PLC's own logic would.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FatekPlc
{
    public class FatekPlcServer : IDisposable
    {
        private const char STX = (char)0x02;
        private const char ETX = (char)0x03;

        private readonly TcpListener listener;
        private readonly Dictionary<string, bool> bits = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> words = new Dictionary<string, int>();

        /// <summary>port 0: a free port, see Port</summary>
        public FatekPlcServer(int port)
        {
            // It binds to the loopback address only, so unlike a PLC's Ethernet module it can be
            // reached only from the same machine.
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>Number of frames answered so far</summary>
        public int Requests { get; private set; }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        /// <summary>Sets a relay ("1"/"0") or a register (decimal value) of a station.</summary>
        public void Set(int station, string address, string value)
        {
            lock (bits)
            {
                if (IsBit(address)) bits[Key(station, address, 0)] = value == "1";
                else Write(station, address, (Is32(address) ? (long)int.Parse(value) & 0xFFFFFFFF : int.Parse(value) & 0xFFFF).ToString(Is32(address) ? "X8" : "X4"));
            }
        }

        /// <summary>A relay as "0"/"1", a register as its decimal value.</summary>
        public string Get(int station, string address)
        {
            lock (bits)
            {
                string v = Read(station, address);
                return IsBit(address) ? v : Convert.ToInt32(v, 16).ToString();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // listener stopped
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StringBuilder frame = null;
                    int b;
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        if (b == STX) frame = new StringBuilder();
                        else if (b == ETX && frame != null)
                        {
                            byte[] reply = Encoding.ASCII.GetBytes(Answer(frame.ToString()));
                            stream.Write(reply, 0, reply.Length);
                            frame = null;
                        }
                        else if (frame != null) frame.Append((char)b);
                    }
                }
                catch (Exception)
                {
                    // client gone
                }
            }
        }

        /// <summary>body: station(2) command(2) text LRC(2)</summary>
        private string Answer(string body)
        {
            string station = body.Length >= 4 ? body.Substring(0, 2) : "00";
            string command = body.Length >= 4 ? body.Substring(2, 2) : "00";
            string error = "0", data = "";
            if (body.Length < 6 || Lrc(STX + body.Substring(0, body.Length - 2)) != body.Substring(body.Length - 2))
                error = "5";
            else
            {
                try
                {
                    lock (bits)
                    {
                        data = Execute(Convert.ToInt32(station, 16), command, body.Substring(4, body.Length - 6));
                    }
                }
                catch (Exception)
                {
                    error = "4";
                    data = "";
                }
            }
            Requests++;
            string head = STX + station + command + error + data;
            return head + Lrc(head) + ETX;
        }

        private string Execute(int st, string command, string text)
        {
            StringBuilder data = new StringBuilder();
            int n, pos;
            string start;
            switch (command)
            {
                case "4E":
                    return text;
                case "44":
                case "46":
                    n = Convert.ToInt32(text.Substring(0, 2), 16);
                    start = text.Substring(2);
                    if ((command == "44") != IsBit(start)) throw new FormatException(start);
                    for (int i = 0; i < n; i++) data.Append(Read(st, Offset(start, i)));
                    return data.ToString();
                case "45":
                case "47":
                    n = Convert.ToInt32(text.Substring(0, 2), 16);
                    pos = 2;
                    start = Address(text, ref pos);
                    if ((command == "45") != IsBit(start)) throw new FormatException(start);
                    for (int i = 0; i < n; i++)
                    {
                        int w = Width(start);
                        Write(st, Offset(start, i), text.Substring(pos, w));
                        pos += w;
                    }
                    return "";
                case "48":
                    n = Convert.ToInt32(text.Substring(0, 2), 16);
                    pos = 2;
                    for (int i = 0; i < n; i++) data.Append(Read(st, Address(text, ref pos)));
                    return data.ToString();
                case "49":
                    n = Convert.ToInt32(text.Substring(0, 2), 16);
                    pos = 2;
                    for (int i = 0; i < n; i++)
                    {
                        string a = Address(text, ref pos);
                        Write(st, a, text.Substring(pos, Width(a)));
                        pos += Width(a);
                    }
                    return "";
                default:
                    // Other FACON commands, such as the PLC status and run/stop control commands,
                    // are not carried out here; they come back with error code 4.
                    throw new NotSupportedException(command);
            }
        }

        private string Read(int st, string address)
        {
            if (IsBit(address))
            {
                bool v;
                bits.TryGetValue(Key(st, address, 0), out v);
                return v ? "1" : "0";
            }
            int low, high;
            words.TryGetValue(Key(st, address, 0), out low);
            if (!Is32(address)) return low.ToString("X4");
            words.TryGetValue(Key(st, address, 1), out high);
            return high.ToString("X4") + low.ToString("X4");
        }

        private void Write(int st, string address, string value)
        {
            if (IsBit(address))
            {
                if (value != "0" && value != "1") throw new FormatException(value);
                bits[Key(st, address, 0)] = value == "1";
                return;
            }
            if (value.Length != Width(address)) throw new FormatException(value);
            long v = Convert.ToInt64(value, 16);
            words[Key(st, address, 0)] = (int)(v & 0xFFFF);
            if (Is32(address)) words[Key(st, address, 1)] = (int)((v >> 16) & 0xFFFF);
        }

        /// <summary>Reads one address (type letters then its digits) from a frame.</summary>
        private static string Address(string text, ref int pos)
        {
            int i = pos;
            while (char.IsLetter(text[i])) i++;
            string type = text.Substring(pos, i - pos);
            int digits = type == "R" || type == "D" || type == "DR" || type == "DD" ? 5 : 4;
            string a = text.Substring(pos, i - pos + digits);
            pos = i + digits;
            return a;
        }

        /// <summary>Table key: station, 16-bit type (32-bit DR/DD on R/D), word number (+1 for the high word)</summary>
        private static string Key(int st, string address, int high)
        {
            address = address.ToUpper();
            int i = 0;
            while (char.IsLetter(address[i])) i++;
            string type = Is32(address) ? address.Substring(1, i - 1) : address.Substring(0, i);
            return st + ":" + type + (int.Parse(address.Substring(i)) + high);
        }

        private static bool IsBit(string a)
        {
            return "XYMSTC".IndexOf(char.ToUpper(a[0])) >= 0 && char.IsDigit(a[1]);
        }

        private static bool Is32(string a)
        {
            return char.ToUpper(a[0]) == 'D' && char.IsLetter(a[1]);
        }

        private static int Width(string a)
        {
            return IsBit(a) ? 1 : Is32(a) ? 8 : 4;
        }

        private static string Offset(string address, int n)
        {
            int i = address.Length;
            while (i > 0 && char.IsDigit(address[i - 1])) i--;
            string digits = address.Substring(i);
            return address.Substring(0, i) + (int.Parse(digits) + n * (Is32(address) ? 2 : 1)).ToString(new string('0', digits.Length));
        }

        private static string Lrc(string s)
        {
            int sum = 0;
            foreach (char c in s) sum += c;
            return (sum & 0xFF).ToString("X2");
        }
    }
}
