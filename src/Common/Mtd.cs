/*
 * Holds process-wide settings as static properties of Veltevex, read from appSettings when the
 * class is first used. Missing keys fall back to defaults. Common.Mtd and
 * AutoWeighingSystem.Common.Mtd both forward to Veltevex, and the setters in the latter write
 * through to it. The three empty subclasses at the end make the Common types reachable under the
 * second namespace.
 */
using System.Configuration;

namespace Common
{
    /// <summary>
    /// 本机与登录用户的设定，全程序一份（Mtd 与 Veltevex 共用）。初值来自 App.config。
    /// </summary>
    public static class Veltevex
    {
        /// <summary>每台秤一个字符，依次为主秤、副秤、液体秤："P" 粉料，"L" 液体</summary>
        public static string ScaleType { get; set; } = ConfigurationManager.AppSettings["ScaleType"] ?? "PPL";
        /// <summary>
        /// Example: ScaleType "PL" gives master "P" and assistant "L". An empty ScaleType gives "P"
        /// for both.
        /// </summary>
        public static string MasterScaleType { get { return ScaleType.Length > 0 ? ScaleType.Substring(0, 1) : "P"; } }
        public static string AssistantScaleType { get { return ScaleType.Length > 1 ? ScaleType.Substring(1, 1) : "P"; } }
        /// <summary>
        /// A non-numeric MachineType, or a UseAutomaticControl value other than true or false,
        /// makes parsing fail. That failure surfaces as a TypeInitializationException when Veltevex
        /// is first touched.
        /// </summary>
        public static int MachineType { get; set; } = int.Parse(ConfigurationManager.AppSettings["MachineType"] ?? "0");
        public static bool UseAutomaticControl { get; set; } = bool.Parse(ConfigurationManager.AppSettings["UseAutomaticControl"] ?? "false");
        public static string Language { get; set; } = ConfigurationManager.AppSettings["Language"] ?? "zh-CN";
        /// <summary>
        /// UserLevel starts at 0 and UserName starts empty until the login code sets them.
        /// </summary>
        public static int UserLevel { get; set; }
        public static string UserName { get; set; } = string.Empty;
    }

    public static class Mtd
    {
        public static string MasterScaleType { get { return Veltevex.MasterScaleType; } }
    }
}

namespace AutoWeighingSystem.Common
{
    using Store = global::Common.Veltevex;

    public static class Mtd
    {
        public static string MasterScaleType { get { return Store.MasterScaleType; } }
        public static string AssistantScaleType { get { return Store.AssistantScaleType; } }
        public static string ScaleType { get { return Store.ScaleType; } }
        public static int MachineType { get { return Store.MachineType; } }
        public static bool UseAutomaticControl { get { return Store.UseAutomaticControl; } }
        public static int UserLevel { get { return Store.UserLevel; } set { Store.UserLevel = value; } }
        public static string UserName { get { return Store.UserName; } set { Store.UserName = value; } }
        public static string Language { get { return Store.Language; } set { Store.Language = value; } }
    }

    /// <summary>
    /// These subclasses add nothing. GetIns on them still returns the base instance, because the
    /// static method and field belong to the base class.
    /// </summary>
    public class Log : global::Common.Log { }

    public class Function : global::Common.Function { }

    public class CSVFileHelper : global::Common.CSVFileHelper { }
}
