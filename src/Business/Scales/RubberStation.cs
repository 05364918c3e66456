/*
 * Drives the rubber scale from a section list it shares with its owner, tracking progress in
 * rubberMeteringState rather than meteringState. StartSection prefers a section already in
 * Metering, so a repeated metering flag re-downloads the same section; otherwise it takes the
 * first DownloadFormula section. SectionMetered writes the actual values and moves the section to
 * Discharge, and Discharged moves it on to MiddleDischarge. UploadRecord reports the scale reading
 * against the first material of the section being metered or discharged. This class never removes
 * sections from the list.
 */
using System.Collections.Generic;
using System.Linq;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.StationUI;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// 工作站（StationUI）的胶料磅，按胶料段队列（与工作站共用的 listRubberSectionFormulaModels，胶料称量进程）工作：
    /// 计量中的段（没有时取第一个待下载的段）下载计量，完成后进入排料并报称量记录；排料完成后进入中间桶待排料。
    /// 中间桶排料完成后由工作站移出该段。
    /// </summary>
    public class RubberStation : RubberControl
    {
        private readonly WorkOrder currentWorkOrder;
        /// <summary>
        /// This is the owner's own list object, not a copy. Additions and removals made by the
        /// owner are seen here, and state changes made here are seen by the owner.
        /// </summary>
        private readonly List<SectionFormula> listRubberSectionFormulaModels;

        public RubberStation(ScaleGroupParam param, global::DeviceService.Device.DeviceService deviceService, WorkOrder currentWorkOrder, List<SectionFormula> listRubberSectionFormulaModels)
            : base(deviceService.Name, param.ScaleType, param.Fromula, param.MeteringStart, param.DischargeStart,
                  param.MiddleCheck, param.MiddleDischargeStart, param.FunctionFlag, param.Measurement)
        {
            this.currentWorkOrder = currentWorkOrder;
            this.listRubberSectionFormulaModels = listRubberSectionFormulaModels;
        }

        protected override List<decimal[]> StartSection()
        {
            // The first lookup lets a metering flag issued again for an unfinished section resend
            // that section's setpoints instead of starting the next one.
            SectionFormula sf = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault()
                ?? listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault();
            if (sf == null) return null;
            sf.rubberMeteringState = MeteringState.Metering;
            return sf.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).Select(fd => new[] { fd.Weight, fd.Drop, fd.Speed, fd.StopValue }).ToList();
        }

        protected override List<WeighingRecordModel> SectionMetered(decimal[] actualValues)
        {
            SectionFormula sf = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault();
            if (sf == null) return null;
            // The ConduitNoSort order must match StartSection's, so that actual value i lands on
            // the detail whose setpoints occupied block i.
            List<FormulaDetail> details = sf.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).ToList();
            List<WeighingRecordModel> records = new List<WeighingRecordModel>();
            for (int i = 0; i < details.Count && i < actualValues.Length; i++)
            {
                details[i].ActualValue = actualValues[i];
                // Every value is stored, but only positive ones become records. With 12 values
                // read and 4 details, values 5 to 12 are ignored.
                if (actualValues[i] > 0) records.Add(Record(sf, details[i], actualValues[i]));
            }
            // The section moves to Discharge even when no value was positive.
            sf.rubberMeteringState = MeteringState.Discharge;
            return records;
        }

        protected override void Discharged()
        {
            SectionFormula sf = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).FirstOrDefault();
            if (sf != null) sf.rubberMeteringState = MeteringState.MiddleDischarge;
        }

        protected override List<WeighingRecordModel> UploadRecord(decimal weighingValue)
        {
            // A section in either Metering or Discharge qualifies, whichever comes first in the
            // list. With no such section, or a section with no details, nothing is uploaded.
            SectionFormula sf = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering || sms.rubberMeteringState == MeteringState.Discharge).FirstOrDefault();
            FormulaDetail fd = sf == null ? null : sf.listFormulaDetails.FirstOrDefault();
            return fd == null ? null : new List<WeighingRecordModel> { Record(sf, fd, weighingValue) };
        }

        /// <summary>
        /// Batch comes from the section's own CurrentBatch, not the work order's. The work order
        /// number falls back to the current order only when the detail has none.
        /// </summary>
        private WeighingRecordModel Record(SectionFormula sf, FormulaDetail fd, decimal weighingValue)
        {
            return new WeighingRecordModel
            {
                WorkOrderNo = fd.WorkOrderNo ?? currentWorkOrder.WorkOrderNo,
                WeighingValue = weighingValue,
                AreaNo = fd.AreaNo + 1,
                Batch = sf.CurrentBatch,
                BucketNo = fd.BarrelNo,
                BucketGroupNo = fd.BucketGroupNo,
                ChannelNo = fd.ConduitNoSort,
                MaterialNo = fd.MaterialNo,
                ScaleNo = ScaleType,
                StepNo = sf.Section
            };
        }
    }
}
