/*
 * Reads every point of a list of blocks in one mixed read and writes the results back into the
 * blocks. GetMoreDeviceValue expands each block into its point addresses, removes duplicates and
 * starts the read. The completion handler, wired in the constructor, converts the values, fills
 * each block's Value and AddressValue, sets the completion flags and raises DeviceActionComplete.
 * Dispose only clears those flags, so the same instance and blocks can be read again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::DeviceService;

namespace AutoWeighingSystem.Business.Common.GroupDevice
{
    /// <summary>
    /// 区块读取：GetMoreDeviceValue 以混合读取一次读取所有区块的各点，寄存器值转为十进制文本，
    /// 填入各区块后设定完成标记并引发 DeviceActionComplete。Dispose 清除完成标记，物件可再用。
    /// </summary>
    public class MoreDeviceRead
    {
        public delegate void DeviceActionEventArgs(List<MoreDeviceValue> moreDeviceValue);
        public event DeviceActionEventArgs DeviceActionComplete;

        /// <summary>
        /// Public and shared with the caller; the handler overwrites each block's Value and
        /// AddressValue in place.
        /// </summary>
        public List<MoreDeviceValue> moreDeviceValue;
        public bool isComplete { get; set; }

        private readonly string ip;
        private readonly int port;
        private readonly string stationNo;
        private readonly FatekProtocol fp = new FatekProtocol();

        public MoreDeviceRead(List<MoreDeviceValue> moreDeviceValue, string ip, int port, string stationNo)
        {
            this.moreDeviceValue = moreDeviceValue;
            this.ip = ip;
            this.port = port;
            this.stationNo = stationNo;
            fp.ReadMixedDataComplete += fp_ReadMixedDataComplete;
        }

        public void GetMoreDeviceValue()
        {
            List<string> addresses = new List<string>();
            foreach (MoreDeviceValue block in moreDeviceValue)
                for (int i = 0; i < block.Length; i++) addresses.Add(block.PointAddress(i));
            // Distinct lets overlapping blocks share a point without reading it twice; the handler
            // still looks up each address once per block.
            fp.ReadMixedData(ip, port, stationNo, CommandCode.Read, addresses.Distinct().ToArray());
        }

        private void fp_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            foreach (MoreDeviceValue block in moreDeviceValue)
            {
                string[] value = new string[block.Length];
                Dictionary<string, string> addressValue = new Dictionary<string, string>();
                for (int i = 0; i < block.Length; i++)
                {
                    string address = block.PointAddress(i);
                    // Every requested address is expected in the reply; a missing one throws
                    // KeyNotFoundException and leaves later blocks unfilled.
                    string v = pointValue[address];
                    // Points of width 1 keep their raw text; any other width goes through
                    // Convert16To10 into decimal text.
                    value[i] = FatekProtocolYH.Width(address) == 1 ? v : global::Common.Function.GetIns().Convert16To10(v).ToString();
                    addressValue[address] = value[i];
                }
                block.Value = value;
                block.AddressValue = addressValue;
                block.IsComplete = true;
            }
            isComplete = true;
            DeviceActionComplete?.Invoke(moreDeviceValue);
        }

        public void Dispose()
        {
            isComplete = false;
            moreDeviceValue.ForEach(b => b.IsComplete = false);
        }
    }
}
