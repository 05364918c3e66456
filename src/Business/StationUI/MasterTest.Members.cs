/*
 * Members that the MasterTest pieces (.13, .16, .17) use but that no piece declares: the fields of
 * the tag-driven metering (current scale formula, bulk-weighing scales, discharge timing, process
 * lists) and the small steps those pieces call: the section being metered, the scale-parameter and
 * debit requests to the PLC tags (ServiceHub), the metering result written into the formula detail
 * and the weighing records, and the work-order state update.
 */
using System.Collections.Generic;
using System.Linq;
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.PropertyUI;
using Common.Service;
using DevStation.Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    public partial class MasterTest
    {
        /// <summary>
        /// 本秤当前计量的工单配方（WeighFunc.DicMeasureValue）
        /// </summary>
        MeasureValue currentWorkOrderScale;
        /// <summary>
        /// 已强制称量（散料）的秤
        /// </summary>
        List<string> List = new List<string>();
        /// <summary>
        /// 排料口放料时间（秒），键为 秤_区_桶
        /// </summary>
        Dictionary<string, int> dicDischarge = new Dictionary<string, int>();
        /// <summary>
        /// 排料口已开启、切换次数、当前排料口（秤_区_桶）
        /// </summary>
        bool isOpenbarrel = false;
        int SwitchingAmount = 0;
        string QueueListKey = "";
        /// <summary>
        /// 各秤料桶
        /// </summary>
        List<BucketsModel> BucketsInfos = new List<BucketsModel>();
        /// <summary>
        /// 各秤各段配方
        /// </summary>
        List<SectionFormula> SectionFormulaInfos = new List<SectionFormula>();
        /// <summary>
        /// 工单工艺与工单物料（完成量统计）
        /// </summary>
        List<WorkOrderProcess> WorkOrderVsProcesss = new List<WorkOrderProcess>();
        List<WorkOrderVsMaterial> WorkOrderVsMaterials = new List<WorkOrderVsMaterial>();

        /// <summary>
        /// 正在计量的段（第一个计量中的段）的序号；没有时为段数
        /// </summary>
        private int TaskEating(List<SectionFormula> listSectionFormulas, string strScale)
        {
            int index = listSectionFormulas.FindIndex(sf => sf.meteringState == MeteringState.Metering);
            return index < 0 ? listSectionFormulas.Count : index;
        }

        /// <summary>
        /// PLC 的秤参数未初始化：请 PLC 初始化本秤参数（P_Init_秤 = 1）
        /// </summary>
        private void ScaleManager(string strScale)
        {
            global::Common.Log.GetIns().WriteReadmeLog("秤 " + strScale + " 参数未初始化，请PLC初始化", global::Common.Log.LogType.PLC);
            ServiceHub.Instance.SetDevice("P_Init_" + strScale, 1);
        }

        /// <summary>
        /// 胶料：扣料计量并出料（P_InitDebitMode_秤、P_DischargeMaterial_秤 = 1）
        /// </summary>
        private void Spalling(string strScale)
        {
            global::Common.Log.GetIns().WriteReadmeLog("秤 " + strScale + " 胶料扣料出料", global::Common.Log.LogType.PLC);
            ServiceHub.Instance.SetDevice(new string[] { "P_InitDebitMode_" + strScale, "P_DischargeMaterial_" + strScale }, new byte[] { 1, 1 });
        }

        /// <summary>
        /// 计量结果：写入该物料的实际值并存为称量记录
        /// </summary>
        private void InsertResult(string strScale, int WorkOrderIndex, MeasureValue measureValue, string scale, string materialNo, Dictionary<string, int> dic)
        {
            SectionFormula sf = measureValue.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex];
            FormulaDetail fd = sf.listFormulaDetails.Where(d => d.MaterialNo == materialNo && d.Scale == scale).FirstOrDefault();
            if (fd == null) return;
            fd.ActualValue = fd.Weight;
            AddWeighingRecord(new WeighingRecordModel
            {
                WorkOrderNo = measureValue.WorkOrderNo,
                Batch = CurrentWorkOrder.CurrentBatch,
                ScaleNo = strScale,
                StepNo = sf.Section,
                AreaNo = fd.AreaNo + 1,
                BucketNo = fd.BarrelNo,
                ChannelNo = fd.ConduitNoSort,
                MaterialNo = materialNo,
                WeighingValue = fd.ActualValue,
                MeasurementIndex = fd.Sequence,
                BucketGroupNo = fd.BucketGroupNo,
                isLastMeter = true
            });
        }

        /// <summary>
        /// 当前工艺段（第一个未完成的投料工艺 IN0/IN1 的段号）
        /// </summary>
        private int processStep_Scale()
        {
            WorkOrderProcessNotify process = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(p => (p.ConfigCode == "IN0" || p.ConfigCode == "IN1") && p.ProcessState == 0).FirstOrDefault();
            return process == null ? 0 : process.StepNo;
        }

        /// <summary>
        /// 密炼机当前的段
        /// </summary>
        private int MAC_Int()
        {
            return SystemClass.RealTimeValue.processNotify.NowSectionStep;
        }

        /// <summary>
        /// 特殊配置（无配方 "not formula"）：不称量，本秤放料结束
        /// </summary>
        private bool SpecialFormula(string FormulaDescribe, string strScale)
        {
            if (FormulaDescribe != "not formula") return false;
            WeighFunc.GetIns.SetDischargeOver(strScale);
            return true;
        }

        /// <summary>
        /// 按数据采集的应称物料称量：次数与第一个称量号写入 PLC 并启动
        /// </summary>
        private void NormalFormula(WeightArray weight, string strScale)
        {
            ServiceHub.Instance.SetDevice(new string[] { "P_CycleNumber_" + strScale, "P_FormulaNumber_" + strScale, "P_Init_" + strScale },
                new byte[] { (byte)weight.Num, (byte)weight.WI.FirstOrDefault(), 1 });
        }

        /// <summary>
        /// 更新工单状态
        /// </summary>
        private void UpdateWorkOrderState(string materialNo, string scaleNo, string workOrderNo, string state)
        {
            global::Common.Log.GetIns().WriteReadmeLog("秤 " + scaleNo + " 物料 " + materialNo + " 工单 " + workOrderNo + " 状态 " + state, global::Common.Log.LogType.PLC);
            b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel { WorkOrderNo = workOrderNo, OrderState = int.Parse(state) });
        }

        /// <summary>
        /// 本秤写成自动完成模式（P_CarryModel_秤 = 1）
        /// </summary>
        private void SetAutomationModel(string scaleNo)
        {
            ServiceHub.Instance.SetDevice("P_CarryModel_" + scaleNo, 1);
        }
    }
}
