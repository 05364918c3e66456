using System.Collections.Generic;

namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 段配方情况
    /// </summary>
    public class SectionFormulaModel
    {
        /// <summary>
        ///  工单号
        /// </summary>
        private string _workOrderNo;
        /// <summary>
        /// 配方号
        /// </summary>
        private string _formulaNo;
        /// <summary>
        /// 当前配方段当前批次号
        /// </summary>
        private int _currentBatch;
        /// <summary>
        /// 段次
        /// </summary>
        private int _section;
        /// <summary>
        /// 现在处于第几次投入放料；投入一次放料口就加1,
        /// </summary> 
        private int _dischargeIndex;
        /// <summary>
        /// 称量状态进程
        /// </summary>
        private MeteringStateEnum _meteringState;
        /// <summary>
        /// 时间
        /// </summary>
        private int _interval;
        /// <summary>
        /// 全部配料仓-单段配方
        /// </summary>
        public List<FormulaDetailModel> listFormulaDetails = new List<FormulaDetailModel>();

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get => _workOrderNo; set => _workOrderNo = value; }
        /// <summary>
        /// 配方号
        /// </summary>
        public string FormulaNo { get => _formulaNo; set => _formulaNo = value; }
        /// <summary>
        /// 当前段当前批次
        /// </summary>
        public int CurrentBatch { get => _currentBatch; set => _currentBatch = value; }
        /// <summary>
        /// 段次
        /// </summary>
        public int Section { get => _section; set => _section = value; }
        /// <summary>
        /// 现在处于第几次投入放料；投入一次放料口就加1,
        /// </summary>
        public int DischargeIndex { get => _dischargeIndex; set => _dischargeIndex = value; }
        /// <summary>
        /// 称量状态进程
        /// </summary>
        public MeteringStateEnum meteringState { get => _meteringState; set => _meteringState = value; }
        /// <summary>
        /// 时间
        /// </summary>
        public int Interval { get => _interval; set => _interval = value; }
    }
}
