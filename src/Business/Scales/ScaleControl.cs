/*
 * Serves as the base for every scale type. It turns a metering flag into a formula download plus
 * PLC start bits, and turns PLC completion codes into section-state changes and events.
 * MeteringFlag asks the derived StartSection for the next section, packs each conduit's four
 * setpoints into a five-word block, writes the blocks to the formula group, holds the discharge
 * flag at 1 and then sets the metering start bit. When the handshake reports a completion code,
 * the handler reads back any values, clears the matching start bit, calls the derived hook,
 * updates the shared real-time values of the main, deputy or liquid scale, logs and raises the
 * event. The derived class changes section state before the PLC confirms the download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.PropertyUI;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// 一个磅秤的控制（主磅、副磅、液磅、胶料磅共用）：计量旗标时把当前段的配方写入 PLC 配方区并启动计量；
    /// PLC 以功能号报告计量、排料、中间桶检测、中间桶排料完成，此处更新段的称量进程后引发对应事件。
    /// 段的挑选与进程由各型号（段配方的两种模型）实现。
    /// </summary>
    public abstract class ScaleControl
    {
        public delegate void ScaleEventArgs(string ScaleType);
        public delegate void WeighingRecordEventArgs(string ScaleType, List<WeighingRecordModel> listWeighingRecordModels);

        /// <summary>
        /// 计量完成（实际值已写入段配方）
        /// </summary>
        public event ScaleEventArgs MeteringComplete;
        /// <summary>
        /// 磅秤排料完成
        /// </summary>
        public event ScaleEventArgs DischargeComplete;
        /// <summary>
        /// 中间桶检测（校磅）完成
        /// </summary>
        public event ScaleEventArgs MiddleCheckComplete;
        /// <summary>
        /// 中间桶排料完成
        /// </summary>
        public event ScaleEventArgs MiddleDischargeComplete;
        /// <summary>
        /// 计量旗标已写入 PLC（参数：计量或停止）
        /// </summary>
        public event Action<bool> MeteringFlagComplete;
        /// <summary>
        /// 计量完成后的称量记录
        /// </summary>
        public event WeighingRecordEventArgs WeighingRecord;

        /// <summary>
        /// 0 胶料磅、1 主磅、2 副磅、3 液磅
        /// </summary>
        protected readonly string ScaleType;
        /// <summary>
        /// This is shared with derived classes; RubberControl reads the measurement register
        /// through it.
        /// </summary>
        protected readonly ScaleHandshake handshake;
        /// <summary>
        /// This is a group name, used with WriteWords and ReadWords. The other four strings are
        /// device titles of single PLC points.
        /// </summary>
        private readonly string formula;
        private readonly string meteringStart;
        private readonly string dischargeStart;
        private readonly string middleCheck;
        private readonly string middleDischargeStart;
        private readonly string measurement;
        /// <summary>
        /// This is replaced on every Log call and holds only the latest message.
        /// </summary>
        protected ArrayList arrLog;

        protected ScaleControl(string stationName, string scaleType, string formula, string meteringStart, string dischargeStart,
            string middleCheck, string middleDischargeStart, string functionFlag, string measurement)
        {
            ScaleType = scaleType;
            this.formula = formula;
            this.meteringStart = meteringStart;
            this.dischargeStart = dischargeStart;
            this.middleCheck = middleCheck;
            this.middleDischargeStart = middleDischargeStart;
            this.measurement = measurement;
            // Creating the handshake subscribes it to the function-flag register. If the station
            // name is not in the device list, every later write returns false and no completion
            // codes arrive.
            handshake = new ScaleHandshake(stationName, functionFlag);
            handshake.FunctionComplete += Handshake_FunctionComplete;
        }

        /// <summary>
        /// 本磅的实时值（胶料磅为 null）
        /// </summary>
        protected ScaleRealTimeValueNotify RealTime
        {
            get
            {
                // Type "0" (the rubber scale) and any unknown type give null, so every RealTime
                // update below is skipped for them.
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
        /// 取下一段配方开始计量：返回各管道的 {设定值, 落差, 慢速, 停止值}；没有待计量的段时为 null
        /// </summary>
        protected abstract List<decimal[]> StartSection();

        /// <summary>
        /// 计量中的段已计量完成：写入各管道实际值，段进入排料；返回称量记录
        /// </summary>
        protected abstract List<WeighingRecordModel> SectionMetered(decimal[] actualValues);

        /// <summary>
        /// 中间桶检测完成（中间桶重量）
        /// </summary>
        protected virtual void MiddleChecked(decimal middleValue)
        {
        }

        /// <summary>
        /// 中间桶排料完成
        /// </summary>
        protected virtual void MiddleDischarged()
        {
        }

        /// <summary>
        /// 磅秤排料完成
        /// </summary>
        protected virtual void Discharged()
        {
        }

        /// <summary>
        /// 计量旗标："1" 时先下载下一段配方再启动计量，没有待计量的段则不启动；其它值停止计量
        /// </summary>
        public bool MeteringFlag(string value)
        {
            try
            {
                // Any value other than "1" is a stop request: it skips the download and only
                // writes "0" to the metering start bit.
                bool metering = value == "1";
                if (metering)
                {
                    // The derived class has already marked the returned section as Metering before
                    // anything is written to the PLC.
                    List<decimal[]> conduits = StartSection();
                    if (conduits == null)
                    {
                        Log("没有待计量的段，不启动计量");
                        return false;
                    }
                    // Five words are reserved per conduit, and the fifth, where the PLC writes the
                    // actual value, is sent as 0. For example, 3 conduits give 15 words: words 0
                    // to 3 hold conduit 0's setpoints, word 4 is 0, and words 5 to 8 hold conduit
                    // 1's.
                    int[] words = new int[conduits.Count * ScaleHandshake.ConduitWords];
                    for (int i = 0; i < conduits.Count; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            // Each setpoint is sent as kg times 100, clamped to 0 to 65535. For
                            // example, 12.34 becomes 1234, and 700 becomes 65535.
                            words[i * ScaleHandshake.ConduitWords + j] = ScaleHandshake.ToWord(conduits[i][j]);
                        }
                    }
                    // On a failed download the metering bit is never set, so the PLC does not
                    // start on a partial formula.
                    if (!handshake.WriteWords(formula, words))
                    {
                        Log("配方下载失败");
                        return false;
                    }
                    Log("配方已下载，启动计量");
                    // 排料旗标 1：计量完成后保持，待写 0 才排料
                    handshake.Write(dischargeStart, "1");
                }
                // The result of the discharge-flag write above is ignored; only this write decides
                // the return value.
                bool written = handshake.Write(meteringStart, metering ? "1" : "0");
                if (written)
                {
                    if (metering && RealTime != null) RealTime.isSuction = true;
                    MeteringFlagComplete?.Invoke(metering);
                }
                return written;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as a failed write.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Scale);
                return false;
            }
        }

        /// <summary>
        /// 排料旗标写入 PLC：计量时为 1（保持），写 0 则 PLC 把计量好的料排出
        /// </summary>
        public bool DischargeFlag(string value)
        {
            bool written = handshake.Write(dischargeStart, value);
            // isDischarge becomes true only for "0"; writing "1" clears it.
            if (written && RealTime != null) RealTime.isDischarge = value == "0";
            return written;
        }

        /// <summary>
        /// 中间桶检测（取中间桶重量与允差）
        /// </summary>
        public bool CheckWeighing()
        {
            // The PLC answers with code 3, and the handler then clears this bit.
            return handshake.Write(middleCheck, "1");
        }

        /// <summary>
        /// 中间桶排料
        /// </summary>
        public bool MiddleDischargeStartRun()
        {
            bool written = handshake.Write(middleDischargeStart, "1");
            if (written && RealTime != null) RealTime.isMiddleDischarge = true;
            return written;
        }

        /// <summary>
        /// 复位：清除各启动位、保持排料旗标（对象仍可再用）
        /// </summary>
        public virtual void Dispose()
        {
            // Each write retries for about 5 seconds when the PLC does not answer, so a reset
            // against an unreachable PLC can take about 20 seconds.
            handshake.Write(meteringStart, "0");
            handshake.Write(dischargeStart, "1");
            handshake.Write(middleCheck, "0");
            handshake.Write(middleDischargeStart, "0");
            if (RealTime != null)
            {
                RealTime.isSuction = false;
                RealTime.isDischarge = false;
                RealTime.isMiddleDischarge = false;
            }
        }

        /// <summary>
        /// This is raised from the handshake's watch callback. The function register is reset to 0
        /// after this returns, even when an exception is caught here.
        /// </summary>
        private void Handshake_FunctionComplete(int Code)
        {
            try
            {
                switch (Code)
                {
                    case ScaleHandshake.MeteringDone:
                        // The full 60-word area is always read, giving 12 actual values however
                        // many conduits were downloaded. The actual value is the fifth word of
                        // each block. For example, words[4]=1234 gives 12.34 for conduit 0, and
                        // words[9] gives conduit 1's value.
                        int[] words = handshake.ReadWords(formula, 60);
                        if (words == null) return;
                        decimal[] actualValues = Enumerable.Range(0, words.Length / ScaleHandshake.ConduitWords)
                            .Select(i => words[i * ScaleHandshake.ConduitWords + 4] / 100m).ToArray();
                        // The metering bit is cleared before the derived class moves the section
                        // to Discharge.
                        handshake.Write(meteringStart, "0");
                        List<WeighingRecordModel> records = SectionMetered(actualValues);
                        if (RealTime != null)
                        {
                            // This total builds up across sections until a middle-bucket discharge
                            // sets it back to 0.
                            RealTime.TotalMeteringValue += actualValues.Sum();
                        }
                        Log("计量完成");
                        // Records are reported only when there are some, but MeteringComplete is
                        // raised even when no section was metering.
                        if (records != null && records.Count > 0) WeighingRecord?.Invoke(ScaleType, records);
                        MeteringComplete?.Invoke(ScaleType);
                        break;
                    case ScaleHandshake.DischargeDone:
                        if (RealTime != null)
                        {
                            RealTime.isSuction = false;
                            RealTime.isDischarge = false;
                        }
                        Discharged();
                        Log("排料完成");
                        DischargeComplete?.Invoke(ScaleType);
                        break;
                    case ScaleHandshake.MiddleCheckDone:
                        // A failed read leaves MiddleScaleValue unchanged and passes 0 to the
                        // derived hook.
                        int? middle = handshake.ReadInt(measurement);
                        handshake.Write(middleCheck, "0");
                        if (RealTime != null && middle != null) RealTime.MiddleScaleValue = middle.Value / 100m;
                        MiddleChecked(middle == null ? 0 : middle.Value / 100m);
                        Log("中间桶检测完成");
                        MiddleCheckComplete?.Invoke(ScaleType);
                        break;
                    case ScaleHandshake.MiddleDischargeDone:
                        handshake.Write(middleDischargeStart, "0");
                        if (RealTime != null)
                        {
                            RealTime.isMiddleDischarge = false;
                            RealTime.TotalMeteringValue = 0;
                        }
                        MiddleDischarged();
                        Log("中间桶排料完成");
                        MiddleDischargeComplete?.Invoke(ScaleType);
                        break;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Scale);
            }
        }

        protected void Log(string message)
        {
            // A fresh list is built per message, so each log call writes exactly one line.
            arrLog = new ArrayList();
            arrLog.Add(message);
            global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Scale, ScaleType);
        }
    }
}
