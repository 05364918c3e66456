/*
 * Keeps the formula each scale is currently weighing in a thread-safe dictionary keyed by scale
 * number. It also sets the scale's discharge point: to 1 once the section being metered is fully
 * weighed, and to 0 when discharge ends.
 */
using System.Collections.Concurrent;
using System.Linq;
using AutoWeighingSystem.Business.StationUI;
using Common.Service;

namespace DevStation.Common
{
    /// <summary>
    /// 计量站台：各秤当前计量的工单配方（键为秤号，计量开始时由工作站登记），计量完成后通知 PLC 放料。
    /// </summary>
    public class WeighFunc
    {
        private static readonly WeighFunc ins = new WeighFunc();

        public static WeighFunc GetIns
        {
            get { return ins; }
        }

        /// <summary>
        /// 各秤当前计量的工单配方
        /// </summary>
        public ConcurrentDictionary<string, MeasureValue> DicMeasureValue { get; } = new ConcurrentDictionary<string, MeasureValue>();

        /// <summary>
        /// 本秤计量完成：当前计量段的物料都已称完时通知 PLC 放料（P_DischargeMode_秤）
        /// </summary>
        public void GetDischarge(DischargeValue dischargeValue)
        {
            // Only the first section in the Metering state is checked. If no section is being
            // metered, nothing is written.
            SectionFormula sf = dischargeValue.listScaleFormulaScale.listSectionFormulas.Where(s => s.meteringState == MeteringState.Metering).FirstOrDefault();
            // Details with an empty MaterialNo are ignored. Example: details A with Content 3.2
            // and B with Content 0 block the discharge, while A 3.2 and B 1.5 allow it.
            if (sf == null || sf.listFormulaDetails.Any(fd => !string.IsNullOrEmpty(fd.MaterialNo) && fd.Content == 0))
                return;
            global::Common.Log.GetIns().WriteReadmeLog("秤 " + dischargeValue.DeviceName + " 第 " + sf.Section + " 段计量完成，通知放料", global::Common.Log.LogType.PLC);
            // The write repeats on every call while the condition holds. A null formula reference
            // throws before this point.
            ServiceHub.Instance.SetDevice("P_DischargeMode_" + dischargeValue.DeviceName, 1);
        }

        /// <summary>
        /// 本秤无料可称（已称或无物料）：结束放料（P_DischargeMode_秤 = 0）
        /// </summary>
        public void SetDischargeOver(string strScale)
        {
            global::Common.Log.GetIns().WriteReadmeLog("秤 " + strScale + " 放料结束", global::Common.Log.LogType.PLC);
            ServiceHub.Instance.SetDevice("P_DischargeMode_" + strScale, 0);
        }
    }

    /// <summary>
    /// 一台秤当前计量的工单配方
    /// </summary>
    public class MeasureValue
    {
        public string WorkOrderNo { get; set; }
        /// <summary>
        /// The same ScaleFormulaType object is read by GetDischarge through
        /// DischargeValue.listScaleFormulaScale.
        /// </summary>
        public ScaleFormulaType listScaleFormulaScale { get; set; }
    }

    /// <summary>
    /// 放料请求：秤（DeviceName）与其配方
    /// </summary>
    public class DischargeValue
    {
        public ScaleFormulaType listScaleFormulaScale { get; set; }
        public string DeviceName { get; set; }
    }
}
