/*
 * Runs the same weighing cycle as the main scales, but on the work order's rubber section list,
 * and it also builds weighing records for upload. A section goes from DownloadFormula to Discharge
 * after metering, then to MiddleDischarge after discharge. As in MainScales, meteringSection links
 * StartSection to SectionMetered.
 */
using System.Collections.Generic;
using System.Linq;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.Scales;

namespace AutoWeighingSystem.Business.CustomScale
{
    /// <summary>
    /// 机台（CustomMachine）的胶料磅，按胶料工单（CurrentRubberWorkOrder）的胶料段工作：第一个待下载的段下载计量，
    /// 完成后进入排料并报称量记录；排料完成后进入中间桶待排料。中间桶排料完成后由机台移出该段。
    /// </summary>
    public class RubberScales : RubberControl
    {
        private readonly WorkOrderModel currentRubberWorkOrder;
        /// <summary>
        /// 计量中的段
        /// </summary>
        private SectionFormulaModel meteringSection;

        public RubberScales(ScaleGroupParamModel param, global::DeviceService.Device.DeviceService deviceService, WorkOrderModel currentRubberWorkOrder)
            : base(deviceService.Name, param.ScaleType, param.Fromula, param.MeteringStart, param.DischargeStart,
                  param.MiddleCheck, param.MiddleDischargeStart, param.FunctionFlag, param.Measurement)
        {
            this.currentRubberWorkOrder = currentRubberWorkOrder;
        }

        protected override List<decimal[]> StartSection()
        {
            // Takes the first rubber section still in DownloadFormula. Setpoints come out as
            // {SetValue, Drop, Speed, StopValue} per detail, in ConduitNoSort order.
            meteringSection = currentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).FirstOrDefault();
            if (meteringSection == null) return null;
            return meteringSection.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).Select(fd => new[] { fd.SetValue, fd.Drop, fd.Speed, fd.StopValue }).ToList();
        }

        protected override List<WeighingRecordModel> SectionMetered(decimal[] actualValues)
        {
            SectionFormulaModel sf = meteringSection;
            meteringSection = null;
            // The field is cleared before the check, so a repeated call returns null, and a
            // section removed from the list in the meantime is ignored.
            if (sf == null || !currentRubberWorkOrder.listRubberSectionFormulas.Contains(sf)) return null;
            List<FormulaDetailModel> details = sf.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).ToList();
            List<WeighingRecordModel> records = new List<WeighingRecordModel>();
            for (int i = 0; i < details.Count && i < actualValues.Length; i++)
            {
                details[i].ActualValue = actualValues[i];
                // Every detail gets its actual value, but records are made only for values above
                // zero; e.g. actuals 5.2 and 0 give one record.
                if (actualValues[i] > 0) records.Add(Record(sf, details[i], actualValues[i]));
            }
            sf.meteringState = MeteringStateEnum.Discharge;
            return records;
        }

        protected override void Discharged()
        {
            // Only the first section in Discharge moves on, so one discharge signal advances one
            // section.
            SectionFormulaModel sf = currentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).FirstOrDefault();
            if (sf != null) sf.meteringState = MeteringStateEnum.MiddleDischarge;
        }

        protected override List<WeighingRecordModel> UploadRecord(decimal weighingValue)
        {
            // While a section is being metered, the record belongs to that section; otherwise the
            // first discharging section is used. Only the first detail of the section is reported.
            SectionFormulaModel sf = meteringSection ?? currentRubberWorkOrder.listRubberSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge).FirstOrDefault();
            FormulaDetailModel fd = sf == null ? null : sf.listFormulaDetails.FirstOrDefault();
            return fd == null ? null : new List<WeighingRecordModel> { Record(sf, fd, weighingValue) };
        }

        public override void Dispose()
        {
            meteringSection = null;
            base.Dispose();
        }

        private WeighingRecordModel Record(SectionFormulaModel sf, FormulaDetailModel fd, decimal weighingValue)
        {
            // AreaNo is zero-based in the detail and shifted to one-based here, so 0 becomes 1.
            // BarrelNo goes out as BucketNo, ConduitNoSort as ChannelNo and the section number as
            // StepNo. A null detail WorkOrderNo falls back to the work order's number.
            return new WeighingRecordModel
            {
                WorkOrderNo = fd.WorkOrderNo ?? currentRubberWorkOrder.WorkOrderNo,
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
