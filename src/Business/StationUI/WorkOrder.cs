/*
 * Holds one work order's header data, its per-scale formulas with their sections and material
 * details, and its process list. WorkOrderClear resets it for the next order. The update methods
 * act only when the given work order number matches, except IsComplete, which marks process
 * entries in the shared real-time register.
 */
using System.Collections.Generic;
using System.Linq;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 工单（排队中的工单及当前生产的工单）
    /// </summary>
    public class WorkOrder
    {
        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// 线体号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 配方号
        /// </summary>
        public string FormulaNo { get; set; }
        /// <summary>
        /// 工段号
        /// </summary>
        public string BU_Code { get; set; }
        /// <summary>
        /// 计划批次
        /// </summary>
        public int Batch { get; set; }
        /// <summary>
        /// 当前批次（已完成的批次，生产中为下一批）
        /// </summary>
        public int CurrentBatch { get; set; }
        /// <summary>
        /// 起始批次
        /// </summary>
        public int StartBatch { get; set; }
        /// <summary>
        /// 称量结束批次
        /// </summary>
        public int FinishBatch { get; set; }
        /// <summary>
        /// 胶料当前批次
        /// </summary>
        public int RubberCurrentBatch { get; set; }
        /// <summary>
        /// 此工单是否称量完成
        /// </summary>
        public bool isComplete { get; set; }
        /// <summary>
        /// 投料批次
        /// </summary>
        public string FeedBatch { get; set; }
        /// <summary>
        /// 配方单
        /// </summary>
        public string RecipePaper { get; set; }
        /// <summary>
        /// 范围
        /// </summary>
        public string Scope { get; set; }
        /// <summary>
        /// 是否已回馈
        /// </summary>
        public bool IsFeedback { get; set; }
        /// <summary>
        /// 当前段配方
        /// </summary>
        public SectionFormula Sf { get; set; }
        /// <summary>
        /// 当前物料
        /// </summary>
        public FormulaDetail Seq { get; set; }
        /// <summary>
        /// 批号、批序（MasterTest 的完成量统计）
        /// </summary>
        public string BatchNumberID { get; set; }
        /// <summary>
        /// Like BatchNumberID, this is not reset by WorkOrderClear.
        /// </summary>
        public int BatchIndex { get; set; }
        /// <summary>
        /// 各磅配方（按配方类型）
        /// </summary>
        public List<ScaleFormulaType> listScaleFormulas = new List<ScaleFormulaType>();
        /// <summary>
        /// 工艺过程
        /// </summary>
        public List<WorkOrderProcess> listWorkOrderProcess = new List<WorkOrderProcess>();

        /// <summary>
        /// 清空工单，准备载入下一工单
        /// </summary>
        public void WorkOrderClear()
        {
            // Header fields, batches and the completion flag are reset; FeedBatch, RecipePaper,
            // Scope, IsFeedback, Sf, Seq, BatchNumberID and BatchIndex keep their values.
            WorkOrderNo = "";
            LineNo = "";
            FormulaNo = "";
            BU_Code = "";
            Batch = 0;
            CurrentBatch = 0;
            StartBatch = 0;
            FinishBatch = 0;
            RubberCurrentBatch = 0;
            isComplete = false;
            // The lists are replaced by new instances rather than cleared, so code still holding
            // the old lists keeps their contents.
            listScaleFormulas = new List<ScaleFormulaType>();
            listWorkOrderProcess = new List<WorkOrderProcess>();
        }

        /// <summary>
        /// 取当前工单：是本工单时记下是否已回馈
        /// </summary>
        public void GetCurrentWorkOrder(string workOrderNo, bool isFeedback, bool isReload)
        {
            // A different work order number leaves IsFeedback unchanged.
            if (WorkOrderNo == workOrderNo)
                IsFeedback = isFeedback;
        }

        /// <summary>
        /// 正在使用的料罐（区号 1 起）：设为本工单的当前物料
        /// </summary>
        public void EndSetMaterialTankNow(string workOrderNo, int barrelNo, int areaNo, bool isFeedback, bool isNow, bool isEnd)
        {
            if (WorkOrderNo != workOrderNo) return;
            // Searches every formula type, section and detail in order and takes the first match.
            // AreaNo is zero-based in the detail, so areaNo 2 matches a detail with AreaNo 1.
            FormulaDetail seq = listScaleFormulas.SelectMany(ft => ft.listSectionFormulas).SelectMany(sf => sf.listFormulaDetails)
                .Where(fd => fd.BarrelNo == barrelNo && fd.AreaNo + 1 == areaNo).FirstOrDefault();
            // With no match, the previous Seq is kept.
            if (seq != null) Seq = seq;
        }

        /// <summary>
        /// 本工单某段某工艺（ConfigCode）登记完成
        /// </summary>
        public void IsComplete(string workOrderNo, int step, string configCode)
        {
            // Works on the shared register, not on this instance, and does not compare workOrderNo
            // with this order's number. Every matching entry is set to 1, and nothing changes when
            // no entry matches.
            foreach (var process in SystemClass.RealTimeValue.listWorkOrderProcessRegisterNotify.Where(p => p.WorkOrderNo == workOrderNo && p.StepNo == step && p.ConfigCode == configCode))
                process.ProcessState = 1;
        }
    }
}
