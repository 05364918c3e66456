/*
 * Writes the Value arrays of a list of blocks to the PLC in one mixed write and marks the blocks
 * done when the PLC accepts it. WriteMixedValue pairs each point address with its value,
 * converting non-bit values with Convert10To16 at the point's width, and sends the pairs as a
 * two-column array. The handler, wired in the constructor, logs and stops on any non-zero reply
 * code; otherwise it sets every block's IsComplete and raises DeviceActionComplete. Dispose clears
 * the flags for reuse.
 */
using System.Collections.Generic;
using System.Linq;
using global::DeviceService;

namespace AutoWeighingSystem.Business.Common.GroupDevice
{
    /// <summary>
    /// 区块写入：WriteMixedValue 以混合写入把各区块的 Value（位 "0"/"1"，寄存器为十进制文本）
    /// 写到各点，PLC 全部回应正常时设定各区块的完成标记并引发 DeviceActionComplete。Dispose 清除完成标记。
    /// </summary>
    public class MoreDeviceWrite
    {
        public delegate void DeviceActionEventArgs(List<MoreDeviceValue> moreDeviceValue);
        public event DeviceActionEventArgs DeviceActionComplete;

        private readonly List<MoreDeviceValue> moreDeviceValue;
        private readonly string ip;
        private readonly int port;
        private readonly string stationNo;
        private readonly FatekProtocol fp = new FatekProtocol();

        public MoreDeviceWrite(List<MoreDeviceValue> moreDeviceValue, string ip, int port, string stationNo)
        {
            this.moreDeviceValue = moreDeviceValue;
            this.ip = ip;
            this.port = port;
            this.stationNo = stationNo;
            fp.WriteMixedDataComplete += fp_WriteMixedDataComplete;
        }

        public void WriteMixedValue()
        {
            List<string[]> pairs = new List<string[]>();
            foreach (MoreDeviceValue block in moreDeviceValue)
                for (int i = 0; i < block.Value.Length; i++)
                {
                    // The loop runs to Value.Length rather than Length, so the values supplied
                    // decide how many points are written; Value must be set before the call.
                    string address = block.PointAddress(i);
                    int width = FatekProtocolYH.Width(address);
                    // int.Parse needs whole-number text for register values; "1.5" throws while
                    // the pairs are built, before anything is sent.
                    pairs.Add(new[] { address, width == 1 ? block.Value[i] : global::Common.Function.GetIns().Convert10To16(int.Parse(block.Value[i]), width) });
                }
            string[,] addressValue = new string[pairs.Count, 2];
            for (int i = 0; i < pairs.Count; i++)
            {
                addressValue[i, 0] = pairs[i][0];
                addressValue[i, 1] = pairs[i][1];
            }
            fp.WriteMixedData(ip, port, stationNo, CommandCode.MixedWrite, addressValue);
        }

        private void fp_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // One non-zero reply code fails the whole write, so no flag is set and no event is
            // raised.
            if (pointValue.Values.Any(e => e != "0"))
            {
                global::Common.Log.GetIns().WriteReadmeLog("区块写入 PLC 回应错误 " + string.Join(",", pointValue.Values), global::Common.Log.LogType.PLC);
                return;
            }
            moreDeviceValue.ForEach(b => b.IsComplete = true);
            DeviceActionComplete?.Invoke(moreDeviceValue);
        }

        public void Dispose()
        {
            moreDeviceValue.ForEach(b => b.IsComplete = false);
        }
    }
}
