/*
 * Loads every station setting once, in the static constructor, from appSettings, using a default
 * for each missing key. Each value is parsed right there, so a single unparsable value throws out
 * of the constructor and the class fails with TypeInitializationException on this and every later
 * use. ScaleEachWeight splits on commas and then colons: "1:25,2:10.5" gives keys "1" and "2" with
 * 25 and 10.5, while an entry without a colon or a repeated key throws. ThisMixingUnit turns "1,2"
 * into two units. ScaleType, Language and MachineType are not loaded here but pass through to
 * Veltevex.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;

namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 本机的系统设定，启动时自 App.config（appSettings）读取；键名与属性名相同。
    /// ScaleType、MachineType、Language 与 Mtd 共用同一设定。
    /// </summary>
    public static class SystemSetting
    {
        /// <summary>机台号（数据采集的 LineID）</summary>
        public static int MachineID { get; set; }
        /// <summary>本机产线号，多条以逗号分隔</summary>
        public static string LineNo { get; set; }
        /// <summary>机型：0 单线单段，1 单线多段，2 多线多段</summary>
        public static string MachineType { get { return global::Common.Veltevex.MachineType.ToString(); } }
        /// <summary>秤型：每台秤一个字符（主、副、液体秤），P 粉料、L 液体</summary>
        public static string ScaleType
        {
            // No ScaleType key is read by this class; get and set go straight to Veltevex.
            get { return global::Common.Veltevex.ScaleType; }
            set { global::Common.Veltevex.ScaleType = value; }
        }
        /// <summary>语言（工艺说明的语言，与界面语言相同）</summary>
        public static string Language
        {
            get { return global::Common.Veltevex.Language; }
            set { global::Common.Veltevex.Language = value; }
        }
        /// <summary>密炼机编号</summary>
        public static string MixNO { get; set; }
        /// <summary>操作员编号</summary>
        public static string UserNO { get; set; }
        /// <summary>有胶料秤</summary>
        public static bool RubberScaleExist { get; set; }
        /// <summary>胶料中间桶段数上限</summary>
        public static int RubberSNum { get; set; }
        /// <summary>各秤（FormulaType）每批的总重，均分给各段</summary>
        public static Dictionary<string, decimal> ScaleEachWeight { get; set; }
        /// <summary>本机的混炼单元</summary>
        public static List<MixingUnit> ThisMixingUnit { get; set; }
        /// <summary>称量模式（EnumWeightModel 的值，可多个）</summary>
        public static string WeighingMode { get; set; }
        /// <summary>扣料模式</summary>
        public static string DebitMode { get; set; }
        /// <summary>老化时间模式</summary>
        public static string AgingTime { get; set; }
        public static string SS { get; set; }
        /// <summary>设备回应的 Key 与 TagID</summary>
        public static string Key { get; set; }
        public static string TagID { get; set; }
        /// <summary>启用数据采集</summary>
        public static bool DataCollection { get; set; }
        /// <summary>数据采集写入 MySQL</summary>
        public static bool DataCollectionUseMysql { get; set; }
        /// <summary>数据采集间隔（×100 毫秒）</summary>
        public static int DataCollectionIntervalTime { get; set; }
        /// <summary>混炼采集时间（秒）</summary>
        public static int MixingCollectionTime { get; set; }
        /// <summary>混炼切片时间</summary>
        public static int MixingSliceTime { get; set; }
        /// <summary>冷却采集时间（秒）</summary>
        public static int ColdCollectionTime { get; set; }
        /// <summary>温度采集时间（秒）</summary>
        public static int TemperatureTime { get; set; }
        /// <summary>温度采集间隔（×100 毫秒）</summary>
        public static int TemperatureIntervalTime { get; set; }
        /// <summary>料量修正</summary>
        public static bool MaterialCorrection { get; set; }
        /// <summary>等待投料</summary>
        public static bool WaitFeeding { get; set; }
        /// <summary>显示称量（标配 B/D）</summary>
        public static bool IsDisplayWeigh { get; set; }
        /// <summary>工序结束自动清料值</summary>
        public static bool isEndProcessClearValue { get; set; }
        /// <summary>工作站画面大小</summary>
        public static double StationWidth { get; set; }
        public static double StationHeight { get; set; }

        /// <summary>
        /// 自 App.config 读取全部设定
        /// </summary>
        static SystemSetting()
        {
            // The default applies only when the key is absent; an empty value is returned as ""
            // and int.Parse throws on it, as it does on "1.0".
            MachineID = int.Parse(Text("MachineID", "1"));
            // LineNo stays text, so a list such as "1,2" is kept whole for callers to split.
            LineNo = Text("LineNo", "1");
            // An absent key gives an empty string here, not null.
            MixNO = Text("MixNO", "");
            UserNO = Text("UserNO", "");
            // bool.Parse accepts "true" or "false" in any case with surrounding spaces, but not
            // "1" or "0".
            RubberScaleExist = bool.Parse(Text("RubberScaleExist", "false"));
            RubberSNum = int.Parse(Text("RubberSNum", "1"));
            // 格式：秤别:重量,秤别:重量，例如 1:25,2:10.5
            ScaleEachWeight = Text("ScaleEachWeight", "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Split(':'))
                .ToDictionary(kv => kv[0].Trim(), kv => decimal.Parse(kv[1], CultureInfo.InvariantCulture));
            // 格式：单元号,单元号，例如 1,2
            ThisMixingUnit = Text("ThisMixingUnit", "1").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => new MixingUnit { UnitNumber = int.Parse(s) })
                .ToList();
            WeighingMode = Text("WeighingMode", "");
            // DebitMode, AgingTime and SS keep their raw text with no check, so any value loads
            // without error.
            DebitMode = Text("DebitMode", "0");
            AgingTime = Text("AgingTime", "1");
            SS = Text("SS", "1");
            Key = Text("Key", "");
            TagID = Text("TagID", "");
            DataCollection = bool.Parse(Text("DataCollection", "false"));
            // Unlike the other flags this defaults to true, as does isEndProcessClearValue.
            DataCollectionUseMysql = bool.Parse(Text("DataCollectionUseMysql", "true"));
            // At 100 ms per unit, the default 10 means one second.
            DataCollectionIntervalTime = int.Parse(Text("DataCollectionIntervalTime", "10"));
            // In seconds, the default 300 is five minutes, the same as ColdCollectionTime and
            // TemperatureTime.
            MixingCollectionTime = int.Parse(Text("MixingCollectionTime", "300"));
            MixingSliceTime = int.Parse(Text("MixingSliceTime", "10"));
            ColdCollectionTime = int.Parse(Text("ColdCollectionTime", "300"));
            TemperatureTime = int.Parse(Text("TemperatureTime", "300"));
            // The default 10 is again one second at 100 ms per unit.
            TemperatureIntervalTime = int.Parse(Text("TemperatureIntervalTime", "10"));
            MaterialCorrection = bool.Parse(Text("MaterialCorrection", "false"));
            WaitFeeding = bool.Parse(Text("WaitFeeding", "false"));
            IsDisplayWeigh = bool.Parse(Text("IsDisplayWeigh", "false"));
            isEndProcessClearValue = bool.Parse(Text("isEndProcessClearValue", "true"));
            // Invariant culture fixes the decimal point as '.', so "1280.5" reads the same on any
            // machine locale.
            StationWidth = double.Parse(Text("StationWidth", "1280"), CultureInfo.InvariantCulture);
            StationHeight = double.Parse(Text("StationHeight", "800"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The indexer returns null for a missing key, which is the only case that triggers the
        /// default.
        /// </summary>
        private static string Text(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }
    }

    /// <summary>
    /// 混炼单元
    /// </summary>
    public class MixingUnit
    {
        /// <summary>
        /// Each unit is parsed from one comma-separated entry; int.Parse allows surrounding spaces,
        /// so "1, 2" also gives units 1 and 2.
        /// </summary>
        public int UnitNumber { get; set; }
    }
}
