namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 工作站运行状态
    /// </summary>
    public enum RunningState
    {
        /// <summary>闲置</summary>
        IDLE,
        /// <summary>就绪</summary>
        Ready,
        /// <summary>运行中</summary>
        RUNNING,
        /// <summary>暂停</summary>
        Pause,
        /// <summary>手动</summary>
        MANUAL,
        /// <summary>异常</summary>
        Error
    }

    /// <summary>
    /// 工艺步骤的执行方式：继续执行、跳过、取消
    /// </summary>
    public enum ProcessExecute
    {
        ProcessNone,
        ProcessContinue,
        ProcessSkip,
        ProcessCancel
    }

    /// <summary>
    /// 物料状态（排料测试参数）
    /// </summary>
    public enum MateriaeState
    {
        /// <summary>正常</summary>
        Normal,
        /// <summary>缺料</summary>
        Lack
    }

    /// <summary>
    /// 物料计量状态
    /// </summary>
    public enum MaterialMeteringState
    {
        /// <summary>等待计量</summary>
        WaitMetering
    }

    /// <summary>
    /// 密炼机状态
    /// </summary>
    public enum MacStatus
    {
        /// <summary>停止</summary>
        Stop,
        /// <summary>炼胶中</summary>
        InRoll
    }

    /// <summary>
    /// 密炼工艺类型（工艺步骤的 Type 值）
    /// </summary>
    public enum ProcessType
    {
        /// <summary>胶料投入</summary>
        RUBBER = 1,
        /// <summary>主磅计量（净重）</summary>
        NET_WEIGHT = 2,
        /// <summary>主磅计量（毛重）</summary>
        GROSS_WEIGHT = 3,
        /// <summary>开密炼机</summary>
        BANBURY_OPEN = 4,
        /// <summary>关密炼机</summary>
        BANBURY_CLOSE = 5,
        /// <summary>天车工艺</summary>
        MIDDLE = 6,
        /// <summary>延伸工艺</summary>
        EXTENDED = 7,
        /// <summary>冷却送出</summary>
        FALServeO = 8,
        /// <summary>炼胶工艺</summary>
        REFINE = 9,
        /// <summary>复捏工艺</summary>
        BATCHING_CURD = 10
    }

    /// <summary>
    /// 工单状态（WorkOrders.OrderState）：1 已下达，2 进行中，3 完成
    /// </summary>
    public static class OrderState
    {
        public const int FORBIDUP = 1;
        public const int Waitting = 1;
        public const int PRODUCTION = 1;
        public const int WORKING = 2;
        public const int OPERATIONAL = 2;
        public const int Run = 2;
        public const int HAVECOMPLETED = 3;
        public const int COMPLETED = 3;
        public const int Complete = 3;
    }

    /// <summary>
    /// 工单状态（WorkOrders.OrderState 的中文名）
    /// </summary>
    public enum WorkOrderStates
    {
        已下达 = 1,
        实绩录入 = 2,
        完成 = 3
    }

    /// <summary>
    /// 配方秤别（FormulaType）
    /// </summary>
    public static class ScaleFormulaTypeConsts
    {
        /// <summary>主秤</summary>
        public const string MAINSCALE = "1";
        /// <summary>副秤</summary>
        public const string SECONDARYSCALE = "2";
        /// <summary>液体秤</summary>
        public const string LIQUIDSCALE = "3";
    }

    /// <summary>
    /// 配方秤别（FormulaType）
    /// </summary>
    public static class FormulaTypeData
    {
        public const string HostScale = "1";
        public const string DeputyScale = "2";
        public const string LiquidScale = "3";
    }

    /// <summary>
    /// 工艺配置代码（WorkOrderProcessNotify.ConfigCode）
    /// </summary>
    public static class ConfigCode
    {
        /// <summary>温度/时间控制段</summary>
        public const string TEM = "TEM";
    }
}
