using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// 十进制与 Fatek 协议 ASCII 十六进制寄存器文本之间的转换
    /// </summary>
    public class Function
    {
        private static readonly Function ins = new Function();

        public static Function GetIns()
        {
            return ins;
        }

        /// <summary>
        /// "0B0E" 得 2830；8 位的值按 32 位补码读取
        /// </summary>
        public int Convert16To10(string hex)
        {
            return unchecked((int)uint.Parse(hex.Trim(), NumberStyles.HexNumber));
        }

        /// <summary>
        /// 大写十六进制，左补零到 width 位（16 位寄存器 4 位，32 位 8 位）
        /// </summary>
        public string Convert10To16(int value, int width)
        {
            string hex = value.ToString("X" + width);
            return hex.Length > width ? hex.Substring(hex.Length - width) : hex;
        }
    }
}
