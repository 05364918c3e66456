/*
 * Fatek PLC client that keeps one endpoint and station, so reads can be called with addresses
 * alone; each short form forwards to the base class's explicit-endpoint method, and the results
 * arrive through the base class's events.
 */
namespace DeviceService
{
    /// <summary>
    /// Fatek PLC 通讯。以端点构造时，可用只带地址的简式读取。
    /// </summary>
    public class FatekProtocol : FatekProtocolYH
    {
        public FatekProtocol()
        {
        }

        public FatekProtocol(string ip, int port, string stationNo)
        {
            this.ip = ip;
            this.port = port;
            this.stationNo = stationNo;
        }

        /// <summary>
        /// 读取以逗号分隔的点位
        /// </summary>
        public void ReadMixedData(string addresses)
        {
            // The list is split but not trimmed, so " R1" is sent as "R1" but keeps its space in
            // the result key.
            ReadMixedData(ip, port, stationNo, CommandCode.Read, addresses.Split(','));
        }

        public void ReadSeriesData(string startAddress, int count)
        {
            ReadSeriesData(ip, port, stationNo, CommandCode.RR, startAddress, count);
        }
    }
}
