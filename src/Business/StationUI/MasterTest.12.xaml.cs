/*
 * Closes out discharge at the weighing station. It checks the metering state of each
 * auto-discharge scale formula in the current work order and sums actual values into a batch
 * weight. It then records the batch, updates finish counts and order state, and finally rearms the
 * scales for the next batch, starts the next line cycle, or drops the ready signal.
 * SectionDischargeComplete, SectionMoreLineDischargeComplete and MiddleDischargeComplete decide
 * whether a batch or section is finished, then call ALLScaleDischargeComplete, which branches on
 * machine type and may hand off to MoreLineDischargeComplete. All of them read and change
 * CurrentWorkOrder, listWorkOrders, FeedingSelectQueue, AutoScaleStep and arrLog in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AutoWeighingSystem.Business.StationUI.LeftControl;
using AutoWeighingSystem.Business.StationUI.MiddleControl;
using AutoWeighingSystem.Business.StationUI.RightControl;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using AutoWeighingSystem.Business.DlgProgress;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.Common.Hardwave;
using DeviceFactory;
using DeviceInterface;
using ToolsClass;
using AutoScale.Model.AWS;
using AutoScale.Model;
using AutoScale.BLL.AWS;
using AutoScale.BLL;
using AutoScale.Common;
using Common;
using System.Threading;
using AutoWeighingSystem.Business.Common.CTS;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的互動邏輯
    /// </summary>
    public partial class MasterTest : UserControl
    {
        /// <summary>
        /// 自動程序
        /// </summary>
        #region 自动程序相关

        /// <summary>
        /// 段排料完成
        /// </summary>
        private void SectionDischargeComplete()
        {
            // Any exception from the scan or the completion steps is logged and swallowed, so a
            // failure part way leaves the later steps, such as the handshake pulse, undone.
            try
            {
                // 多段类型生产，当多段排料完成后进入排料完成流程              
                Dictionary<string, bool> d = new Dictionary<string, bool>();
                // Collects the actual values of the first section of every auto-discharge formula,
                // whether or not that section has finished; the total is only used once every
                // scale has finished. Example: main 120.5 plus liquid 30 gives 150.5.
                decimal batchWeight = 0;
                // Only formulas set to automatic discharge count; a FormulaType other than "1",
                // "2" or "3" falls through the switch and adds neither weight nor a flag.
                foreach (ScaleFormulaType st in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    // d ends up with at most one flag per scale type, and a scale counts as
                    // finished only when its first section reports DischargeComplete.
                    switch (st.FormulaType)
                    {
                        // Only the first section is examined; any further sections of the main
                        // formula add no weight and no flag.
                        case "1":   // 主磅配方
                            // 目前多段排料只应用于多线类型生产，因此主磅配方只有一段，即第1段
                            SectionFormula item = st.listSectionFormulas.FirstOrDefault();
                            // A formula with no sections gets a false flag, which blocks
                            // completion of the whole batch.
                            if (item != null)
                            {
                                // Weight is added before the duplicate check, so a second formula
                                // of the same type still adds its weight even though its flag is
                                // ignored.
                                batchWeight += item.listFormulaDetails.Sum(av => av.ActualValue);

                                if (item.meteringState == MeteringState.DischargeComplete)
                                {
                                    // The ContainsKey guard keeps the first formula of each type
                                    // as the one that decides; a later formula of the same type
                                    // cannot change the flag.
                                    if (!d.ContainsKey("1"))
                                        d.Add("1", true);
                                }
                                else
                                {
                                    if (!d.ContainsKey("1"))
                                        d.Add("1", false);
                                }
                            }
                            else
                            {
                                if (!d.ContainsKey("1"))
                                    d.Add("1", false);
                            }
                            break;
                        // The auxiliary and liquid cases repeat the main-scale logic under the
                        // keys "2" and "3".
                        case "2":   // 副磅配方
                            // 目前多段排料只应用于多线类型生产，因此副磅配方只有一段，即第1段
                            item = st.listSectionFormulas.FirstOrDefault();
                            if (item != null)
                            {
                                batchWeight += item.listFormulaDetails.Sum(av => av.ActualValue);

                                if (item.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!d.ContainsKey("2"))
                                        d.Add("2", true);
                                }
                                else
                                {
                                    if (!d.ContainsKey("2"))
                                        d.Add("2", false);
                                }
                            }
                            else
                            {
                                if (!d.ContainsKey("2"))
                                    d.Add("2", false);
                            }
                            break;
                        case "3":   // 液磅配方
                            // 目前多段排料只应用于多线类型生产，因此液磅配方只有一段，即第1段
                            item = st.listSectionFormulas.FirstOrDefault();
                            if (item != null)
                            {
                                batchWeight += item.listFormulaDetails.Sum(av => av.ActualValue);

                                if (item.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!d.ContainsKey("3"))
                                        d.Add("3", true);
                                }
                                else
                                {
                                    if (!d.ContainsKey("3"))
                                        d.Add("3", false);
                                }
                            }
                            else
                            {
                                if (!d.ContainsKey("3"))
                                    d.Add("3", false);
                            }
                            break;
                    }
                }

                // 判断标识字典中是否存在False元素
                if (d.Count != 0)
                {
                    // The batch counts as discharged only when no flag is false. Example: {"1":
                    // true, "3": false} waits, while {"1": true, "3": true} proceeds. An empty
                    // dictionary, meaning no auto-discharge formula of types 1 to 3, never
                    // proceeds.
                    if (d.Values.Where(b => !b).Count() == 0)
                    {
                        // 完成配方排料时，进入排料完成交握流程
                        ADischargeOFF();

                        WorkOrderCompletionModel model = new WorkOrderCompletionModel();
                        model.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                        model.Batch = CurrentWorkOrder.CurrentBatch;
                        model.BatchWeight = batchWeight;
                        this.AddWorkOrderCompletion(model);     // 新增生产资讯完成履历表
                        // The order here is: A discharge off, then the completion record, then the
                        // batch and order bookkeeping, and only after that the local
                        // discharge-complete handshake pulse. Passing true affects only machine
                        // type "2", which rechecks every section itself.
                        ALLScaleDischargeComplete(true);
                        this.DischargeCompleteRun();
                    }
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 多线多段类型排料完成
        /// </summary>
        private void SectionMoreLineDischargeComplete()
        {
            // Runs the same per-scale completion scan as SectionDischargeComplete, but sums no
            // weight and writes no completion record; which handshake runs depends on the line at
            // the head of FeedingSelectQueue.
            try
            {
                // 多线多段排料完成，当所有主料排料完成后进入排料完成流程
                // 在进入段排料完成流程的根据生产线上工单，判断下一可排的段是否是主生产线的料，
                //      若是则维持系统备妥讯号
                //      不是则清除系统备妥讯号

                // 多段类型生产，当多段排料完成后进入排料完成流程              
                Dictionary<string, bool> d = new Dictionary<string, bool>();
                // As above, the first formula of each scale type decides its flag, and a formula
                // with no sections blocks completion.
                foreach (ScaleFormulaType st in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    switch (st.FormulaType)
                    {
                        case "1":   // 主磅配方
                            // 目前多段排料只应用于多线类型生产，因此主磅配方只有一段，即第1段
                            SectionFormula item = st.listSectionFormulas.FirstOrDefault();
                            if (item != null)
                            {
                                if (item.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!d.ContainsKey("1"))
                                        d.Add("1", true);
                                }
                                else
                                {
                                    if (!d.ContainsKey("1"))
                                        d.Add("1", false);
                                }
                            }
                            else
                            {
                                if (!d.ContainsKey("1"))
                                    d.Add("1", false);
                            }
                            break;
                        case "2":   // 副磅配方
                            // 目前多段排料只应用于多线类型生产，因此副磅配方只有一段，即第1段
                            item = st.listSectionFormulas.FirstOrDefault();
                            if (item != null)
                            {
                                if (item.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!d.ContainsKey("2"))
                                        d.Add("2", true);
                                }
                                else
                                {
                                    if (!d.ContainsKey("2"))
                                        d.Add("2", false);
                                }
                            }
                            else
                            {
                                if (!d.ContainsKey("2"))
                                    d.Add("2", false);
                            }
                            break;
                        case "3":   // 液磅配方
                            // 目前多段排料只应用于多线类型生产，因此液磅配方只有一段，即第1段
                            item = st.listSectionFormulas.FirstOrDefault();
                            if (item != null)
                            {
                                if (item.meteringState == MeteringState.DischargeComplete)
                                {
                                    if (!d.ContainsKey("3"))
                                        d.Add("3", true);
                                }
                                else
                                {
                                    if (!d.ContainsKey("3"))
                                        d.Add("3", false);
                                }
                            }
                            else
                            {
                                if (!d.ContainsKey("3"))
                                    d.Add("3", false);
                            }
                            break;
                    }
                }

                // 判断标识字典中是否存在False元素
                if (d.Count != 0)
                {
                    // Nothing happens unless every flag is true, FeedingSelectQueue has an entry
                    // and strLineNo holds more than one line number; with a single line number the
                    // method does nothing even after discharge.
                    if (d.Values.Where(b => !b).Count() == 0)
                    {
                        // 完成配方排料时
                        if (FeedingSelectQueue.Count > 0 && strLineNo.Length > 1)
                        {
                            // 更新副线生产资讯
                            WorkOrder wo = listWorkOrders.Where(ln => ln.LineNo == CurrentWorkOrder.LineNo).FirstOrDefault();
                            // Copies the batch counter into the listed work order whose LineNo
                            // matches the current order; if no order matches, the copy is skipped.
                            if (wo != null)
                                wo.CurrentBatch = CurrentWorkOrder.CurrentBatch;

                            // 若该段配方属于主生产线的料
                            // 进入排料完成交握流程
                            if (FeedingSelectQueue[0].LineNo == strLineNo[0])
                            {
                                // 2016.09.28 2016.10.21
                                // 当主线当前配方排料完成时，关闭前端配方记录画面电子围封显示
                                RealTimeValue.currentMeteringNotify.MeteringState = false;
                                // Clearing the metering flag and the production line number resets
                                // what the front-end formula screen shows before the signals drop.
                                RealTimeValue.currentProductionNotify.LineNo = "";

                                // This branch is taken when the queue head's line is strLineNo[0]:
                                // the A discharge and A ready signals go off before the local
                                // handshake pulse.
                                this.ADischargeOFF();
                                this.DischargeReadyOFF();       // 维持系统备妥讯号OFF

                                this.DischargeCompleteRun();
                            }
                            else
                            {
                                // 2016.09.28 2016.10.21
                                // 当副线当前配方排料完成时，关闭前端配方记录画面电子围封显示
                                RealTimeValue.currentMeteringNotify.MeteringState = false;
                                RealTimeValue.currentProductionNotify.LineNo = "";
                                
                                // For any other line, the same screen reset is followed by the
                                // B-side discharge and ready signals and the remote handshake
                                // instead of the local one.
                                this.BDischargeOFF();
                                this.DischargeBReadyOFF();      // 维持系统备妥讯号OFF

                                this.RemoteDischargeCompleteRun();
                            }
                            // Runs for both sides with true, so the batch bookkeeping always
                            // follows whichever handshake was sent.
                            ALLScaleDischargeComplete(true);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// Starts a check weighing on the one scale named by scaleType ("1" main, "2" auxiliary,
        /// "3" liquid), logging first; any other value does nothing.
        /// </summary>
        private void MoreSectionDischargeComplete(string scaleType)
        {
            try
            {
                switch (scaleType)
                {
                    case "1":
                        // arrLog is a shared field that is replaced with a new list before each
                        // log write, so entries from earlier writes are not written again.
                        arrLog = new ArrayList();
                        arrLog.Add("主磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                        // 主磅校磅
                        HostScale.CheckWeighing();
                        break;
                    
                    case "2":
                        arrLog = new ArrayList();
                        arrLog.Add("副磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                        // 副磅校磅
                        DeputyScale.CheckWeighing();
                        break;
                    
                    case "3":
                        arrLog = new ArrayList();
                        arrLog.Add("液磅开始校磅，获取中间桶以及中间桶允差值");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                        // 液磅校磅
                        LiquidScale.CheckWeighing();
                        break;
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 中间桶主料开始排料
        /// </summary>
        private void MiddleStartDischarge()
        {
            try
            {
                // Only a true result starts discharge; the out argument always assigns
                // AutoScaleStep, and both the section lookup below and MiddleDischargeComplete
                // rely on it.
                if (this.ISWaitFeeding(out AutoScaleStep))
                {
                    // When FeedingSelectQueue is empty, the method only logs a missing discharge
                    // signal and turns nothing on.
                    if (this.FeedingSelectQueue.Count > 0)
                    {
                        // 根据当前段备料排料
                        foreach (ScaleFormulaType staf in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                        {
                            if (staf.listSectionFormulas != null)
                            {
                                // Only scales whose formula has a section numbered AutoScaleStep
                                // are started; a scale with no such section sits this section out.
                                SectionFormula itemSf = staf.listSectionFormulas.Where(sec => sec.Section == AutoScaleStep).FirstOrDefault();
                                if (itemSf != null)
                                {
                                    switch (staf.FormulaType)
                                    {
                                        case "1":
                                            // MiddleCall runs on a BackgroundWorker, so the device
                                            // call does not block this thread; the completion
                                            // handler is empty, so nothing here waits on or checks
                                            // its result.
                                            BackgroundWorker dischargeStartT = new BackgroundWorker();
                                            try
                                            {
                                                dischargeStartT.DoWork += delegate
                                                {
                                                    // 主磅配方
                                                    HostScale.MiddleCall("0");
                                                };
                                                dischargeStartT.RunWorkerCompleted += delegate
                                                {
                                                };
                                                dischargeStartT.RunWorkerAsync();
                                            }
                                            finally
                                            {
                                                if (dischargeStartT != null)
                                                {
                                                    dischargeStartT.Dispose();
                                                }
                                            }
                                            break;
                                        case "2":
                                            // The auxiliary scale starts the same way, and the
                                            // liquid scale below does too.
                                            BackgroundWorker dischargeStartN = new BackgroundWorker();
                                            try
                                            {
                                                dischargeStartN.DoWork += delegate
                                                {
                                                    // 副磅配方
                                                    DeputyScale.MiddleCall("0");
                                                };
                                                dischargeStartN.RunWorkerCompleted += delegate
                                                {
                                                };
                                                dischargeStartN.RunWorkerAsync();
                                            }
                                            finally
                                            {
                                                if (dischargeStartN != null)
                                                {
                                                    dischargeStartN.Dispose();
                                                }
                                            }
                                            break;
                                        case "3":
                                            BackgroundWorker dischargeStartY = new BackgroundWorker();
                                            try
                                            {
                                                dischargeStartY.DoWork += delegate
                                                {
                                                    // 液磅配方
                                                    LiquidScale.MiddleCall("0");
                                                };
                                                dischargeStartY.RunWorkerCompleted += delegate
                                                {
                                                };
                                                dischargeStartY.RunWorkerAsync();
                                            }
                                            finally
                                            {
                                                if (dischargeStartY != null)
                                                {
                                                    dischargeStartY.Dispose();
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        // The A discharge signal goes on once after the loop, even if no scale
                        // matched the section, as long as the queue is not empty.
                        this.ADischargeON();
                    }
                    else
                    {
                        arrLog = new ArrayList();
                        arrLog.Add("没有排料讯号");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                    }
                }
                else
                {
                    // 当没有排料请求时，不再重复进入这一Method
                }                
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 中间桶配料完成
        /// </summary>
        private void MiddleDischargeComplete()
        {
            try
            {
                #region 判断该段是否完成排料

                // The section is done when no auto-discharge formula has a section at
                // AutoScaleStep in any state other than MiddleDischargeComplete; if no formula has
                // a section at that step, it also counts as done. Example: main at
                // MiddleDischargeComplete with liquid still at MiddleDischarge gives false.
                bool sMDComplete = true;
                foreach (ScaleFormulaType st in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    // One unfinished scale is enough to keep the section open, so the loop stops
                    // at the first one.
                    if (st.listSectionFormulas.Where(sms => sms.Section == AutoScaleStep && sms.meteringState != MeteringState.MiddleDischargeComplete).Count() > 0)
                    {
                        sMDComplete = false;
                        break;
                    }
                }

                #endregion

                if (sMDComplete)
                {
                    ADischargeOFF();

                    arrLog = new ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);

                    //每段排料结束后执行相应proc
                    FirstProcessConfirmation(AutoScaleStep, "IN1");
                    UpdateProcessState(AutoScaleStep, "IN1");
                    LastProcessConfirmation(AutoScaleStep, "IN1");

                    // Clearing FeedingSelectQueue means the next MiddleStartDischarge only starts
                    // a discharge after something refills the queue.
                    this.FeedingSelectQueue.Clear();

                    // The local handshake is pulsed before the next section is chosen and before
                    // the batch bookkeeping at the end of this method.
                    this.DischargeCompleteRun();

                    // 在进入段排料完成流程的根据生产线上工单，判断下一可排的段是否是主生产线的料
                    //      若是则维持系统备妥讯号
                    //      不是则清除系统备妥讯号

                    arrLog = new ArrayList();
                    arrLog.Add("主磅中间桶排料完成,开始执行判断下一个料是否是主料，显示备妥");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                    // Runs before ALLScaleDischargeComplete, which itself starts by calling
                    // DischargeReadyOFF.
                    this.RubberDischargeCompleteNextDischarge();
                }


                // Called whether or not the section finished. With false, machine type "2" skips
                // the batch-complete branch and takes the next-section path, while types "0" and
                // "1" do not read the flag and still run their batch or line completion.
                ALLScaleDischargeComplete(sMDComplete);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 所有磅排料完成
        /// </summary>
        private void ALLScaleDischargeComplete(bool isBatchComplete)
        {
            try
            {
                // Every call drops PC ready through DischargeReadyOFF first, whichever machine
                // type follows.
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);

                // 清零系统备妥讯号：DO.AWS.PC_Ready
                DischargeReadyOFF();

                // MachineType selects the bookkeeping: "0" single line single section, "1" single
                // line multi section, "2" multi line multi section; any other value only logs and
                // drops the ready signal.
                switch (SystemSetting.MachineType)
                {
                    case "0":   // 单线单段
                        // 单线单段，每完成一批排料后，将FeedingSelectQueue清空
                        this.FeedingSelectQueue.Clear();
                        if (this.listWorkOrders.Count > 0)
                        {
                            // 更新配方完成批次数量
                            // 2016.10.22
                            // 当该批完成后更新WorkOrder资料库的FinishBatchNum
                            try
                            {
                                // A failed database update is only logged, and the method goes on
                                // to update the in-memory counter.
                                bool n = this.b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, FinishBatchNum = CurrentWorkOrder.CurrentBatch });
                            }
                            catch (Exception exp)
                            {
                                Log.GetIns().WriteErrorLog(exp, Log.LogType.Monitor);
                            }

                            // The counter is copied to listWorkOrders[0], the first listed order,
                            // and is not looked up by line number.
                            this.listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;

                            arrLog = new ArrayList();
                            arrLog.Add("当前批次" + CurrentWorkOrder.CurrentBatch);
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Record);
                        }
                        // The order ends once FinishBatch is at or below CurrentBatch. Example:
                        // FinishBatch 5 with CurrentBatch 5 ends it; with CurrentBatch 4 the
                        // next-batch branch runs instead.
                        if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                        {
                            // The stored state is 3 when FinishBatch reaches Batch or the order is
                            // flagged isComplete, and 1 otherwise. Example: Batch 10, FinishBatch
                            // 5 and isComplete false give 1, even though the order ends here.
                            try
                            {
                                // 当完成批次大于等于配方执行次数时
                                bool n = this.b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : CurrentWorkOrder.isComplete ? 3 : 1 });
                            }
                            catch (Exception exp)
                            {
                                Log.GetIns().WriteErrorLog(exp, Log.LogType.Monitor);
                            }

                            // 工单结束，激活配方视图界面中"工单结束"事件
                            // 配方视图界面、监控画面订阅之作为通知来更新工单状态
                            if (this.dli != null)
                            {
                                // dli is invoked only when non-null, so with no subscriber the
                                // order ends without any notice from this method.
                                this.dli();
                            }

                            // 配方视图界面结束配方，PLC清零系统备妥讯号：DO.AWS.PC_Ready
                            this.SystemReadyOFF();
                        }
                        else
                        {
                            // 20160914 更新FormulaAct -> ScaleForumlaType -> SectionFormula -> WorkOrderNo by LineNo
                            //      调用配方服务生成新批次配方

                            if (this.listWorkOrders.Count > 0)
                            {
                                // UpdateCurrentBatchFormula is keyed by the first listed order's
                                // line; only a true result rearms the scales, and false leaves
                                // them idle with no log entry.
                                bool result = UpdateCurrentBatchFormula(this.listWorkOrders[0].LineNo);
                                if (result)
                                {
                                    // 2016.09.26 上暂停料以及排料请求
                                    bool isSicpadRequest = false;
                                    // Each auto-discharge scale type in the refreshed formula gets
                                    // MeteringFlag("1"), so only the scales this order uses are
                                    // rearmed.
                                    foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                                    {
                                        ScaleFormulaType item = sft;
                                        switch (item.FormulaType)
                                        {
                                            case "1":
                                                isSicpadRequest = true;
                                                this.HostScale.MeteringFlag("1");         // 放料按钮
                                                break;
                                            case "2":
                                                isSicpadRequest = true;
                                                this.DeputyScale.MeteringFlag("1");         // 放料按钮
                                                break;
                                            case "3":
                                                isSicpadRequest = true;
                                                this.LiquidScale.MeteringFlag("1");         // 放料按钮
                                                break;
                                        }
                                    }
                                    if (!isSicpadRequest)
                                    {
                                        // 生成下一批次配方 OR 没有配方
                                    }
                                }
                            }
                        }
                        break;
                    case "1":   // 单线多段
                        // 每完成一段排料后，执行MoreLineDischargeComplete()
                        this.MoreLineDischargeComplete();
                        break;
                    case "2":   // 多线多段
                        #region 判断完成的排料是否已达到完成的批次数量

                        // Rechecks every section, not just the current one. Any section not at
                        // MiddleDischargeComplete forces isBatchComplete to false; otherwise the
                        // actual values of all sections are added up. Example: main sections of 80
                        // and 40 plus liquid 25 give 145.
                        Decimal batchWeight = 0;
                        foreach (ScaleFormulaType st in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                        {

                            // The break can leave batchWeight partial, but the weight is used only
                            // when the batch is complete, and in that case every scale was summed.
                            if (st.listSectionFormulas.Where(sms => !(sms.meteringState == MeteringState.MiddleDischargeComplete)).Count() > 0)
                            {
                                isBatchComplete = false;
                                break;
                            }
                            else
                            {
                                foreach (var sf in st.listSectionFormulas)
                                {
                                    batchWeight += sf.listFormulaDetails.Sum(av => av.ActualValue);
                                }
                            }
                        }

                        #endregion

                        // Follows the same steps as type "0", but first writes a completion record
                        // with the summed weight, and after rearming also turns on A metering.
                        if (isBatchComplete)
                        {
                            // 插入完成履历资料
                            WorkOrderCompletionModel model = new WorkOrderCompletionModel();
                            model.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                            model.Batch = CurrentWorkOrder.CurrentBatch;
                            model.BatchWeight = batchWeight;
                            this.AddWorkOrderCompletion(model);     // 新增生产资讯完成履历表

                            if (this.listWorkOrders.Count > 0)
                            {
                                // 更新配方完成批次数量
                                // 2016.10.22
                                // 当该批完成后更新WorkOrder资料库的FinishBatchNum
                                try
                                {
                                    bool n = this.b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, FinishBatchNum = CurrentWorkOrder.CurrentBatch });
                                }
                                catch (Exception exp)
                                {
                                    Log.GetIns().WriteErrorLog(exp, Log.LogType.Monitor);
                                }

                                this.listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                            }
                            // The order-end test and the state rule are the same as for type "0".
                            if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                            {
                                try
                                {
                                    // 当完成批次大于等于配方执行次数时
                                    bool n = this.b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : CurrentWorkOrder.isComplete ? 3 : 1 });
                                }
                                catch (Exception exp)
                                {
                                    Log.GetIns().WriteErrorLog(exp, Log.LogType.Monitor);
                                }

                                // 工单结束，激活配方视图界面中"工单结束"事件
                                // 配方视图界面、监控画面订阅之作为通知来更新工单状态
                                if (this.dli != null)
                                {
                                    this.dli();
                                }

                                arrLog = new ArrayList();
                                arrLog.Add("PC Ready 讯号 OFF 启动");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                                this.SystemReadyOFF();
                            }
                            else
                            {
                                // 20160914 更新FormulaAct -> ScaleForumlaType -> SectionFormula -> WorkOrderNo by LineNo
                                //      调用配方服务生成新批次配方

                                if (this.listWorkOrders.Count > 0)
                                {
                                    bool result = UpdateCurrentBatchFormula(this.listWorkOrders[0].LineNo);
                                    if (result)
                                    {
                                        // 2016.09.26 上暂停料以及排料请求
                                        bool isSicpadRequest = false;
                                        foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                                        {
                                            ScaleFormulaType item = sft;
                                            switch (item.FormulaType)
                                            {
                                                case "1":
                                                    isSicpadRequest = true;
                                                    this.HostScale.MeteringFlag("1");         // 放料按钮
                                                    break;
                                                case "2":
                                                    isSicpadRequest = true;
                                                    this.DeputyScale.MeteringFlag("1");         // 放料按钮
                                                    break;
                                                case "3":
                                                    isSicpadRequest = true;
                                                    this.LiquidScale.MeteringFlag("1");         // 放料按钮
                                                    break;
                                            }
                                        }
                                        if (!isSicpadRequest)
                                        {
                                            // 生成下一批次配方 OR 没有配方
                                        }
                                        // AMeteringON runs whenever the formula update succeeded,
                                        // after the scale flags have been set.
                                        this.AMeteringON();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 进行下一段的判断
                            // 在进入段排料完成流程的根据生产线上工单，判断下一可排的段是否是主生产线的料
                            //      若是则维持系统备妥讯号
                            //      不是则清除系统备妥讯号

                            // 2016.10.21
                            foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                            {
                                // Skips any scale that still has a section in
                                // MoreSectionDischargeWait, MiddleDischarge, Metering or
                                // MiddleChecking; the negated test below comes down to membership
                                // in those four states.
                                ScaleFormulaType item = sft;

                                #region FIX

                                // 2016.09.12
                                // 防止配方中已经不需要排料的某一段进入下一段逻辑
                                // 不需要排料的段的状态可能已经进入了Discharge
                                if (item.listSectionFormulas.Where(sms => !(sms.meteringState != MeteringState.MoreSectionDischargeWait &&
                                    sms.meteringState != MeteringState.MiddleDischarge &&
                                    sms.meteringState != MeteringState.Metering) ||
                                    sms.meteringState == MeteringState.MiddleChecking).Count() > 0)
                                {
                                    continue;
                                }

                                // For the scales that remain, any section in the Discharge state
                                // leads to DischargeFlag("0") on that scale; scales that meet
                                // neither test are left untouched.
                                if (item.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Discharge).Count() > 0)
                                {
                                    switch (item.FormulaType)
                                    {
                                        case "1":
                                            this.HostScale.DischargeFlag("0");
                                            break;
                                        case "2":
                                            this.DeputyScale.DischargeFlag("0");
                                            break;
                                        case "3":
                                            this.LiquidScale.DischargeFlag("0");
                                            break;
                                    }
                                }
                                #endregion
                            }
                        }
                        break;
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        // 每完成一段排料后，执行MoreLineDischargeComplete()
        /// <summary>
        /// 排料完成处理
        /// </summary>
        private void MoreLineDischargeComplete()
        {
            try
            {
                #region 更新完成工单批次数量并剔除已完成工单点
                // Each call retires only the head of FeedingSelectQueue: its line's work order
                // gets the current batch count, the finish count is saved, and the order is closed
                // if it is done.
                if (this.FeedingSelectQueue.Count > 0)
                {
                    // 更新在FeedingSelectQueue上第一个对象的资料
                    WorkOrder PreviousFeedingWorkOrder = listWorkOrders.Where(ln => ln.LineNo == FeedingSelectQueue[0].LineNo).FirstOrDefault();

                    // 更新当前批次
                    // 剔除FeedingSelectQueue上第一个对象
                    if (PreviousFeedingWorkOrder != null)
                    {
                        // The match uses the LineNo of the queue head, but the database updates
                        // use CurrentWorkOrder's number and batch.
                        PreviousFeedingWorkOrder.CurrentBatch = CurrentWorkOrder.CurrentBatch;

                        // 更新配方完成批次数量
                        // 2016.10.22
                        // 当该批完成后更新WorkOrder资料库的FinishBatchNum
                        try
                        {
                            bool n = this.b_WorkOrder.UpdateWorkOrderFinishBatch(new WorkOrderModel { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, FinishBatchNum = CurrentWorkOrder.CurrentBatch });
                        }
                        catch (Exception exp)
                        {
                            Log.GetIns().WriteErrorLog(exp, Log.LogType.Monitor);
                        }

                        // 更新工单状态（到达最大批次数之后为"完成"）
                        // 2016.10.22
                        // 完成到达前所有批次
                        if (CurrentWorkOrder.FinishBatch <= CurrentWorkOrder.CurrentBatch)
                        {
                            #region 更新工单状态
                            // 2016.10.22
                            try
                            {
                                // 当完成批次大于等于配方执行次数时
                                // 2016.09.30
                                bool n = this.b_WorkOrder.UpdateWorkOrderState(new WorkOrderModel { WorkOrderNo = CurrentWorkOrder.WorkOrderNo, OrderState = CurrentWorkOrder.FinishBatch >= CurrentWorkOrder.Batch ? 3 : CurrentWorkOrder.isComplete ? 3 : 1 });
                            }
                            catch (Exception exp)
                            {
                                Log.GetIns().WriteErrorLog(exp, Log.LogType.Monitor);
                            }

                            // 工单结束，激活配方视图界面中"工单结束"事件
                            // 配方视图界面、监控画面订阅之作为通知来更新工单状态
                            if (this.dli != null)
                            {
                                this.dli();
                            }
                            #endregion
                        }

                        // 剔除FeedingSelectQueue上第一个对象
                        this.FeedingSelectQueue.RemoveAt(0);
                    }
                    else
                    {

                        // 剔除FeedingSelectQueue上第一个对象
                        this.FeedingSelectQueue.RemoveAt(0);
                    }
                }

                // 更新CallSelectQueue
                if (this.CallSelectQueue.Count > 0)
                {
                    // CallSelectQueue drops its head in step with FeedingSelectQueue; an empty
                    // queue is left alone.
                    this.CallSelectQueue.RemoveAt(0);
                }
                #endregion

                #region 主生产线下一次循环
                // 判断是否启动!所有工单完成之"下一次循环"事件
                bool move2NextCycle = false;
                foreach (WorkOrder wo in this.listWorkOrders)
                {
                    // One listed order with batches left is enough to keep production going.
                    // Example: orders at 3 of 5 and 5 of 5 give true; both at 5 of 5, or an empty
                    // list, give false.
                    if (wo.CurrentBatch < wo.FinishBatch)
                    {
                        move2NextCycle = true;
                    }
                }

                // When true, RunningProduction starts the next main-line cycle; otherwise nothing
                // is left to run and the system ready signal goes off.
                if (move2NextCycle)
                {
                    // 激活主生产线下一次循环事件
                    RunningProduction();
                }
                else
                {
                    arrLog = new ArrayList();
                    arrLog.Add("PC Ready 讯号 OFF 启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                    this.SystemReadyOFF();
                }
                #endregion
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 本地排料完成激活
        /// </summary>
        private void DischargeCompleteRun()
        {
            try
            {
                // Without an MNDischargeComplete device, the local handshake is skipped and
                // nothing is logged.
                if (MNDischargeComplete != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("本地排料完成交握讯号启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                    // The matching completion handler below only logs, so no batch logic here
                    // waits for the handshake to finish.
                    MNDischargeComplete.DeviceAction();
                }

            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 执行排料完成交握讯号完成
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void MNDischargeComplete_DeviceActionComplete(string ActionEventArgs)
        {
            // Logs the end of the local handshake and changes no state, so nothing depends on when
            // it arrives.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("本地排料完成交握讯号完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);

            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 远程排料完成激活
        /// </summary>
        private void RemoteDischargeCompleteRun()
        {
            try
            {
                // Works like the local handshake but uses MNRemoteDischargeComplete, which
                // SectionMoreLineDischargeComplete uses for the line that is not strLineNo[0].
                if (MNRemoteDischargeComplete != null)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("远端排料完成交握讯号启动");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
                    MNRemoteDischargeComplete.DeviceAction();
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        /// <summary>
        /// 远程排料完成交握讯号完成
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void MNRemoteDischargeComplete_DeviceActionComplete(string ActionEventArgs)
        {
            // Logs the end of the remote handshake and changes no state.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("远端排料完成交握讯号完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Change);
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.Initial);
            }
        }

        #endregion
    }
}
