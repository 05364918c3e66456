/*
 * Stand-in for a Fatek PLC (see FatekPlcServer). Run: mono FatekPlc.exe PORT
 * Console lines: "STATION ADDRESS VALUE" sets a point (e.g. "1 M1507 1", "1 DR00336 853"),
 * "STATION ADDRESS" prints it.
 */
using System;

namespace FatekPlc
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: FatekPlc PORT");
                return 2;
            }
            FatekPlcServer plc = new FatekPlcServer(port);
            plc.Start();
            Console.WriteLine("Fatek PLC stand-in listening on 127.0.0.1:" + plc.Port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (p.Length == 3) plc.Set(int.Parse(p[0]), p[1], p[2]);
                    if (p.Length >= 2) Console.WriteLine(p[1] + " = " + plc.Get(int.Parse(p[0]), p[1]));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            // stdin closed (e.g. started in the background): keep serving
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
