/*
 * Holds the live mixing process state of the current work order for the screen. Scalar flags and
 * counters go through NotifyBase, while the step lists and the current step sit in plain fields
 * that raise change notices by hand. The first and last feeding steps are worked out from the step
 * list unless their own objects already carry a ConfigCode. ClearProcess resets state between
 * batches, and Dispose resets everything for a new work order.
 */
using System.Collections.Generic;
using System.Linq;

namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 当前工单的密炼工艺（步骤清单、当前步骤与批次）
    /// </summary>
    public class ProcessNotify : NotifyBase
    {
        /// <summary>
        /// May point at an item of the step list, which is why ClearProcess replaces it rather than
        /// clearing it.
        /// </summary>
        private WorkOrderProcessNotify currentProcess = new WorkOrderProcessNotify();
        /// <summary>
        /// FirstProcess returns this same object when the list holds no feeding step. A ConfigCode
        /// written into that returned object therefore makes it override the list from then on.
        /// </summary>
        private readonly WorkOrderProcessNotify firstProcess = new WorkOrderProcessNotify();
        private readonly WorkOrderProcessNotify lastProcess = new WorkOrderProcessNotify();
        private List<WorkOrderProcessNotify> _listWorkOrderProcessDetails = new List<WorkOrderProcessNotify>();
        private List<SectionProcess> _listSectionProcess = new List<SectionProcess>();

        /// <summary>工单号</summary>
        public string WorkOrderNo { get => Get<string>(); set => Set(value); }
        /// <summary>配方号</summary>
        public string FormulaNo { get => Get<string>(); set => Set(value); }
        /// <summary>工段号</summary>
        public string BU_Code { get => Get<string>(); set => Set(value); }
        /// <summary>总批次</summary>
        public int Batch { get => Get<int>(); set => Set(value); }
        /// <summary>当前批次</summary>
        public int CurrentBatch { get => Get<int>(); set => Set(value); }
        /// <summary>完成批次</summary>
        public int FinishBatch { get => Get<int>(); set => Set(value); }
        /// <summary>工艺执行中</summary>
        public bool ProcessRun { get => Get<bool>(); set => Set(value); }
        /// <summary>工单已完成</summary>
        public bool isComplete { get => Get<bool>(); set => Set(value); }
        public bool isProcessEnd { get => Get<bool>(); set => Set(value); }
        public bool isLastProcess { get => Get<bool>(); set => Set(value); }
        public bool isDischargeProcessEnd { get => Get<bool>(); set => Set(value); }
        public bool isSectionProcesRun { get => Get<bool>(); set => Set(value); }
        public bool isSectionMixingProcesRun { get => Get<bool>(); set => Set(value); }
        public bool isSectionMixingSliceProcesRun { get => Get<bool>(); set => Set(value); }
        public bool isSectionCoolingProcesRun { get => Get<bool>(); set => Set(value); }
        /// <summary>第一次投料开始（批次计时）</summary>
        public bool isFirstFeedingStart { get => Get<bool>(); set => Set(value); }
        /// <summary>第一次加压开始（混炼计时）</summary>
        public bool isFirstPressStart { get => Get<bool>(); set => Set(value); }
        public bool isAutoRun { get => Get<bool>(); set => Set(value); }
        public bool IsWeigh { get => Get<bool>(); set => Set(value); }
        /// <summary>当前段</summary>
        public int NowSectionStep { get => Get<int>(); set => Set(value); }
        public int Step { get => Get<int>(); set => Set(value); }
        public string ConfigCode { get => Get<string>(); set => Set(value); }
        public MacStatus MacStatus { get => Get<MacStatus>(); set => Set(value); }

        /// <summary>
        /// 当前执行的工艺步骤（逐项复制步骤的值，或直接指向清单中的步骤）
        /// </summary>
        public WorkOrderProcessNotify CurrentProcess
        {
            get { return currentProcess; }
            // Raises the change notice on every set, even when the same object is assigned again.
            set { currentProcess = value; OnPropertyChanged("CurrentProcess"); }
        }

        /// <summary>
        /// 工艺步骤清单
        /// </summary>
        public List<WorkOrderProcessNotify> listWorkOrderProcessDetails
        {
            get { return _listWorkOrderProcessDetails; }
            set { _listWorkOrderProcessDetails = value; OnPropertyChanged("listWorkOrderProcessDetails"); }
        }

        public List<SectionProcess> listSectionProcess
        {
            get { return _listSectionProcess; }
            set { _listSectionProcess = value; OnPropertyChanged("listSectionProcess"); }
        }

        /// <summary>
        /// 第一个投料确认步骤（IN0/IN1）：已指定者优先，否则取自步骤清单
        /// </summary>
        public WorkOrderProcessNotify FirstProcess
        {
            // E.g. steps TEM, IN0, TEM, IN1 give the IN0 step here and the IN1 step as
            // LastProcess; with a single feeding step, both return the same object.
            get { return firstProcess.ConfigCode != null ? firstProcess : (FeedingSteps().FirstOrDefault() ?? firstProcess); }
        }

        /// <summary>
        /// 最后一个投料确认步骤（IN0/IN1）：已指定者优先，否则取自步骤清单
        /// </summary>
        public WorkOrderProcessNotify LastProcess
        {
            get { return lastProcess.ConfigCode != null ? lastProcess : (FeedingSteps().LastOrDefault() ?? lastProcess); }
        }

        private IEnumerable<WorkOrderProcessNotify> FeedingSteps()
        {
            List<WorkOrderProcessNotify> list = _listWorkOrderProcessDetails;
            if (list == null) return Enumerable.Empty<WorkOrderProcessNotify>();
            // Matches the codes exactly and filters a copy, so the lazy Where is not disturbed if
            // the list changes before it is enumerated.
            return list.ToList().Where(p => p.ConfigCode == "IN0" || p.ConfigCode == "IN1");
        }

        /// <summary>
        /// 刷新画面上的工艺清单（步骤状态已改变）
        /// </summary>
        public void UpdateShowProcess()
        {
            // Raising the notice for the same list reference makes bindings re-read items whose
            // state changed in place.
            OnPropertyChanged("listWorkOrderProcessDetails");
            OnPropertyChanged("CurrentProcess");
        }

        /// <summary>
        /// 本批工艺结束：所有步骤回到待执行，清空当前步骤，下一批从第一步开始
        /// </summary>
        public void ClearProcess()
        {
            List<WorkOrderProcessNotify> list = _listWorkOrderProcessDetails;
            if (list != null)
            {
                // Iterates a copy, so the loop is not broken if the list is changed meanwhile.
                foreach (WorkOrderProcessNotify item in list.ToList())
                {
                    item.ProcessState = 0;
                }
            }
            // 当前步骤可能就是清单中的步骤，换新物件而不清它的值
            CurrentProcess = new WorkOrderProcessNotify();
            UpdateShowProcess();
        }

        /// <summary>
        /// 工单结束或重置：所有值与清单清空
        /// </summary>
        public override void Dispose()
        {
            // Dictionary values are cleared first, with one notice for all properties. The lists
            // and the current step are then replaced through their setters, which raise their own
            // notices.
            base.Dispose();
            CurrentProcess = new WorkOrderProcessNotify();
            // The fallback objects are readonly, so they are reset in place instead of being
            // replaced.
            firstProcess.Dispose();
            lastProcess.Dispose();
            listWorkOrderProcessDetails = new List<WorkOrderProcessNotify>();
            listSectionProcess = new List<SectionProcess>();
        }
    }
}
