using System;
using System.Collections.Generic;

namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// Dispose only resets values; the object holds no other resource and stays usable afterwards,
    /// so it can be refilled for the next work order. Setters enforce no order between StartBatch,
    /// CurrentBatch, FinishBatch and Batch, and accept any int, including negatives.
    /// </summary>
    public class WorkOrderModel : IDisposable
    {
        /// <summary>
        /// 工段号
        /// </summary>
        private string bU_Code;
        /// <summary>
        /// 线体号
        /// </summary>
        private string lineNo;
        /// <summary>
        /// 工单号
        /// </summary>
        private string workOrderNo;
        /// <summary>
        /// 执行配方号，待称量
        /// </summary>
        private string formulaNo;
        /// <summary>
        /// 批次，总称量的批次数
        /// </summary>
        private int batch;
        /// <summary>
        /// 当前称量批次
        /// </summary>
        private int currentBatch;
        /// <summary>
        /// 当前子料批次
        /// </summary>
        private int currentRubberBatch;
        /// <summary>
        /// 当前终炼批次
        /// </summary>
        private int currentProcessBatch;
        /// <summary>
        /// 起始称量批数
        /// </summary>
        private int startBatch;
        /// <summary>
        /// 称量结束批次
        /// </summary>
        private int finishBatch;
        /// <summary>
        /// 此工单是否称量完成
        /// </summary>
        private bool isCompleted;

        /// <summary>
        /// 工段号
        /// </summary>
        public string BU_Code { get => bU_Code; set => bU_Code = value; }
        /// <summary>
        /// 线体号
        /// </summary>
        public string LineNo { get => lineNo; set => lineNo = value; }
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get => workOrderNo; set => workOrderNo = value; }
        /// <summary>
        /// 执行配方号，待称量
        /// </summary>
        public string FormulaNo { get => formulaNo; set => formulaNo = value; }
        /// <summary>
        /// 批次，总称量的批次数
        /// </summary>
        public int Batch { get => batch; set => batch = value; }
        /// <summary>
        /// 当前称量批次
        /// </summary>
        public int CurrentBatch { get => currentBatch; set => currentBatch = value; }
        /// <summary>
        /// 当前子料批次
        /// </summary>
        public int CurrentRubberBatch { get => currentRubberBatch; set => currentRubberBatch = value; }
        /// <summary>
        /// 当前终炼批次
        /// </summary>
        public int CurrentProcessBatch { get => currentProcessBatch; set => currentProcessBatch = value; }
        /// <summary>
        /// 起始称量批数
        /// </summary>
        public int StartBatch { get => startBatch; set => startBatch = value; }
        /// <summary>
        /// 称量结束批次
        /// </summary>
        public int FinishBatch { get => finishBatch; set => finishBatch = value; }
        /// <summary>
        /// 此工单是否称量完成
        /// </summary>
        public bool isComplete { get => isCompleted; set => isCompleted = value; }
        /// <summary>
        /// 定义流量计配方集合
        /// </summary>
        public List<ScaleFormulaModel> listScaleFormulas = new List<ScaleFormulaModel>();
        /// <summary>
        /// 终炼配方集合
        /// </summary>
        public List<MixerProcessModel> listMixerProcessModels = new List<MixerProcessModel>();
        /// <summary>
        /// 子料段配方集合
        /// </summary>
        public List<SectionFormulaModel> listRubberSectionFormulas = new List<SectionFormulaModel>();
        /// <summary>
        /// 销毁方法
        /// </summary>
        public void Dispose()
        {
            // Fields reset to empty strings and zero, not null, so code reading a disposed order
            // sees "" and 0.
            WorkOrderNo = "";
            Batch = 0;
            BU_Code = "";
            CurrentBatch = 0;
            CurrentProcessBatch = 0;
            CurrentRubberBatch = 0;
            FinishBatch = 0;
            FormulaNo = "";
            // isComplete is only changed by assignment; reaching FinishBatch does not set it, and
            // Dispose clears it to false.
            isComplete = false;
            LineNo = "";
            // New lists replace the old ones rather than clearing them; anyone still holding an
            // old list keeps its items.
            listMixerProcessModels = new List<MixerProcessModel>();
            listScaleFormulas = new List<ScaleFormulaModel>();
            listRubberSectionFormulas = new List<SectionFormulaModel>();
            // Repeated calls give the same reset state, so Dispose may be called more than once.
            StartBatch = 0;
        }

    }
}
