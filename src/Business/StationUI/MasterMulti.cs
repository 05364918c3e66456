/*
 * Runs a multi-section, multi-material weighing station by overriding the PLC event hooks of
 * CustomTemplate. When the PLC runs, it loads the batch formula for the first queued work order
 * and raises a metering flag on each auto-discharge scale that has a section in DownloadFormula.
 * Scale reports for metering, discharge, middle check and middle-bucket discharge then move
 * section states kept in CurrentWorkOrder. Those states decide whether a scale holds, gets its
 * discharge flag, or joins a delayed middle-bucket discharge of the lowest unfinished section.
 * When all sections are complete, the batch result is saved and either the next batch starts or
 * the ready signal drops. FeedingSelectQueue, AutoScaleStep and the A-side light flags are the
 * state these handlers share.
 */
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.PropertyUI;
using Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 多段多料站
    /// </summary>
    public class MasterMulti : CustomTemplate
    {
        /// <summary>
        /// Shared log buffer. Each log point replaces it with a new ArrayList before writing, so
        /// entries never carry over between messages. The background workers in
        /// MainSacleMiddleDischarge build their own local list instead of using this field.
        /// </summary>
        private System.Collections.ArrayList arrLog = null;
        static MasterMulti()
        {
            // Points the default style key at CustomTemplate, so WPF applies the base template's
            // style instead of looking for one keyed to MasterMulti.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterMulti), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// 子方法构造器
        /// </summary>
        /// <param name="deviceService"></param>
        /// <param name="listRubberSectionFormulaModels"></param>
        protected override void ON_ChildConstructors(DeviceService.Device.DeviceService deviceService, List<SectionFormula> listRubberSectionFormulaModels)
        {
            // Passes construction straight through; this station adds no setup of its own.
            base.ON_ChildConstructors(deviceService, listRubberSectionFormulaModels);
        }

        /// <summary>
        /// 程式进行中
        /// </summary>
        protected override void ON_PLCRunning()
        {
            // The base handler runs before listWorkOrders is inspected.
            base.ON_PLCRunning();

            // Only the head of listWorkOrders is used. An empty list drops the system-ready signal
            // and leaves MState unchanged.
            if (listWorkOrders.Count > 0)
            {
                // A false result means no formula could be loaded for that line number; the
                // station then goes IDLE and drops ready instead of metering.
                bool isHaveFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);

                if (isHaveFormula)
                {
                    // A failed state update is only logged as a database error, and metering still
                    // starts.
                    try
                    {
                        ON_UpdateWorkOrderState(new WorkOrderModel()
                        {
                            OrderState = (int)WorkOrderStates.实绩录入,
                            WorkOrderNo = listWorkOrders[0].WorkOrderNo
                        });
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.数据库异常);
                    }

                    // MState becomes RUNNING whether or not BatchStartMetering found a scale to
                    // flag. When it found none, it has already called ON_SystemReadyOFF.
                    BatchStartMetering();

                    MState = RunningState.RUNNING;
                }
                else
                {
                    MState = RunningState.IDLE;
                    ON_SystemReadyOFF();
                }
            }
            else
            {
                ON_SystemReadyOFF();
            }
        }

        /// <summary>
        /// A呼叫讯号消失
        /// </summary>
        protected override void ON_ACallOFF()
        {
            // The A and B signal handlers below keep the base behaviour unchanged; this station
            // drives its own sequence only through CallA and the scale-completion hooks.
            base.ON_ACallOFF();
        }

        /// <summary>
        /// A呼叫讯号出现
        /// </summary>
        protected override void ON_ACallON()
        {
            base.ON_ACallON();
        }

        /// <summary>
        /// A排料讯号消失
        /// </summary>
        protected override void ON_ADischargeOFF()
        {
            base.ON_ADischargeOFF();
        }
        /// <summary>
        /// A排料讯号出现
        /// </summary>
        protected override void ON_ADischargeON()
        {
            base.ON_ADischargeON();
        }

        /// <summary>
        /// A排料确认讯号消失
        /// </summary>
        protected override void ON_ADischargeReadyOFF()
        {
            base.ON_ADischargeReadyOFF();
        }
        /// <summary>
        /// A排料确认讯号出现
        /// </summary>
        protected override void ON_ADischargeReadyON()
        {
            base.ON_ADischargeReadyON();
        }
        /// <summary>
        ///  A计量讯号消失
        /// </summary>
        protected override void ON_AMeteringOFF()
        {
            base.ON_AMeteringOFF();
        }
        /// <summary>
        /// A计量讯号出现
        /// </summary>
        protected override void ON_AMeteringON()
        {
            base.ON_AMeteringON();
        }

        /// <summary>
        /// B呼叫讯号消失
        /// </summary>
        protected override void ON_BCallOFF()
        {
            base.ON_BCallOFF();
        }

        /// <summary>
        /// B呼叫讯号出现
        /// </summary>
        protected override void ON_BCallON()
        {
            base.ON_BCallON();
        }

        /// <summary>
        /// B排料讯号消失
        /// </summary>
        protected override void ON_BDischargeOFF()
        {
            base.ON_BDischargeOFF();
        }
        /// <summary>
        /// B排料讯号出现
        /// </summary>
        protected override void ON_BDischargeON()
        {
            base.ON_BDischargeON();
        }


        /// <summary>
        /// B排料确认讯号消失
        /// </summary>
        protected override void ON_BDischargeReadyOFF()
        {
            base.ON_BDischargeReadyOFF();
        }
        /// <summary>
        /// B排料确认讯号出现
        /// </summary>
        protected override void ON_BDischargeReadyON()
        {
            base.ON_BDischargeReadyON();
        }
        /// <summary>
        ///  B计量讯号消失
        /// </summary>
        protected override void ON_BMeteringOFF()
        {
            base.ON_BMeteringOFF();
        }
        /// <summary>
        /// B计量讯号出现
        /// </summary>
        protected override void ON_BMeteringON()
        {
            base.ON_BMeteringON();
        }

        /// <summary>
        /// 呼叫 A 模式
        /// </summary>
        protected override void ON_CallA()
        {
            //CallA 模式，线上工单至少要有一笔
            if (strLineNo.Length > 0)
            {
                // A call is queued at most once per line number. If the first line number is
                // already in FeedingSelectQueue, this call is ignored.
                if (FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]) == false)
                {
                    int Step = 0;

                    // The call is queued only when MiddleDischargeJudge reports that every
                    // auto-discharge scale holding the lowest pending section is ready. Otherwise
                    // nothing is queued and the call is dropped. Step is not used here.
                    bool IsMiddleDischarge = MiddleDischargeJudge(out Step);

                    if (IsMiddleDischarge)
                    {
                        // The entry must be queued before MiddleStartDischarge runs. That method
                        // starts the bucket discharge only when FeedingSelectQueue is non-empty;
                        // otherwise it just logs and raises ADischargeReady.
                        FeedingSelectQueue.Add(new CallSelect() { LineNo = strLineNo[0] });
                        MiddleStartDischarge();
                    }
                }
            }
        }

        /// <summary>
        /// 呼叫 B 模式
        /// </summary>
        protected override void ON_CallB()
        {
            // CallB keeps the base behaviour; only CallA feeds FeedingSelectQueue here.
            base.ON_CallB();
        }

        /// <summary>
        /// 程式重置讯号进来
        /// </summary>
        protected override void ON_Reset()
        {
            base.ON_Reset();
        }

        /// <summary>
        /// 磅HMI计量完(单段)完成
        /// </summary>
        protected override void ON_ScaleMeteringComplete(string ScaleType)
        {
            try
            {
                base.ON_ScaleMeteringComplete(ScaleType);
                // ScaleType is matched against each scale's FormulaType string. If no scale
                // matches, nothing further happens.
                ScaleFormulaType scaleItem = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (scaleItem != null)
                {
                    // If a section of this scale is still in MiddleDischarge, the scale may not
                    // discharge yet. That section, and only the first one found, moves to
                    // MoreSectionDischargeWait, which MiddleDischargeJudge counts as ready.
                    SectionFormula itemSec = scaleItem.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                    if (itemSec != null)
                    {
                        itemSec.meteringState = MeteringState.MoreSectionDischargeWait;
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add(ScaleType + "中间桶有料,磅秤等待下料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站, ScaleType);
                    }
                    else
                    {
                        // No section is in middle discharge, so the reporting scale gets discharge
                        // flag "0". A ScaleType outside the three constants matches no case and
                        // writes nothing.
                        switch (ScaleType)
                        {
                            case ScaleFormulaTypeConsts.MAINSCALE:
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("多段主磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站, ScaleType);
                                HostScale.DischargeFlag("0");
                                break;
                            case ScaleFormulaTypeConsts.SECONDARYSCALE:
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("多段副磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站, ScaleType);
                                DeputyScale.DischargeFlag("0");
                                break;
                            case ScaleFormulaTypeConsts.LIQUIDSCALE:
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("多段液磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站, ScaleType);
                                LiquidScale.DischargeFlag("0");
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
            }
        }

        /// <summary>
        /// 磅HMI排料(单段)完成
        /// </summary>
        protected override void ON_ScaleDischargeComplete(string ScaleType)
        {
            // The base call sits outside the try block, so its exceptions are not caught here.
            base.ON_ScaleDischargeComplete(ScaleType);
            try
            {
                // After a scale finishes discharging, CheckWeighing starts on that same scale. The
                // log line records that this step fetches the middle bucket value and its
                // tolerance.
                switch (ScaleType)
                {
                    case ScaleFormulaTypeConsts.MAINSCALE:
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("主磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站, ScaleType);
                        HostScale.CheckWeighing();
                        break;

                    case ScaleFormulaTypeConsts.SECONDARYSCALE:
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("副磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站, ScaleType);
                        DeputyScale.CheckWeighing();
                        break;

                    case ScaleFormulaTypeConsts.LIQUIDSCALE:
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("液磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站, ScaleType);
                        LiquidScale.CheckWeighing();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
            }

        }

        /// <summary>
        /// 磅HMI质量检验(单段)完成
        /// </summary>
        protected override void ON_ScaleMiddleCheckComplete(string ScaleType)
        {
            base.ON_ScaleMiddleCheckComplete(ScaleType);

            try
            {
                ScaleFormulaType scaleItem = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                if (scaleItem != null)
                {
                    // If this scale still has a section in DownloadFormula, it gets metering flag
                    // "1" again. BatchStartMetering writes the same flag when a batch starts.
                    if (scaleItem.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.DownloadFormula).Count() > 0)
                    {
                        switch (ScaleType)
                        {
                            case ScaleFormulaTypeConsts.MAINSCALE:
                                HostScale.MeteringFlag("1");
                                break;

                            case ScaleFormulaTypeConsts.SECONDARYSCALE:
                                DeputyScale.MeteringFlag("1");
                                break;

                            case ScaleFormulaTypeConsts.LIQUIDSCALE:
                                LiquidScale.MeteringFlag("1");
                                break;
                        }
                    }
                }

                // Runs after every middle-check report, even when no scale matched ScaleType. The
                // bucket discharge starts as soon as the last scale in the current section is
                // ready and a call is queued.
                MiddleStartDischarge();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
            }
        }

        /// <summary>
        /// 中间桶排料判断
        /// </summary>
        /// <param name="Step">返回磅排料工段</param>
        /// <returns>各磅是否可以排料</returns>
        private bool MiddleDischargeJudge(out int Step)
        {
            // isSectionFlag stays true until the first pending section is found. isCanDischge
            // starts true, so with no auto-discharge scales, or with nothing pending, the result
            // is true with Step 0.
            bool isSectionFlag = true, isCanDischge = true;
            ScaleFormulaType item = null;

            int mSection = 0;
            try
            {
                //获取所有排料的工段带返回排料顺序集合，这个点关系到排料
                foreach (ScaleFormulaType scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    item = scaleFormulaType;
                    if (item.listSectionFormulas != null)
                    {
                        // The first loop finds mSection, the lowest Section number not yet
                        // MiddleDischargeComplete across all auto-discharge scales. Example: main
                        // pending {2,3}, secondary pending {1}, liquid all complete gives mSection
                        // = 1.
                        if (isSectionFlag)
                        {
                            if (item.listSectionFormulas.Where(sms => !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Count() > 0)
                            {
                                mSection = item.listSectionFormulas.Where(sms => !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Min(s => s.Section);
                                isSectionFlag = false;
                            }
                        }
                        else
                        {
                            if (item.listSectionFormulas.Where(sms => !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Count() > 0)
                            {
                                int nextSectionMax = item.listSectionFormulas.Where(sms => !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Min(s => s.Section);

                                if (nextSectionMax < mSection)
                                {
                                    mSection = nextSectionMax;
                                }
                            }
                        }
                    }
                }

                //不考虑跳工段
                if (!isSectionFlag)
                {
                    // Every scale that has a section numbered mSection must have it in
                    // MiddleDischarge or MoreSectionDischargeWait. Example: secondary section 1 in
                    // MiddleDischarge and main with no section 1 gives true and Step 1; secondary
                    // section 1 still in DownloadFormula gives false. Only the first section with
                    // that number is checked per scale.
                    foreach (ScaleFormulaType scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        item = scaleFormulaType;
                        if (item.listSectionFormulas != null)
                        {
                            SectionFormula sec = item.listSectionFormulas.Where(sec2 => sec2.Section == mSection).FirstOrDefault();
                            if (sec != null)
                            {
                                if (sec.meteringState != MeteringState.MiddleDischarge && sec.meteringState != MeteringState.MoreSectionDischargeWait)
                                {
                                    isCanDischge = false;
                                }
                            }
                        }
                    }
                }

                // Step is set on every path. When an exception occurs, the result is false and
                // Step holds whatever mSection had reached.
                Step = mSection;
                return isCanDischge;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
                Step = mSection;
                return false;
            }
        }

        /// <summary>
        /// 判断 中间桶排料 启动
        /// </summary>
        private void MiddleStartDischarge()
        {
            try
            {
                int Step = 0;

                // Nothing happens while any scale in the lowest pending section is not ready.
                bool IsMiddleDischarge = MiddleDischargeJudge(out Step);
                if (IsMiddleDischarge == true)
                {
                    // AutoScaleStep keeps the section being discharged.
                    // ON_ScaleMiddleDischargeComplete later compares it with each section's
                    // DischargeIndex to decide whether the stage has ended.
                    AutoScaleStep = Step;

                    //CallA  CallB 特征相似SELECT 一个呼叫队列 带入 feed料号
                    if (FeedingSelectQueue.Count > 0)
                    {
                        // A queued call is required to discharge. Without one, the section waits
                        // for ON_CallA, which queues a call and re-runs this check.
                        MainSacleMiddleDischarge(AutoScaleStep);
                    }
                    else
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("没有排料讯号");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站);

                        // The light flag is checked first so ON_ADischargeReadyON fires only when
                        // the signal is off.
                        if (SystemClass.RealTimeValue.lightsNotify.ADischargeReady == false)
                        {
                            ON_ADischargeReadyON();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
            }
        }

        /// <summary>
        /// 磅HMI排料启动
        /// </summary>
        /// <param name="Step">排料工段</param>
        private void MainSacleMiddleDischarge(int Step)
        {
            try
            {
                // Each auto-discharge scale that has a section numbered Step gets its own delayed
                // discharge start. Scales without that section are skipped.
                foreach (ScaleFormulaType scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    if (scaleFormulaType.listSectionFormulas != null)
                    {
                        SectionFormula itemSf = scaleFormulaType.listSectionFormulas.Where(sec => sec.Section == Step).FirstOrDefault();
                        if (itemSf != null)
                        {
                            switch (scaleFormulaType.FormulaType)
                            {
                                case ScaleFormulaTypeConsts.MAINSCALE://"1"
                                    // The worker sleeps for the section's Interval in seconds on a
                                    // pool thread. For example, Interval 3 gives 3000 ms.
                                    // RunWorkerAsync returns at once, so the delays for the three
                                    // scales run together and this method does not block.
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += (object send, DoWorkEventArgs args) =>
                                        {
                                            //Wait Interval * 1000 精度
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            System.Collections.ArrayList workerLog = new System.Collections.ArrayList();
                                            workerLog.Add("主磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.多段多料站);
                                            // The scale's real-time isMiddleDischarge flag is read
                                            // after the delay. A bucket discharge already running
                                            // on that scale is not started again.
                                            if (SystemClass.RealTimeValue.HostRealTimeValue.isMiddleDischarge == false)
                                            {
                                                HostScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };

                                        // The worker disposes itself once its work has finished.
                                        b.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                                        {
                                            b.Dispose();
                                        };

                                        b.RunWorkerAsync();
                                    }
                                    break;

                                case ScaleFormulaTypeConsts.SECONDARYSCALE://"2"
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += (object send, DoWorkEventArgs args) =>
                                        {
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            System.Collections.ArrayList workerLog = new System.Collections.ArrayList();
                                            workerLog.Add("副磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.多段多料站);
                                            if (SystemClass.RealTimeValue.DeputyRealTimeValue.isMiddleDischarge == false)
                                            {
                                                DeputyScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };

                                        b.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                                        {
                                            b.Dispose();
                                        };

                                        b.RunWorkerAsync();
                                    }
                                    break;

                                case ScaleFormulaTypeConsts.LIQUIDSCALE://"3"
                                    using (BackgroundWorker b = new BackgroundWorker())
                                    {
                                        b.DoWork += (object send, DoWorkEventArgs args) =>
                                        {
                                            System.Threading.Thread.Sleep(itemSf.Interval * 1000);
                                            System.Collections.ArrayList workerLog = new System.Collections.ArrayList();
                                            workerLog.Add("液磅中间桶排料启动");
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.多段多料站);
                                            if (SystemClass.RealTimeValue.LiquidRealTimeValue.isMiddleDischarge == false)
                                            {
                                                LiquidScale.MiddleDischargeStartRun();
                                            }
                                            args.Result = 0;
                                        };

                                        b.RunWorkerCompleted += (object send, RunWorkerCompletedEventArgs args) =>
                                        {
                                            b.Dispose();
                                        };

                                        b.RunWorkerAsync();
                                    }
                                    break;
                            }
                        }
                    }
                }

                // ADischarge is raised right after the workers are queued, before any of their
                // delays has elapsed. It is raised only if the light is off.
                if (SystemClass.RealTimeValue.lightsNotify.ADischarge == false)
                {
                    ON_ADischargeON();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
            }
        }

        /// <summary>
        /// 磅中间桶排料结束
        /// </summary>
        protected override void ON_ScaleMiddleDischargeComplete(string ScaleType)
        {
            base.ON_ScaleMiddleDischargeComplete(ScaleType);

            try
            {
                bool isBatchComplete = true;

                foreach (ScaleFormulaType scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    // The stage counts as complete when no auto-discharge scale has a section
                    // whose DischargeIndex equals AutoScaleStep and that is not yet
                    // MiddleDischargeComplete. One such section is enough to stop the search.
                    if (scaleFormulaType.listSectionFormulas.Where(sms => sms.DischargeIndex == AutoScaleStep && !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Count() > 0)
                    {
                        isBatchComplete = false;
                        break;
                    }
                }

                if (isBatchComplete)
                {
                    // Each light is switched off only if it is on, so the OFF handlers do not fire
                    // twice.
                    if (SystemClass.RealTimeValue.lightsNotify.ADischarge == true)
                    {
                        ON_ADischargeOFF();
                    }

                    if (SystemClass.RealTimeValue.lightsNotify.ADischargeReady == true)
                    {
                        ON_ADischargeReadyOFF();
                    }

                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站);

                    // The queue is cleared so the next section needs a fresh CallA before its
                    // bucket discharge can start. The PLC completion handshake then follows.
                    FeedingSelectQueue.Clear();
                    ON_DischargeCompleteRun();
                }
                // Runs whether or not the stage finished. With false, the batch-completion branch
                // is skipped and only the per-scale discharge flags are re-examined.
                ALLScaleDischargeComplete(isBatchComplete);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
            }
        }

        /// <summary>
        /// 全部磅排料完成
        /// </summary>
        /// <param name="isBatchComplete">每工段批号完成(中间桶排料完成)</param>
        private void ALLScaleDischargeComplete(bool isBatchComplete)
        {
            try
            {
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站);

                // recipeValues sums ActualValue over every formula detail of every section of each
                // auto-discharge scale. For example, details 10.5 and 4.5 on one scale and 20 on
                // another give 35. The loop stops at the first scale with an unfinished section,
                // so the sum is used only when all sections are complete.
                decimal recipeValues = 0;

                ScaleFormulaType item = null;

                foreach (ScaleFormulaType scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    item = scaleFormulaType;
                    if (item.listSectionFormulas.Where(sms => !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Count() > 0)
                    {
                        isBatchComplete = false;
                        break;
                    }

                    foreach (SectionFormula sf in item.listSectionFormulas)
                    {
                        recipeValues = recipeValues + sf.listFormulaDetails.Sum(av => av.ActualValue);
                    }
                }

                if (isBatchComplete)
                {
                    // The saved result carries the work order number, the current batch and the
                    // summed weight.
                    WorkOrderCompletionModel saveWorkOrderCompletion = new WorkOrderCompletionModel();
                    saveWorkOrderCompletion.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    saveWorkOrderCompletion.Batch = CurrentWorkOrder.CurrentBatch;
                    saveWorkOrderCompletion.BatchWeight = recipeValues;
                    AddWorkOrderCompletion(saveWorkOrderCompletion);

                    if (listWorkOrders.Count > 0)
                    {
                        try
                        {
                            // FinishBatchNum in the database is set to the current batch. A
                            // failure is logged as a database error and the local copy is still
                            // updated.
                            bool ret = b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel()
                            {
                                FinishBatchNum = CurrentWorkOrder.CurrentBatch,
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.数据库异常);
                        }

                        listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    }

                    // The order stops for this run once FinishBatch has reached CurrentBatch. Its
                    // state becomes 完成 if FinishBatch >= Batch or isComplete is set, otherwise
                    // 已下达. Example: Batch 10, FinishBatch 5, CurrentBatch 5, isComplete false
                    // gives 已下达. SystemResetOFF follows in either case.
                    if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                    {
                        try
                        {
                            bool ret = b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel()
                            {
                                OrderState = (CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ?
                                              (int)WorkOrderStates.完成 : CurrentWorkOrder.isComplete ?
                                              (int)WorkOrderStates.完成 : (int)WorkOrderStates.已下达),
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                            });
                        }
                        catch (Exception ex)
                        {
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.数据库异常);
                        }

                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("PC Ready 讯号 OFF 启动");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站);

                        SystemResetOFF();
                    }
                    else
                    {
                        // Otherwise the next batch's formula is loaded for the head order's line,
                        // and metering restarts. If no formula is found, nothing further happens
                        // here.
                        if (listWorkOrders.Count > 0)
                        {
                            bool isHaveFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            if (isHaveFormula)
                            {
                                BatchStartMetering();
                            }
                        }
                    }
                }
                else
                {
                    // A scale that still has a section in MoreSectionDischargeWait,
                    // MiddleDischarge or MiddleChecking is left alone. A scale with none of those
                    // but with a section in Discharge gets discharge flag "0" again.
                    foreach (ScaleFormulaType scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                    {
                        item = scaleFormulaType;
                        if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.MoreSectionDischargeWait || sms.meteringState == MeteringState.MiddleDischarge || sms.meteringState == MeteringState.MiddleChecking).Count() > 0)
                        {

                        }
                        else
                        {
                            if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Discharge).Count() > 0)
                            {
                                switch (item.FormulaType)
                                {
                                    case ScaleFormulaTypeConsts.MAINSCALE:
                                        HostScale.DischargeFlag("0");
                                        break;

                                    case ScaleFormulaTypeConsts.SECONDARYSCALE:
                                        DeputyScale.DischargeFlag("0");
                                        break;

                                    case ScaleFormulaTypeConsts.LIQUIDSCALE:
                                        LiquidScale.DischargeFlag("0");
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.功能模块异常);
            }
        }

        /// <summary>
        /// 配方单笔完成
        /// 1寄出Dicharge Complete讯号(27/28/29中的一个Tag)给PLC
        /// 2从PLC收到呼叫讯号A(B呼叫讯号之后)
        /// </summary>
        protected override void ON_DischargeCompleteRun()
        {
            // Called by ON_ScaleMiddleDischargeComplete when a discharge stage ends, after the
            // queue has been cleared.
            base.ON_DischargeCompleteRun();
        }

        /// <summary>
        /// 某一配方单笔完成
        /// 1寄出Remote Dicharge Complete讯号(24)给PLC
        /// </summary>
        protected override void ON_RemoteDischargeCompleteRun()
        {
            base.ON_RemoteDischargeCompleteRun();
        }

        /// <summary>
        /// 系统 Ready OFF 讯号
        /// 当注入机可以放胶时发出讯号，结束计量
        /// </summary>
        protected override void ON_SystemReadyOFF()
        {
            // Called from ON_PLCRunning when there is no order or formula, and from
            // BatchStartMetering when no scale was flagged.
            base.ON_SystemReadyOFF();
        }

        /// <summary>
        /// 更新工单批次 OnBatch
        /// </summary>
        protected override void ON_UpdateWorkBatch()
        {
            base.ON_UpdateWorkBatch();
        }

        /// <summary>
        /// 更新工单状态
        /// </summary>
        protected override void ON_UpdateWorkOrderState(WorkOrderModel workOrderModel)
        {
            base.ON_UpdateWorkOrderState(workOrderModel);
        }

        /// <summary>
        /// 获取工作顺序.
        /// </summary>
        protected override void GetWorkOrder(string[] strLineNo)
        {
            base.GetWorkOrder(strLineNo);
        }

        /// <summary>
        /// 更新当前批次配方
        /// </summary>
        /// <param name="LineNo"></param>
        protected override bool UpdateCurrentBatchFormula(string LineNo)
        {
            // Used by ON_PLCRunning and ALLScaleDischargeComplete. The result decides whether
            // BatchStartMetering runs.
            return base.UpdateCurrentBatchFormula(LineNo);
        }

        /// <summary>
        /// 加载胶料当前批次配方
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        protected override bool UpdateCurrentBatchRubberFormula(string WorkOrderNo)
        {
            return base.UpdateCurrentBatchRubberFormula(WorkOrderNo);
        }

        /// <summary>
        /// 设置工单制程
        /// </summary>
        /// <param name="WorkderOrderNo"></param>
        protected override bool UpdateWorkerProcess(string WorkderOrderNo)
        {
            return base.UpdateWorkerProcess(WorkderOrderNo);
        }

        /// <summary>
        /// 添加完工实绩
        /// </summary>
        /// <param name="workOrderCompletionModel"></param>
        protected override void AddWorkOrderCompletion(WorkOrderCompletionModel workOrderCompletionModel)
        {
            // Called by ALLScaleDischargeComplete with the summed batch weight.
            base.AddWorkOrderCompletion(workOrderCompletionModel);
        }

        #region 称料功能
        /// <summary>
        /// 指定的工单更新配方
        /// </summary>
        /// <param name="strWorkOrderNO"></param>
        /// <returns></returns>
        public override bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            return base.UpdateFormulaDetail(strWorkOrderNO);
        }

        /// <summary>
        /// 工单指定批次处理
        /// </summary>
        /// <param name="strWorkOrderNO"></param>
        /// <param name="Batch"></param>
        /// <param name="isComplete"></param>
        /// <returns></returns>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            return base.UpdateWorkOrderBatch(strWorkOrderNO, Batch, isComplete);
        }

        /// <summary>
        /// 多料站启动计量
        /// </summary>
        protected virtual void BatchStartMetering()
        {
            // ret records whether any scale received a metering flag.
            bool ret = false;
            foreach (ScaleFormulaType scaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
            {
                if (scaleFormulaType.listSectionFormulas != null)
                {
                    // Only scales with a section in DownloadFormula get metering flag "1". A
                    // FormulaType outside the three constants leaves ret unchanged.
                    if (scaleFormulaType.listSectionFormulas.Where(ms => ms.meteringState == MeteringState.DownloadFormula).Count() > 0)
                    {
                        switch (scaleFormulaType.FormulaType)
                        {
                            case ScaleFormulaTypeConsts.MAINSCALE:
                                ret = true;
                                HostScale.MeteringFlag("1");
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("Write 主磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站);
                                break;

                            case ScaleFormulaTypeConsts.SECONDARYSCALE:
                                ret = true;
                                DeputyScale.MeteringFlag("1");
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("Write 副磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站);
                                break;

                            case ScaleFormulaTypeConsts.LIQUIDSCALE:
                                ret = true;
                                LiquidScale.MeteringFlag("1");
                                arrLog = new System.Collections.ArrayList();
                                arrLog.Add("Write 液磅计量旗标 1(通知PLC下载新的配方)");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.多段多料站);

                                break;
                        }
                    }
                }
            }
            // If no scale was flagged, for example because no auto-discharge scale had a
            // downloaded formula, the ready signal is dropped instead of waiting for metering.
            if (!ret)
            {
                ON_SystemReadyOFF();
            }
        }

        #endregion
    }
}
