/*
 * Adds rubber-scale signals on top of ScaleControl: a call handshake and an upload handshake whose
 * Start and Request bits are set from outside, plus auto and manual monitor signals. When the call
 * handshake completes, CallComplete is raised. When the upload handshake completes, the
 * measurement register is read, the derived UploadRecord builds a record from it and
 * ScaleWeighingRecordBarcode reports it. An auto or manual signal of "1" sets the shared
 * autoRubberNotify.AutoModel flag before raising its event. The run methods are thin entry points
 * to the base class's metering, discharge and middle-discharge writes.
 */
using System.Collections.Generic;
using AutoScale.Model.AWS;
using global::DeviceService.Handshake;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// 胶料磅：在磅秤控制之上加叫料与上传交握（H_RubberCall、H_RubberUpLoad，由工作站写入 PLC 讯号）、
    /// 自动/手动讯号（rubberAuto、rubberManual），以及逐段的计量、排料、中间桶排料。
    /// </summary>
    public abstract class RubberControl : ScaleControl
    {
        /// <summary>
        /// 胶料磅切到自动
        /// </summary>
        public event ScaleEventArgs AutoComplete;
        /// <summary>
        /// 胶料叫料交握完成
        /// </summary>
        public event ScaleEventArgs CallComplete;
        /// <summary>
        /// 胶料磅切到手动
        /// </summary>
        public event ScaleEventArgs ManualComplete;
        /// <summary>
        /// 胶料上传（扫码）的称量记录
        /// </summary>
        public event WeighingRecordEventArgs ScaleWeighingRecordBarcode;

        /// <summary>
        /// 胶料上传交握（PLC 上传启动、上传请求）
        /// </summary>
        public RubberHandshake H_RubberUpLoad { get; } = new RubberHandshake();
        /// <summary>
        /// 胶料叫料交握（PLC 叫料启动、叫料请求）
        /// </summary>
        public RubberHandshake H_RubberCall { get; } = new RubberHandshake();
        public MonitorDevice rubberAuto { get; } = new MonitorDevice("RubberAuto");
        public MonitorDevice rubberManual { get; } = new MonitorDevice("RubberManual");

        /// <summary>
        /// This is kept here because the base class's copy is private, and the upload handler needs
        /// the register title.
        /// </summary>
        private readonly string measurement;

        protected RubberControl(string stationName, string scaleType, string formula, string meteringStart, string dischargeStart,
            string middleCheck, string middleDischargeStart, string functionFlag, string measurement)
            : base(stationName, scaleType, formula, meteringStart, dischargeStart, middleCheck, middleDischargeStart, functionFlag, measurement)
        {
            this.measurement = measurement;
            H_RubberCall.Complete += () =>
            {
                Log("胶料叫料交握完成");
                CallComplete?.Invoke(ScaleType);
            };
            H_RubberUpLoad.Complete += () =>
            {
                // The int? divided by 100m gives a decimal?, and a failed read falls back to 0.
                // For example, a register value of 1234 becomes 12.34; a failed read still uploads
                // a record with weight 0.
                List<WeighingRecordModel> records = UploadRecord(handshake.ReadInt(this.measurement) / 100m ?? 0);
                Log("胶料上传");
                if (records != null) ScaleWeighingRecordBarcode?.Invoke(ScaleType, records);
            };
            rubberAuto.DeviceActionComplete += args =>
            {
                // Only "1" acts. A signal going back to "0" leaves AutoModel and the events
                // untouched.
                if (args.ToString() != "1") return;
                SystemClass.RealTimeValue.autoRubberNotify.AutoModel = true;
                AutoComplete?.Invoke(ScaleType);
            };
            rubberManual.DeviceActionComplete += args =>
            {
                if (args.ToString() != "1") return;
                SystemClass.RealTimeValue.autoRubberNotify.AutoModel = false;
                ManualComplete?.Invoke(ScaleType);
            };
        }

        /// <summary>
        /// 上传的称量记录（计量中或待排料的段的第一种物料，重量为磅秤计量值）
        /// </summary>
        protected abstract List<WeighingRecordModel> UploadRecord(decimal weighingValue);

        /// <summary>
        /// 计量下一段
        /// </summary>
        public void MeteringRun()
        {
            // "1" downloads the next section and starts metering. The returned success flag is
            // discarded here.
            MeteringFlag("1");
        }

        /// <summary>
        /// 磅秤排入中间桶
        /// </summary>
        public void DischargeRun()
        {
            // The discharge flag is held at "1" while metering, so writing "0" is what releases
            // the material.
            DischargeFlag("0");
        }

        /// <summary>
        /// 中间桶排入密炼机
        /// </summary>
        public void MiddleDischargeRun()
        {
            MiddleDischargeStartRun();
        }

        /// <summary>
        /// The base class first resets the PLC start bits. Clearing Start and Request then sets
        /// each handshake's done flag back to false, so a fresh pair of signals can complete again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            H_RubberCall.Start = false;
            H_RubberCall.Request = false;
            H_RubberUpLoad.Start = false;
            H_RubberUpLoad.Request = false;
        }
    }

    /// <summary>
    /// 两个 PLC 讯号（启动、请求）同为 ON 时完成一次；任一回到 OFF 后可再完成
    /// </summary>
    public class RubberHandshake
    {
        public event System.Action Complete;

        private bool start;
        private bool request;
        private bool done;

        public bool Start
        {
            get { return start; }
            set { start = value; Check(); }
        }

        public bool Request
        {
            get { return request; }
            set { request = value; Check(); }
        }

        /// <summary>
        /// This runs on every Start or Request set, and Complete fires synchronously inside that
        /// setter. For example, Start=true then Request=true fires once; setting Request=true again
        /// does nothing; Request=false re-arms the handshake; the next Request=true fires again.
        /// </summary>
        private void Check()
        {
            if (start && request)
            {
                if (done) return;
                done = true;
                Complete?.Invoke();
            }
            else
            {
                done = false;
            }
        }
    }
}
