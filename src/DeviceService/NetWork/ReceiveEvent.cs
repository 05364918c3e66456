using System.Collections.Generic;

namespace DeviceService.NetWork.ReceiveEvent
{
    /// <summary>
    /// PLC 回应：读取时为 地址→值（位 "0"/"1"，寄存器为十六进制文本 4 或 8 位），
    /// 写入时为 地址→错误码（"0" 正常），LoopBack 为 文本→回送文本。
    /// </summary>
    public delegate void PLCRespondHandler(object sender, Dictionary<string, string> pointValue);
}
