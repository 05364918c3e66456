/*
 * Adapts the ScaleControl base to one main, secondary or liquid scale by reading and changing
 * section formulas inside the shared work order object given to the constructor. StartSection
 * picks the next section and returns its setpoints. SectionMetered writes the actual values back
 * into that same section, so it only acts after StartSection has chosen one. Each middle bucket
 * hook moves the first section found in one state on to the next state.
 */
using System.Collections.Generic;
using System.Linq;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.Scales;

namespace AutoWeighingSystem.Business.CustomScale
{
    /// <summary>
    /// 机台（CustomMachine）的主磅、副磅、液磅。段配方取自当前工单里本磅的配方（FormulaType = ScaleType）：
    /// 计量旗标时第一个待下载的段开始计量，计量完成进入排料并写入实际值；中间桶检测完成时校磅中的段进入
    /// 中间桶待排料；中间桶排料完成时中间桶的段排料完成。
    /// </summary>
    public class MainScales : ScaleControl
    {
        private readonly WorkOrderModel currentWorkOrder;
        /// <summary>
        /// 计量中的段（段配方的称量进程没有“计量中”，仍为待下载）
        /// </summary>
        private SectionFormulaModel meteringSection;

        public MainScales(ScaleGroupParamModel param, global::DeviceService.Device.DeviceService deviceService, WorkOrderModel currentWorkOrder)
            : base(deviceService.Name, param.ScaleType, param.Fromula, param.MeteringStart, param.DischargeStart,
                  param.MiddleCheck, param.MiddleDischargeStart, param.FunctionFlag, param.Measurement)
        {
            this.currentWorkOrder = currentWorkOrder;
        }

        /// <summary>
        /// Recomputed on every access from the first scale formula whose FormulaType equals
        /// ScaleType. When none matches it returns a new empty list, so lookups find nothing
        /// instead of throwing.
        /// </summary>
        private List<SectionFormulaModel> Sections
        {
            get
            {
                ScaleFormulaModel sfm = currentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                return sfm == null ? new List<SectionFormulaModel>() : sfm.listSectionFormulas;
            }
        }

        protected override List<decimal[]> StartSection()
        {
            meteringSection = Sections.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).FirstOrDefault();
            if (meteringSection == null) return null;
            // Each detail becomes {SetValue, Drop, Speed, StopValue} in ConduitNoSort order; e.g.
            // sorts 2 and 1 put the sort-1 row first. Null means no section is waiting.
            return meteringSection.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).Select(fd => new[] { fd.SetValue, fd.Drop, fd.Speed, fd.StopValue }).ToList();
        }

        protected override List<WeighingRecordModel> SectionMetered(decimal[] actualValues)
        {
            SectionFormulaModel sf = meteringSection;
            meteringSection = null;
            // The field is cleared first, so a second call without a new StartSection returns at
            // once. Contains rejects a section that is no longer in this scale's list.
            if (sf == null || !Sections.Contains(sf)) return null;
            List<FormulaDetailModel> details = sf.listFormulaDetails.OrderBy(fd => fd.ConduitNoSort).ToList();
            // Values pair by position with the same ConduitNoSort order. With three details and
            // two values, the third ActualValue stays unchanged.
            for (int i = 0; i < details.Count && i < actualValues.Length; i++)
            {
                details[i].ActualValue = actualValues[i];
            }
            sf.meteringState = MeteringStateEnum.Discharge;
            return null;
        }

        protected override void MiddleChecked(decimal middleValue)
        {
            SectionFormulaModel sf = Sections.Where(sms => sms.meteringState == MeteringStateEnum.MiddleChecking).FirstOrDefault();
            if (sf != null) sf.meteringState = MeteringStateEnum.MiddleDischarge;
        }

        protected override void MiddleDischarged()
        {
            SectionFormulaModel sf = Sections.Where(sms => sms.meteringState == MeteringStateEnum.MiddleDischarge || sms.meteringState == MeteringStateEnum.MoreSectionDischargeWait).FirstOrDefault();
            if (sf != null) sf.meteringState = MeteringStateEnum.MiddleDischargeComplete;
        }

        public override void Dispose()
        {
            meteringSection = null;
            base.Dispose();
        }
    }
}
