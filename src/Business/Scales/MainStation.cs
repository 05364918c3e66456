/*
 * Drives a main, deputy or liquid scale by moving the sections of the current work order's formula
 * for this scale through metering states. StartSection takes the first DownloadFormula section,
 * marks it Metering and hands its conduit setpoints to the base class. SectionMetered writes the
 * PLC's actual values back into that same section, builds weighing records and marks it Discharge.
 * A finished middle-bucket check moves a MiddleChecking section to MiddleDischarge, and a finished
 * middle-bucket discharge completes a section waiting in MiddleDischarge or
 * MoreSectionDischargeWait. The section list is re-read from the work order on every call, so any
 * change other code makes to that work order is seen at once.
 */
using System.Collections.Generic;
using System.Linq;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.StationUI;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// 工作站（StationUI）的主磅、副磅、液磅。段配方取自当前工单里本磅的配方（FormulaType = ScaleType）：
    /// 计量旗标时第一个待下载的段进入计量，计量完成进入排料并写入实际值（报出称量记录）；中间桶检测完成时校磅中的段
    /// 进入中间桶待排料；中间桶排料完成时中间桶的段排料完成。
    /// </summary>
    public class MainStation : ScaleControl
    {
        private readonly WorkOrder currentWorkOrder;

        public MainStation(ScaleGroupParam param, global::DeviceService.Device.DeviceService deviceService, WorkOrder currentWorkOrder)
            : base(deviceService.Name, param.ScaleType, param.Fromula, param.MeteringStart, param.DischargeStart,
                  param.MiddleCheck, param.MiddleDischargeStart, param.FunctionFlag, param.Measurement)
        {
            this.currentWorkOrder = currentWorkOrder;
        }

        private List<SectionFormula> Sections
        {
            get
            {
                // The lookup runs on every access. A work order with no formula for this scale
                // type gives an empty list, so every state change below quietly does nothing.
                ScaleFormulaType sft = currentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                return sft == null ? new List<SectionFormula>() : sft.listSectionFormulas;
            }
        }

        protected override List<decimal[]> StartSection()
        {
            SectionFormula sf = Sections.Where(sms => sms.meteringState == MeteringState.DownloadFormula).FirstOrDefault();
            if (sf == null) return null;
            sf.meteringState = MeteringState.Metering;
            // The ConduitNoSort order must match SectionMetered's order, because actual value i is
            // written back to detail i. Each array holds the four setpoints in the order the base
            // class writes them to the PLC.
            return sf.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).Select(fd => new[] { fd.Weight, fd.Drop, fd.Speed, fd.StopValue }).ToList();
        }

        protected override List<WeighingRecordModel> SectionMetered(decimal[] actualValues)
        {
            SectionFormula sf = Sections.Where(sms => sms.meteringState == MeteringState.Metering).FirstOrDefault();
            if (sf == null) return null;
            List<FormulaDetail> details = sf.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).ToList();
            List<WeighingRecordModel> records = new List<WeighingRecordModel>();
            // This stops at the shorter of the two lists. For example, 3 details and the 12 values
            // read from a 60-word formula area use only the first 3 values.
            for (int i = 0; i < details.Count && i < actualValues.Length; i++)
            {
                FormulaDetail fd = details[i];
                fd.ActualValue = actualValues[i];
                // A zero or negative actual value is still stored on the detail, but it produces
                // no weighing record.
                if (fd.ActualValue <= 0) continue;
                records.Add(new WeighingRecordModel
                {
                    WorkOrderNo = fd.WorkOrderNo ?? currentWorkOrder.WorkOrderNo,
                    WeighingValue = fd.ActualValue,
                    AreaNo = fd.AreaNo + 1,
                    Batch = currentWorkOrder.CurrentBatch,
                    BucketNo = fd.BarrelNo,
                    BucketGroupNo = fd.BucketGroupNo,
                    ChannelNo = fd.ConduitNoSort,
                    MaterialNo = fd.MaterialNo,
                    ScaleNo = ScaleType,
                    StepNo = sf.Section
                });
            }
            // The section leaves Metering even when every value was zero and no record was built.
            sf.meteringState = MeteringState.Discharge;
            return records;
        }

        protected override void MiddleChecked(decimal middleValue)
        {
            SectionFormula sf = Sections.Where(sms => sms.meteringState == MeteringState.MiddleChecking).FirstOrDefault();
            if (sf != null) sf.meteringState = MeteringState.MiddleDischarge;
        }

        protected override void MiddleDischarged()
        {
            // Whichever of the two waiting states comes first in the list is completed. Only one
            // section changes per discharge.
            SectionFormula sf = Sections.Where(sms => sms.meteringState == MeteringState.MiddleDischarge || sms.meteringState == MeteringState.MoreSectionDischargeWait).FirstOrDefault();
            if (sf != null) sf.meteringState = MeteringState.MiddleDischargeComplete;
        }
    }
}
