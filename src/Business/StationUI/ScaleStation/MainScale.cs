/*
 * Wraps one host, deputy or liquid scale of the test station: the constructor builds a
 * Scales.MainStation from the device parameters and re-raises its callbacks as this class's
 * events, always tagged with this wrapper's ScaleType. Metering completion fans out, in order, to
 * the metering-complete, data-upload and discharge-check handlers. Discharge completion first
 * moves this scale's discharging section on in the shared WorkOrder, and then notifies. A finished
 * middle-bucket check reports a recheck record, requests metering of the next section and then
 * asks whether to discharge the middle bucket. Callers drive the PLC through MeteringFlag,
 * Discharge, CheckWeighing and the middle-discharge methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Scales;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI.ScaleStation
{
    /// <summary>
    /// 测试工作站（MasterTest）的主磅、副磅、液磅：以设备参数（DeviceParam，讯号标题）为本磅建立磅秤控制
    /// （Scales.MainStation），把它的回报转成本站的事件：计量完成（称量记录、上传、排料判断）、排料完成、
    /// 中间桶检测完成（复检记录、下一段计量、中间桶排料判断）、中间桶排料完成。
    /// </summary>
    public class MainScale
    {
        /// <summary>
        /// Every delegate here returns void except DischargeStartEventArgs, which returns bool so
        /// that a subscriber can refuse a discharge.
        /// </summary>
        public delegate void DataUploadRunEventArgs(string ScaleType);
        public delegate void DischargeCheckEventArgs(string ScaleType);
        public delegate void DischargeCompleteEventArgs(string ScaleType);
        public delegate void DischargeFlagCompleteEventArgs(string ScaleType);
        public delegate void DischargeRunCompleteEventArgs(string ScaleType);
        public delegate bool DischargeStartEventArgs(string ScaleType);
        public delegate void MeteringFlagCompleteEventArgs(string ScaleType);
        public delegate void MeteringRunCompleteEventArgs(string ScaleType);
        public delegate void MiddleCheckEventArgs(string ScaleType, WeighingRecheckRecordModel WeighingRecheckRecordModel);
        public delegate void MiddleDischargeCheckEventArgs(string ScaleType);
        public delegate void MiddleDischargeCompleteEventArgs(string ScaleType);
        public delegate void MiddleDischargeStartEventArgs(string ScaleType);
        public delegate void WeighingRecordBarcodeEventArgs(WeighingRecordModel weighingRecordModel);
        public delegate void WeighingRecordEventArgs(List<WeighingRecordModel> listWeighingRecordModels);

        /// <summary>计量完成，可判断是否排料</summary>
        public event DischargeCheckEventArgs DischargeCheck;
        /// <summary>排料完成</summary>
        public event DischargeCompleteEventArgs DischargeComplete;
        /// <summary>开始排料前询问（true 才排料）</summary>
        public event DischargeStartEventArgs DischargeStart;
        /// <summary>
        /// Raised only after DischargeFlag reports that the flag write succeeded.
        /// </summary>
        public event DischargeFlagCompleteEventArgs DischargeFlagComplete;
        /// <summary>排料动作结束</summary>
        public event DischargeRunCompleteEventArgs DischargeRunComplete;
        /// <summary>中间桶可排料，判断是否排料</summary>
        public event MiddleDischargeCheckEventArgs MiddleDischargeCheck;
        /// <summary>
        /// Raised by MiddleCall only when the inner MiddleDischargeStartRun returns true.
        /// </summary>
        public event MiddleDischargeStartEventArgs MiddleDischargeStart;
        /// <summary>
        /// Forwarded from the inner scale's middle-discharge completion and tagged with this
        /// ScaleType.
        /// </summary>
        public event MiddleDischargeCompleteEventArgs MiddleDischargeComplete;
        public event MeteringFlagCompleteEventArgs MeteringFlagComplete;
        /// <summary>
        /// The first of the three events raised, in order, when the inner scale reports metering
        /// complete.
        /// </summary>
        public event MeteringRunCompleteEventArgs MeteringRunComplete;
        /// <summary>计量完成的称量记录</summary>
        public event WeighingRecordEventArgs ScaleWeighingRecord;
        /// <summary>计量数据已上传</summary>
        public event DataUploadRunEventArgs DataUploadRun;
        /// <summary>分次计量记录</summary>
        public event WeighingRecordBarcodeEventArgs ScaleWeighingRecordBarcode;
        /// <summary>中间桶检测完成（复检记录）</summary>
        public event MiddleCheckEventArgs MiddleCheckComplete;

        /// <summary>
        /// 当前料桶
        /// </summary>
        public BucketsModel BarrelModel { get; set; }
        /// <summary>
        /// 上一种物料
        /// </summary>
        public string OldMaterialNo { get; set; }
        /// <summary>
        /// 停用（重试中）的料桶
        /// </summary>
        public List<StopBucketModel> StopBucketModels { get; set; } = new List<StopBucketModel>();
        /// <summary>
        /// 待取计量值的分次计量记录
        /// </summary>
        public Queue<WeighingRecordModel> listWeighingRecordModels { get; } = new Queue<WeighingRecordModel>();

        private readonly string ScaleType;
        /// <summary>
        /// Shared WorkOrder reference: the handlers read its scale formulas when an event arrives,
        /// so they see the section states as they are at that moment.
        /// </summary>
        private readonly WorkOrder currentWorkOrder;
        /// <summary>
        /// Handshake on the same device service name, used only to write outlet points in
        /// AddBlackQueue.
        /// </summary>
        private readonly ScaleHandshake station;
        private readonly MainStation scale;

        public MainScale(DeviceParam param, List<FormulaDetail> formulaDetails, SystemClass.DeviceService deviceService, WorkOrder currentWorkOrder)
        {
            this.currentWorkOrder = currentWorkOrder;
            ScaleType = param.ScaleType;
            // Replace removes every "MeteringFlag" in the flag name and leaves the signal prefix.
            // For example, "A1MeteringFlag" gives "A1", so the derived points are "A1MiddleCheck"
            // and "A1FunctionFlag"; a name without "MeteringFlag" stays whole.
            string prefix = param.MeteringFlag.Replace("MeteringFlag", "");
            station = new ScaleHandshake(deviceService.Name, null);
            // The device service is looked up by name in listDeviceServices_1, and FirstOrDefault
            // passes null when no entry matches.
            scale = new MainStation(new ScaleGroupParam
            {
                ScaleType = param.ScaleType,
                Fromula = param.Formula_Type,
                MeteringStart = param.MeteringFlag,
                DischargeStart = param.DischargeFlag,
                MiddleCheck = prefix + "MiddleCheck",
                MiddleDischargeStart = param.MiddleDischargeStart,
                FunctionFlag = prefix + "FunctionFlag",
                Measurement = param.MiddleScaleValue
            }, SystemClass.LoadDeviceXml.listDeviceServices_1.Where(n => n.Name == deviceService.Name).FirstOrDefault(), currentWorkOrder);
            scale.MeteringFlagComplete += metering => MeteringFlagComplete?.Invoke(ScaleType);
            // The inner scale-type argument is dropped; only the record list is passed on.
            scale.WeighingRecord += (scaleType, records) => ScaleWeighingRecord?.Invoke(records);
            scale.MeteringComplete += scaleType =>
            {
                // The three events run synchronously in this order, so discharge-check handlers
                // run only after the upload handlers have returned.
                MeteringRunComplete?.Invoke(ScaleType);
                DataUploadRun?.Invoke(ScaleType);
                DischargeCheck?.Invoke(ScaleType);
            };
            scale.DischargeComplete += scaleType =>
            {
                // 排料中的段：段落式、分线混拌排料完成，多段式进入中间桶校磅（工作站依此判断整批完成或校磅）
                ScaleFormulaType sft = currentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                // Only the first section of this scale's formula that is in Discharge state is
                // advanced. With no formula or no such section nothing changes, but both events
                // still fire.
                SectionFormula sf = sft == null ? null : sft.listSectionFormulas.Where(s => s.meteringState == MeteringState.Discharge).FirstOrDefault();
                // Machine type "2" sends the section to MiddleChecking and any other type sends it
                // to DischargeComplete; the state is set before the events, so handlers already
                // see it.
                if (sf != null) sf.meteringState = SystemClass.SystemSetting.MachineType == "2" ? MeteringState.MiddleChecking : MeteringState.DischargeComplete;
                // DischargeRunComplete always fires before DischargeComplete.
                DischargeRunComplete?.Invoke(ScaleType);
                DischargeComplete?.Invoke(ScaleType);
            };
            scale.MiddleCheckComplete += scaleType =>
            {
                // StepNo is the section in MiddleDischarge state, or 0 if there is none. The
                // weight is the middle-scale value from RealTime, or 0 when this ScaleType has no
                // real-time entry.
                MiddleCheckComplete?.Invoke(ScaleType, new WeighingRecheckRecordModel
                {
                    WorkOrderNo = currentWorkOrder.WorkOrderNo,
                    Batch = currentWorkOrder.CurrentBatch,
                    ScaleNo = ScaleType,
                    StepNo = AutoScaleSection(),
                    WeighingValue = RealTime == null ? 0 : RealTime.MiddleScaleValue
                });
                // 本段已在中间桶：磅秤空出，下载下一个待下载的段并计量（没有时不启动）
                scale.MeteringFlag("1");
                // Raised last, after the recheck record and the request to meter the next section.
                MiddleDischargeCheck?.Invoke(ScaleType);
            };
            scale.MiddleDischargeComplete += scaleType => MiddleDischargeComplete?.Invoke(ScaleType);
        }

        /// <summary>
        /// Maps ScaleType to the shared real-time notifier: "1" is host, "2" is deputy and "3" is
        /// liquid. Any other type gives null, which every caller in this class checks.
        /// </summary>
        private PropertyUI.ScaleRealTimeValueNotify RealTime
        {
            get
            {
                switch (ScaleType)
                {
                    case "1": return SystemClass.RealTimeValue.HostRealTimeValue;
                    case "2": return SystemClass.RealTimeValue.DeputyRealTimeValue;
                    case "3": return SystemClass.RealTimeValue.LiquidRealTimeValue;
                    default: return null;
                }
            }
        }

        /// <summary>
        /// 中间桶的段（刚检测完成）
        /// </summary>
        private int AutoScaleSection()
        {
            ScaleFormulaType sft = currentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
            SectionFormula sf = sft == null ? null : sft.listSectionFormulas.Where(s => s.meteringState == MeteringState.MiddleDischarge).FirstOrDefault();
            // Takes the first match only; when no section is found the result is 0, so the recheck
            // record then carries step 0.
            return sf == null ? 0 : sf.Section;
        }

        /// <summary>
        /// 计量旗标（"1" 下载下一段配方并计量）
        /// </summary>
        public bool MeteringFlag(string value)
        {
            return scale.MeteringFlag(value);
        }

        /// <summary>
        /// 排料旗标写入 PLC（"0" 排料）
        /// </summary>
        public bool DischargeFlag(string value)
        {
            // The inner result is returned unchanged, and the event fires only when the write
            // succeeded.
            bool written = scale.DischargeFlag(value);
            if (written) DischargeFlagComplete?.Invoke(ScaleType);
            return written;
        }

        /// <summary>
        /// 排料：工作站同意（DischargeStart）后写排料旗标 0
        /// </summary>
        public void Discharge()
        {
            // With no subscriber the discharge goes ahead. With several subscribers, C# returns
            // the last handler's result, so only that handler decides.
            if (DischargeStart != null && !DischargeStart(ScaleType)) return;
            DischargeFlag("0");
        }

        /// <summary>
        /// 中间桶检测
        /// </summary>
        public bool CheckWeighing()
        {
            return scale.CheckWeighing();
        }

        /// <summary>
        /// 中间桶排料
        /// </summary>
        public void MiddleCall(string value)
        {
            // MiddleDischargeStart is raised only when the inner start reports true.
            if (scale.MiddleDischargeStartRun())
            {
                MiddleDischargeStart?.Invoke(ScaleType);
            }
        }

        /// <summary>
        /// 中间桶定时排料：等待排料时间后打开排料口（FlagList 对应的点位）并中间桶排料
        /// </summary>
        public void AddMiddleDischargeQueue(DischargeStration dischargeStration)
        {
            // The wait runs on a thread-pool thread so the caller is not blocked. The events
            // raised from MiddleCall then also run on that thread, so UI handlers must marshal to
            // the UI thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(dischargeStration.DischargeTime);
                // The outlet point is written before the middle discharge is started.
                AddBlackQueue(dischargeStration.FlagList, null);
                MiddleCall("0");
            });
        }

        /// <summary>
        /// 打开排料口（FlagList 对应的点位写 1）
        /// </summary>
        public void AddBlackQueue(Common.FlagList flagList, string queueListKey)
        {
            // The point name is the string form of the FlagList value.
            station.Write(flagList.ToString(), "1");
        }

        /// <summary>
        /// 记下上一个料桶与物料（显示）
        /// </summary>
        public void AddOldBucketNo(int barrelNo, string materialNo, int sequence)
        {
            // OldMaterialNo is stored even when the scale type has no real-time notifier; only the
            // display fields are skipped in that case.
            OldMaterialNo = materialNo;
            if (RealTime == null) return;
            RealTime.oldBucketNo = barrelNo.ToString();
            RealTime.oldMaterialNo = materialNo;
        }

        /// <summary>
        /// 分次计量：取出排队的记录，计量值为磅秤的累计计量值，逐笔回报
        /// </summary>
        public void GetConduitWeighingValue()
        {
            // Drains the queue in FIFO order. Every record in one drain gets the same cumulative
            // value read at that moment, so two queued records both receive a TotalMeteringValue
            // of 12.5. Without a notifier, each record keeps its own value.
            while (listWeighingRecordModels.Count > 0)
            {
                WeighingRecordModel record = listWeighingRecordModels.Dequeue();
                if (RealTime != null) record.WeighingValue = RealTime.TotalMeteringValue;
                ScaleWeighingRecordBarcode?.Invoke(record);
            }
        }

        /// <summary>
        /// 复位
        /// </summary>
        public void Dispose()
        {
            // Queued records are dropped without being reported, and then the inner scale is
            // disposed.
            listWeighingRecordModels.Clear();
            OldMaterialNo = "";
            scale.Dispose();
        }
    }
}
