/*
 * Runs a mixer line's batch cycle by overriding CustomTemplate's PLC signal hooks. PC Ready builds
 * the head work order's batch formula and starts metering; metering-complete and call signals
 * decide which formula section may discharge; discharge-complete signals record weights and close
 * out the step and then the batch. DischargeJudge picks the lowest section that is not yet
 * DischargeComplete across all auto-discharge scale formulas, and allows it only when every scale
 * holding that section is in the Discharge state. The chosen number is kept in AutoScaleStep for
 * the later step-completion check. FeedingSelectQueue collects line calls and is cleared when a
 * step finishes or on reset, and scales are addressed by FormulaType "1", "2" and "3", mapped to
 * HostScale, DeputyScale and LiquidScale.
 */
using Common;
using AutoScale.Model;
using AutoScale.Model.AWS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.PropertyUI;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// Machine built on CustomTemplate; most overrides below call the base hook first and then add
    /// the discharge, section and batch bookkeeping for this line.
    /// </summary>
    public class SSMachine : CustomTemplate
    {
        static SSMachine()
        {
            // Points the default style key at CustomTemplate, so WPF looks up CustomTemplate's
            // theme style and template for this control and needs no separate style keyed to
            // SSMachine.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SSMachine), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// PC Ready讯号 ON 执行
        /// </summary>
        protected override void OnPLCRunning()
        {
            try
            {
                // Everything after the base hook works only on listWorkOrders[0], the head of the
                // work order list.
                base.OnPLCRunning();
                // With no queued work order there is nothing to meter, so the Ready signal is
                // handed straight back in the else branch.
                if (listWorkOrders.Count > 0)
                {
                    bool isRun = false;
                    // Asks UpdateCurrentBatchFormula for the head order's line; only a true result
                    // leads to metering flags, the RUNNING state and the mixer process start.
                    bool IsFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                    //配方成功
                    if (IsFormula)
                    {
                        isRun = true;
                        BatchStartMetering(); //将计量旗标写成1给PLC
                    }

                    // isRun mirrors IsFormula: a failed formula leaves the machine IDLE and
                    // returns Ready instead of starting the mixer process.
                    if (isRun)
                    {
                        try
                        {
                            // State becomes RUNNING before the order state update and the mixer
                            // start; a failure in either is logged under IntelligentSystem and the
                            // RUNNING state is kept.
                            MState = RunningState.RUNNING;
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel
                            {
                                WorkOrderNo = listWorkOrders[0].WorkOrderNo,
                                OrderState = ((int)OrderState.Run)//工单状态：进行中

                            });

                            OnMixerProcessRun();    //启动工艺机台
                        }
                        catch (Exception err)
                        {
                            Log.GetIns().WriteErrorLog(err, Log.LogType.IntelligentSystem);
                        }
                    }
                    else
                    {
                        MState = RunningState.IDLE;
                        OnSystemReadyOFF();     //Ready讯号返回
                    }
                }
                else
                {
                    OnSystemReadyOFF();    //Ready讯号返回
                }
            }
            catch (Exception err)
            {
                // An exception from the base hook, formula generation or BatchStartMetering ends
                // here and is only logged; Ready is not returned on this path.
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 获取该线体的所有工单及其工艺
        /// </summary>
        /// <param name="strLineNo"></param>
        protected override void OnGetWorkOrder(string[] strLineNo)
        {
            try
            {
                // listWorkOrders is read after the base hook has run; the process rows are fetched
                // for every listed order number in the current UI language.
                base.OnGetWorkOrder(strLineNo);
                if (listWorkOrders.Count > 0)
                {
                    //获取该工单的工艺
                    DataSet ds = b_Process.GetWorkOrderMixerProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), SystemClass.SystemSetting.Language);
                    // Only the first table of the result is used; the query takes every listed
                    // order number, and all rows of that table are attached to the head order.
                    if (ds.Tables.Count > 0)
                    {
                        if (listWorkOrders.Count > 0)
                        {
                            listWorkOrders[0].listMixerProcessModels = chMixerProcessModel.ConvertToList(ds.Tables[0]); ;
                            // Pushes the newly attached steps to the process panel; it runs only
                            // when the result has at least one table.
                            UpdateWorkProcessDetail();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }
        //获取该工单的工艺 更新到工艺控制面板
        protected virtual void UpdateWorkProcessDetail()
        {
            // Copies the head order's batch counters and each of its process steps into
            // processNotify. When the head order has no process list, processNotify keeps whatever
            // it showed before. With an empty listWorkOrders the indexer throws and the catch only
            // logs it.
            try
            {
                if (listWorkOrders[0].listMixerProcessModels != null)
                {
                    SystemClass.RealTimeValue.processNotify.WorkOrderNo = listWorkOrders[0].WorkOrderNo;
                    SystemClass.RealTimeValue.processNotify.CurrentBatch = listWorkOrders[0].CurrentProcessBatch;
                    SystemClass.RealTimeValue.processNotify.Batch = listWorkOrders[0].Batch;
                    SystemClass.RealTimeValue.processNotify.FinishBatch = listWorkOrders[0].FinishBatch;
                    SystemClass.RealTimeValue.processNotify.FormulaNo = listWorkOrders[0].FormulaNo;
                    // A fresh list is made on each call, so repeated calls replace the steps
                    // instead of appending them; the step order follows listMixerProcessModels.
                    SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails = new List<WorkOrderProcessNotify>();
                    foreach (MixerProcessModel mpm in listWorkOrders[0].listMixerProcessModels)
                    {
                        WorkOrderProcessNotify wopd = new WorkOrderProcessNotify();
                        wopd.Condition = mpm.Condition;     //条件
                        wopd.ConfigCode = mpm.ConfigCode;   //条件值
                        wopd.DownTime = mpm.DownTime;           //下顶栓时间
                        wopd.MixingTime = mpm.MixingTime;       //混炼时间
                        wopd.Pressure = mpm.Pressure;           //压力
                        // Every copied step starts as not yet run, with ProcessState 0 and
                        // ProcessContinue, whatever state the source row had.
                        wopd.processExecute = ProcessExecute.ProcessContinue;
                        wopd.ProcessMassage = mpm.ProcessMassage;
                        wopd.ProcessState = 0;
                        wopd.SN = mpm.SN;
                        wopd.Speed = mpm.Speed;
                        wopd.StepNo = mpm.StepNo;
                        wopd.Temperature = mpm.Temperature;     //温度
                        wopd.TippingBucketTime = mpm.TippingBucketTime;     //倒胶时间
                        wopd.Type = mpm.Type;             //步骤类型
                        wopd.UpTime = mpm.UpTime;         //上顶栓时间
                        wopd.WorkOrderNo = mpm.WorkOrderNo;
                        SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Add(wopd);
                    }
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        //混炼机叫料讯号响应
        protected override void OnCallA()
        {
            // The base hook runs outside the try, so an exception from it reaches the caller
            // instead of being logged here.
            base.OnCallA();
            try
            {   //ADischarge   加料讯号1加料中
                // While the main scale is already discharging, a new call is logged and dropped;
                // it is not queued for later.
                if (SystemClass.RealTimeValue.lightsNotify.ADischarge)
                {
                    arrLog = new ArrayList();
                    arrLog.Add("启动主磅叫料讯号时，主磅正在排料中");
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production);
                    return;
                }

                // MainLocal is checked before MainRemote, so MainLocal wins if both are set; with
                // neither set the call is ignored.
                if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)     ///本地排料(直接排料)
                {
                    // Only strLineNo[0] is used; an empty array means there is no call to handle.
                    if (strLineNo.Length > 0)
                    {   //添加进排料队列
                        // In local mode a line is queued only when DischargeJudge allows a step
                        // right now, so a call made while no section is ready is not remembered. A
                        // line already in the queue is not added twice.
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            // Step receives the lowest pending section number. AutoScaleStep is
                            // set before discharging, so ScaleDischargeCompleteJudge later checks
                            // the completion of that same section.
                            int Step = 0;
                            //当前选择可以排料
                            if (DischargeJudge(out Step))
                            {
                                //加料前准备(写入加料步数)
                                AutoScaleStep = Step;
                                //加入队列
                                FeedingSelectQueue.Add(new CallSelectModel { LineNo = strLineNo[0] });
                                //执行加料
                                MainSacleDischarge(AutoScaleStep);
                            }
                        }
                    }
                }
                else if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)       ///集中排料(编制延时排料队列)
                {
                    if (strLineNo.Length > 0)
                    {   //添加进排料队列
                        // In remote mode the call is queued once per line in any case. Discharge
                        // starts here only in a type 2 or 3 process step with DischargeJudge
                        // passing; otherwise MeteringCompleteDischargeJudge can start it later,
                        // because the queue is no longer empty.
                        if (!FeedingSelectQueue.Select(ln => ln.LineNo).Contains(strLineNo[0]))
                        {
                            FeedingSelectQueue.Add(new CallSelectModel { LineNo = strLineNo[0] });
                        }

                        // Types 2 and 3 are the feeding process steps listed in
                        // MeteringCompleteDischargeJudge; during any other step the queued call
                        // just waits.
                        if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 2 || SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 3)
                        {
                            int Step = 0;
                            //当前选择可以排料
                            if (DischargeJudge(out Step))
                            {
                                //加料前准备(写入加料步数)
                                AutoScaleStep = Step;
                                //执行加料
                                MainSacleDischarge(AutoScaleStep);
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        //液料机叫料讯号响应
        protected override void OnCallB()
        {
            // Liquid machine calls get only the base handling; they neither queue a line nor start
            // a discharge here.
            base.OnCallB();
        }

        /// <summary>
        /// 计量完成
        /// </summary>
        protected override void OnScaleMeteringComplete(string ScaleType)
        {
            try
            {
                // A metering completion on any scale triggers the same judge; ScaleType is passed
                // only to the base hook.
                base.OnScaleMeteringComplete(ScaleType);
                MeteringCompleteDischargeJudge();
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 计量完成 排料判断
        /// </summary>
        protected virtual void MeteringCompleteDischargeJudge()
        {
            // Acts only while the current process step is type 2 or 3; in any other step a
            // metering completion starts no discharge.
            try
            {
                //工艺类型 1:正常配方工艺2：带加料的工艺 3：半自动叫料的工艺 4：上顶栓 5：下顶栓 6：正搅拌 7：倒胶
                if (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 2 ||
                    SystemClass.RealTimeValue.processNotify.CurrentProcess.Type == 3)
                {
                    ///加料判断
                    int Step = 0;   //加料步数
                    // A false result means some scale holding the lowest pending section is not in
                    // Discharge yet; the next metering completion or call runs this judge again.
                    if (DischargeJudge(out Step))
                    {
                        //加料前准备(写入加料步数)
                        AutoScaleStep = Step;

                        // With a queued call the section is discharged at once. Without one, only
                        // the discharge-ready request goes to the PLC, and the discharge waits for
                        // a call to arrive in OnCallA.
                        if (FeedingSelectQueue.Count > 0)
                        {   //执行加料
                            MainSacleDischarge(AutoScaleStep);
                        }
                        else
                        {
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add("没有排料讯号");
                            ///记录排料信息日志
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production);

                            //排料
                            if (!SystemClass.RealTimeValue.lightsNotify.ADischargeReady)
                            {
                                // The request is skipped while the ADischargeReady light already
                                // shows it, so repeated completions do not write it again.
                                OnADischargeReadyON();       //PLC写入1：排料请求 开关
                            }
                        }
                    }
                    else
                    {
                        //等待加料被选择
                    }
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 执行主磅排料
        /// </summary>
        protected virtual void MainSacleDischarge(int Step)
        {
            // For each auto-discharge scale formula holding a section numbered Step, one
            // background worker waits that section's Interval in seconds and then writes discharge
            // flag "0" to the matching scale. Section states are not checked here; every caller in
            // this class calls this only after DischargeJudge returned true.
            try
            {
                //获取该机台下的所有子磅配方
                foreach (var fts in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    //获取该磅秤的配方段数
                    if (fts.listSectionFormulas != null)
                    {
                        //当前段落不为空
                        var itemSf = fts.listSectionFormulas.Where(sec => sec.Section == Step).FirstOrDefault();
                        // Scales without a section of that number are skipped, so a step may
                        // discharge on only some of the scales.
                        if (itemSf != null)
                        {

                            // FormulaType selects the scale object: "1" is HostScale, "2" is
                            // DeputyScale and "3" is LiquidScale; any other value starts no
                            // worker.
                            switch (fts.FormulaType)
                            {
                                //主磅
                                case "1":
                                    // DoWork runs on a thread-pool thread, so the Interval wait
                                    // does not block the caller; with Interval 5 the flag is
                                    // written about 5000 ms after this point.
                                    using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                                    {
                                        bw.DoWork += delegate(object send, DoWorkEventArgs args)
                                        {
                                            // itemSf is declared inside the loop body, so each
                                            // worker reads the Interval of its own scale's
                                            // section, not the last one found.
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            System.Collections.ArrayList workerLog = new System.Collections.ArrayList();
                                            workerLog.Add("主磅排料启动,开始写入排料旗标");
                                            HostScale.DischargeFlag("0");
                                            //记录排料信息日志
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Production, "1");
                                            // The result value 0 is not read by the completed
                                            // handler, which only disposes the worker.
                                            args.Result = ((int)0);
                                        };
                                        bw.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                                        {
                                            bw.Dispose();
                                        };
                                        bw.RunWorkerAsync();
                                    }
                                    break;
                                //副磅
                                case "2":
                                    using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                                    {
                                        bw.DoWork += delegate(object send, DoWorkEventArgs args)
                                        {
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            System.Collections.ArrayList workerLog = new System.Collections.ArrayList();
                                            workerLog.Add("副磅排料启动,开始写入排料旗标");
                                            DeputyScale.DischargeFlag("0");
                                            //记录排料信息日志
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Production, "2");
                                            args.Result = ((int)0);
                                        };
                                        bw.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args) { bw.Dispose(); };
                                        bw.RunWorkerAsync();
                                    }
                                    break;
                                //液料
                                case "3":
                                    using (System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker())
                                    {
                                        bw.DoWork += delegate(object send, DoWorkEventArgs args)
                                        {
                                            Thread.Sleep(itemSf.Interval * 1000);
                                            System.Collections.ArrayList workerLog = new System.Collections.ArrayList();
                                            workerLog.Add("液磅排料启动,开始写入排料旗标");
                                            LiquidScale.DischargeFlag("0");
                                            //记录排料信息日志
                                            Log.GetIns().WriteReadmeLog(workerLog, Log.LogType.Production, "3");
                                            args.Result = ((int)0);
                                        };
                                        bw.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args) { bw.Dispose(); };
                                        bw.RunWorkerAsync();
                                    }
                                    break;
                            }
                        }
                    }
                }
                // The discharging light goes on right after the workers are started, before any of
                // their delayed flags are written; this is skipped if the light already shows
                // discharging.
                if (!SystemClass.RealTimeValue.lightsNotify.ADischarge)
                {
                    OnADischargeON();        //PLC写入1：正在排料
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 排料判断
        /// </summary>
        protected virtual bool DischargeJudge(out int Step)
        {
            // returnValue starts true and is cleared by either check below. mSection stays 0 when
            // no auto-discharge scale has a pending section.
            bool returnValue = true;
            //计算下一个段落
            int mSection = 0;
            try
            {
                // dischargefirst stays true until the first scale with a pending section supplies
                // a starting minimum; after that, each further scale can only lower it.
                bool dischargefirst = true;
                // 获取最小段落 必须小于排料步数
                foreach (var item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    if (item.listSectionFormulas != null)
                    {
                        if (dischargefirst)
                        {
                            //小于排料厅头数 
                            if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                            {
                                mSection = item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete)
                                                                    .Select(s => s.Section)
                                                                    .Min();
                                dischargefirst = false;
                            }
                        }
                        else
                        {
                            if (item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                            {
                                int ds = item.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete)
                                                                    .Select(s => s.Section)
                                                                    .Min();
                                //最小排料优先
                                if (ds < mSection) { mSection = ds; }
                            }
                        }
                    }
                }

                // Example: host sections 1 DischargeComplete and 2 Discharge, liquid section 3
                // DownloadFormula. The minimum is 2; liquid has no section 2 and does not block;
                // host section 2 is in Discharge, so the result is true with Step 2. Had host
                // section 2 been in DownloadFormula, the result would be false.
                if (!dischargefirst)
                {
                    foreach (var item in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                    {
                        if (item.listSectionFormulas != null)
                        {
                            var itemSf = item.listSectionFormulas.Where(sec => sec.Section == mSection).FirstOrDefault();
                            if (itemSf != null)
                            {
                                // Every scale that has the chosen section must be in Discharge;
                                // the first one that is not ends the check with false.
                                if (itemSf.meteringState != MeteringStateEnum.Discharge)
                                {
                                    returnValue = false;
                                    break;
                                }
                            }
                        }
                    }
                };

                // Step is assigned on every path, the catch included, because it is an out
                // parameter. A minimum of 0, whether nothing is pending or a pending section is
                // numbered 0, refuses discharge.
                Step = mSection;
                //没有排料步数不能排料
                if (mSection == 0) { returnValue = false; }
                return returnValue;
            }
            catch (Exception err)
            {
                // On an exception the judge refuses discharge and passes back whatever minimum had
                // been found so far.
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
                Step = mSection;
                return false;
            }
        }

        /// <summary>
        /// 排料完成
        /// SS
        /// </summary>
        /// <param name="ScaleType"></param>
        protected override void OnScaleDischargeComplete(string ScaleType)
        {
            try
            {
                // The base hook runs inside the try here, so its exceptions are logged and the
                // section bookkeeping below is skipped for that signal.
                base.OnScaleDischargeComplete(ScaleType);
                ScaleDischargeComplete(ScaleType);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 单磅排料完成
        /// SS
        /// </summary>
        /// <param name="ScaleType"></param>
        private void ScaleDischargeComplete(string ScaleType)
        {
            try
            {
                ///写入排料记录
                ScaleFormulaModel sf = CurrentWorkOrder.listScaleFormulas
                                                    .Where(ft => ft.FormulaType == ScaleType)
                                                    .FirstOrDefault();
                if (sf != null)
                {   //当前工单现配方
                    // Only the first section in the Discharge state is closed; if a scale had two
                    // sections in Discharge, the later one waits for another completion signal.
                    var scls = sf.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.Discharge)
                                                                        .FirstOrDefault();
                    if (scls != null)
                    {
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("单段排料完成");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production, ScaleType);
                        // Marking DischargeComplete is what lets DischargeJudge move on to the
                        // next section and lets ScaleDischargeCompleteJudge see the step finish.
                        scls.meteringState = MeteringStateEnum.DischargeComplete;
                        //写入排料记录        (异常原因--线体名称找不到)
                        List<WeighingRecordModel> lwrm = new List<WeighingRecordModel>();
                        foreach (var item in scls.listFormulaDetails)
                        {
                            // Details with ActualValue 0 or less produce no record. Example:
                            // ScaleType "2" closing section 2 with ActualValue 12.5 and 0 gives
                            // one record with StepNo 2, ScaleNo "2" and AreaNo one above the
                            // detail's AreaNo.
                            if (item.ActualValue > 0)
                            {
                                WeighingRecordModel wrm = new WeighingRecordModel();
                                wrm.WorkOrderNo = item.WorkOrderNo;
                                wrm.WeighingValue = item.ActualValue;
                                wrm.AreaNo = item.AreaNo + 1;
                                wrm.Batch = CurrentWorkOrder.CurrentBatch;
                                wrm.BucketNo = item.BarrelNo;
                                wrm.ChannelNo = item.ConduitNoSort;       //依据配方明细获取管号
                                wrm.MaterialNo = item.MaterialNo;
                                wrm.ScaleNo = ScaleType;
                                wrm.StepNo = scls.Section;
                                lwrm.Add(wrm);
                            }
                        }
                        // AddWeighingRecord is called even when no detail had a positive value,
                        // with an empty list.
                        AddWeighingRecord(lwrm);

                    }
                    else
                    {
                        //单磅排料完成 异常 无该段落排料段
                    }
                }
                else
                {   //单磅排料完成 异常 未找到相关配方
                }
                // The completion judge runs even when no formula or Discharge section matched, so
                // the step and batch checks still happen for every discharge-complete signal.
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("排料讯号执行完成");
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production, ScaleType);
                ScaleDischargeCompleteJudge(ScaleType);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 单磅排料完成判断
        /// SS
        /// </summary>
        private void ScaleDischargeCompleteJudge(string ScaleType)
        {
            try
            {
                // The reporting scale's next metering flag is written before the step check, so
                // that scale can start its next section while others are still discharging the
                // current one.
                ScaleDischargeCompleteNextMetering(ScaleType);
                // disChargeComplete starts true and is cleared by the loop; afterwards it is
                // passed to ALLScaleDischargeComplete whatever its value.
                bool disChargeComplete = true;
                //本方法在各子磅排料完成后会多次调用，所以需要添加子磅判断
                //查询正在配方执行的段落
                foreach (var fts in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    // Only sections numbered AutoScaleStep count, and a scale without that section
                    // does not hold up the step. Example: AutoScaleStep 2, host section 2
                    // DischargeComplete, liquid section 2 still in Discharge gives false; when the
                    // liquid scale reports later, this runs again and finds both complete.
                    if (fts.listSectionFormulas.Where(sms => sms.Section == AutoScaleStep && sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                    {
                        //集中排料 排料还未完成
                        disChargeComplete = false;
                        break;
                    }
                }

                // On step completion both PLC lights are cleared, each only if set, the call queue
                // is emptied and OnDischargeCompleteRun runs, so queued calls do not carry over to
                // the next section.
                if (disChargeComplete)
                {
                    //排料完成清除讯号
                    if (SystemClass.RealTimeValue.lightsNotify.ADischarge)
                    {
                        OnADischargeOFF();        //PLC写入0：排料动作完成
                    }

                    if (SystemClass.RealTimeValue.lightsNotify.ADischargeReady)
                    {
                        OnADischargeReadyOFF();         //PLC写入0：
                    }
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("一段排料完成");
                    arrLog.Add("执行排料完成交握讯号");
                    //记录排料信息日志
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production);
                    FeedingSelectQueue.Clear();
                    OnDischargeCompleteRun();   //运行排料完成方法
                }
                //本地排料完成
                ALLScaleDischargeComplete(disChargeComplete);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 单磅排料完成后面 下一个段落计量
        /// SS
        /// </summary>
        /// <param name="ScaleType"></param>
        private void ScaleDischargeCompleteNextMetering(string ScaleType)
        {
            try
            {   //当前工单现配方
                // Writes metering flag "1" for the reporting scale only while it still has a
                // section in DownloadFormula; after its last section nothing is written.
                ScaleFormulaModel sf = CurrentWorkOrder.listScaleFormulas
                                                          .Where(ft => ft.FormulaType == ScaleType)
                                                          .FirstOrDefault();
                if (sf != null)
                {   //如果 有后续段落开启 下载配方旗标  主机监控自动控制下一个段落排料
                    if (sf.listSectionFormulas.Where(sms => sms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                    {
                        //开始写入下载配方旗标
                        switch (ScaleType)
                        {
                            // Scale types other than "1", "2" and "3" write no flag.
                            case "1":
                                HostScale.MeteringFlag("1");
                                break;
                            case "2":
                                DeputyScale.MeteringFlag("1");
                                break;
                            case "3":
                                LiquidScale.MeteringFlag("1");
                                break;
                        }
                    }
                }

            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 所有排料完成
        /// SS
        /// </summary>
        /// <param name="disChargeComplete">true:配料完成</param>
        protected virtual void ALLScaleDischargeComplete(bool disChargeComplete)
        {
            try
            {
                // The local-discharge log line is written on every call, before it is known
                // whether anything is complete.
                arrLog = new System.Collections.ArrayList();
                arrLog.Add("本地排料完成");
                //记录排料信息日志
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production);
                decimal batchWeight = 0;
                // hasDone stays true only if no auto-discharge scale has a pending section; with
                // no auto-discharge scales at all it stays true and a batch weight of 0 is
                // recorded.
                bool hasDone = true;
                //获取重量数据 计量完成修改本步下料状态 
                foreach (ScaleFormulaModel sfm in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
                {
                    // The loop breaks at the first scale with a pending section, before adding
                    // that scale's weights, so batchWeight is then partial, but it is used only
                    // when hasDone is true.
                    if (sfm.listSectionFormulas.Where(sms => sms.meteringState != MeteringStateEnum.DischargeComplete).Count() > 0)
                    {
                        hasDone = false;
                        break;
                    }
                    foreach (SectionFormulaModel sfmf in sfm.listSectionFormulas)
                    {
                        // Batch weight is the sum of ActualValue over every detail of every
                        // section of every auto-discharge scale, for example 40.0 + 12.5 + 3.2 =
                        // 55.7.
                        batchWeight = batchWeight + sfmf.listFormulaDetails.Sum(av => av.ActualValue);
                    }
                }
                //所有子磅排料完成
                if (hasDone)
                {
                    ///养成记录写入
                    WorkOrderCompletionModel wocm = new WorkOrderCompletionModel();
                    wocm.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                    wocm.Batch = CurrentWorkOrder.CurrentBatch;
                    wocm.BatchWeight = batchWeight;
                    AddWorkOrderCompletion(wocm);

                    /////定版工单 已下料的批次号
                    if (listWorkOrders.Count > 0)
                    {
                        try
                        {
                            // The finish batch stored for the order is CurrentBatch; a failure is
                            // logged and the in-memory update below still runs.
                            bool suc = b_WorkOrder.UpdateWorkOrderFinishBatch(new AutoScale.Model.WorkOrderModel
                            {
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo,
                                FinishBatchNum = CurrentWorkOrder.CurrentBatch
                            });
                        }
                        catch (Exception err)
                        {
                            Log.GetIns().WriteErrorLog(err, Log.LogType.IntelligentSystem);
                        }
                        // Copies CurrentBatch back to the head order, which is taken here to be
                        // the order in CurrentWorkOrder.
                        listWorkOrders[0].CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    }
                    //生产记录判断
                    //不是最后批次，工单状态 态生产 继续排料运行
                    if (!(CurrentWorkOrder.FinishBatch > CurrentWorkOrder.CurrentBatch))
                    {
                        try
                        {   //Batch生产批量；FinishBatch完成批量；isComplete强行完成
                            // The new state is Complete when FinishBatch has reached Batch, else
                            // Complete when isComplete is set, else Waitting. Example: Batch 10,
                            // FinishBatch 5, CurrentBatch 5 and isComplete false give Waitting.
                            OnUpdateWorkOrderState(new AutoScale.Model.WorkOrderModel
                            {
                                WorkOrderNo = CurrentWorkOrder.WorkOrderNo,
                                OrderState = CurrentWorkOrder.FinishBatch >= ((int)CurrentWorkOrder.Batch) ? (((int)OrderState.Complete))
                                                                             : (CurrentWorkOrder.isComplete ? (((int)OrderState.Complete)) : (((int)OrderState.Waitting)))

                            });
                        }
                        catch (Exception err)
                        {
                            Log.GetIns().WriteErrorLog(err, Log.LogType.IntelligentSystem);
                        }
                        // The process moves on only when ScaleDischargeCompleteJudge reported the
                        // current section finished.
                        if (disChargeComplete)
                        {
                            //工艺完成
                            OnUpdateProcessStateAndNextProcess();
                        }
                    }
                    else
                    {
                        //工艺完成
                        if (disChargeComplete)
                        {
                            // On this path the process advances first, and the next batch formula
                            // is built afterwards.
                            OnUpdateProcessStateAndNextProcess();
                        }

                        //排料动作完成，本批次生产完成，开始下一批次
                        if (listWorkOrders.Count > 0)
                        {
                            // The next batch uses the head order's line; when the formula fails,
                            // no metering starts.
                            bool IsFormula = UpdateCurrentBatchFormula(listWorkOrders[0].LineNo);
                            //配方成功
                            if (IsFormula)
                            {
                                // BatchStartMetering has no try of its own, so an exception from
                                // it is caught and logged by the outer catch of this method.
                                BatchStartMetering();       //将计量旗标写成1
                            }
                            else
                            {
                                ///配方生成失败
                            }
                        }
                        else
                        {
                            //无工单
                        }
                    }
                }
                else
                {
                    //未完
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        protected override void OnSystemReset()
        {
            // The base reset runs outside the try. After it, the call queue is cleared, then the
            // three scales' live values, the production notice and CurrentWorkOrder are disposed;
            // the first exception stops the remaining steps and is only logged.
            base.OnSystemReset();
            try
            {
                FeedingSelectQueue.Clear();
                SystemClass.RealTimeValue.HostRealTimeValue.Dispose();
                SystemClass.RealTimeValue.DeputyRealTimeValue.Dispose();
                SystemClass.RealTimeValue.LiquidRealTimeValue.Dispose();
                SystemClass.RealTimeValue.currentProductionNotify.Dispose();
                CurrentWorkOrder.Dispose();
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        /// <summary>
        /// 定版工单 完成工单完成批量 
        /// SS
        /// </summary>
        public override bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                // Returns true only when the order is in listWorkOrders and is also
                // CurrentWorkOrder; in any other case, or on any exception, it returns false and
                // nothing is logged.
                CustomModel.WorkOrderModel wom = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO)
                                                    .FirstOrDefault();
                if (wom != null)
                {

                    //判断当前工单是否更改
                    if (CurrentWorkOrder.WorkOrderNo != strWorkOrderNO)
                    {
                        //无需修改
                        return false;
                    }

                    // FinishBatch and isComplete go to both the list entry and CurrentWorkOrder,
                    // because ALLScaleDischargeComplete and OnMixerProcessEnd read them from
                    // CurrentWorkOrder. Example: passing Batch 4 while CurrentBatch is 4 makes the
                    // next finished batch take the closing branch instead of building another
                    // batch formula.
                    wom.FinishBatch = Batch;
                    wom.isComplete = isComplete;
                    CurrentWorkOrder.isComplete = isComplete;
                    CurrentWorkOrder.FinishBatch = Batch;
                    SystemClass.RealTimeValue.currentProductionNotify.Batch = Batch;

                    // The process panel's batch is changed only while the panel shows this order.
                    if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                    {
                        SystemClass.RealTimeValue.processNotify.Batch = Batch;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 配方启动，开始计量
        /// SS
        /// </summary>
        protected virtual void BatchStartMetering()
        {
            // hasone is set only for FormulaType "1", "2" or "3" with a section waiting in
            // DownloadFormula, and the overall metering light goes on only if at least one flag
            // was written. There is no try here: exceptions reach the caller, and both callers in
            // this class catch and log them.
            bool hasone = false;
            //获取该机台下的所有子磅配方
            foreach (var fts in CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge))
            {
                ////获取该磅秤的配方段数
                if (fts.listSectionFormulas != null && fts.listSectionFormulas.Where(ms => ms.meteringState == MeteringStateEnum.DownloadFormula).Count() > 0)
                {
                    // Each qualifying scale gets its own log entry and metering flag "1"; scales
                    // whose sections are all past DownloadFormula are left alone.
                    switch (fts.FormulaType)
                    {
                        case "1":
                            hasone = true;
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add("主磅计量旗标 1(通知PLC下载新的配方)");
                            arrLog.Add("开始写入计量旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production, "1");
                            HostScale.MeteringFlag("1");
                            break;
                        case "2":
                            hasone = true;
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add("副磅计量旗标 1(通知PLC下载新的配方)");
                            arrLog.Add("开始写入计量旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production, "2");
                            DeputyScale.MeteringFlag("1");
                            break;
                        case "3":
                            hasone = true;
                            arrLog = new System.Collections.ArrayList();
                            arrLog.Add("液磅计量旗标 1(通知PLC下载新的配方)");
                            arrLog.Add("开始写入计量旗标");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production, "3");
                            LiquidScale.MeteringFlag("1");
                            break;
                    }
                }
            }
            if (!hasone) { return; }    //没有单磅需要计量
            OnAMeteringON();
        }

        protected override void OnMixerProcessRun()
        {
            // Adds nothing to the base process start; OnPLCRunning and OnMixerProcessEnd call it.
            base.OnMixerProcessRun();
        }

        protected override void OnMixerProcessRunComplete()
        {
            // The base hook is not called here; the current process step type decides what
            // follows, and types outside 1 to 10 do nothing.
            try
            {
                //工艺类型 1:正常配方工艺2：带加料的工艺 3：半自动叫料的工艺 4：上顶栓 5：下顶栓 6：正搅拌 7：倒胶
                switch (SystemClass.RealTimeValue.processNotify.CurrentProcess.Type)
                {
                    // Type 1 only logs; the process is not advanced from here.
                    case 1:
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("胶料工艺执行中，开始执行胶料排料动作,SS");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production, "process");
                        break;
                    // For the feeding steps the discharge judge runs when either MainRemote or
                    // MainLocal is set, the same way in both; with neither set nothing runs and
                    // the step waits.
                    case 2:             //叫料排料工艺
                    case 3:             //叫料排料工艺
                        arrLog = new System.Collections.ArrayList();
                        arrLog.Add("主磅工艺执行中，开始执行主磅排料动作");
                        //记录排料信息日志
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production, "process");
                        //如果最后状态处于排料状态，则表示正在排料 不做任何操作，停止排料时候会继续执行排料完成判断
                        if (SystemClass.RealTimeValue.systemParametersNotify.MainRemote)
                        {
                            MeteringCompleteDischargeJudge();
                        }
                        else if (SystemClass.RealTimeValue.systemParametersNotify.MainLocal)
                        {

                            MeteringCompleteDischargeJudge();
                        }
                        break;
                    // Types 4 to 10 need no scale work and advance straight to the next process
                    // step.
                    case 4:             //上顶栓
                    case 5:             //下顶栓

                    case 6:             //正搅拌

                    case 7:                //倒胶
                    case 8:
                    case 9:
                    case 10:
                        OnUpdateProcessStateAndNextProcess();
                        break;
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }


        protected override void OnMixerProcessEnd()
        {
            try
            {
                // After the base hook, the batch counters decide between ending the order and
                // running the process again for another batch.
                base.OnMixerProcessEnd();

                bool IsContinue = false;

                // Example: FinishBatch 10 and CurrentBatch 10 give IsContinue true, which disposes
                // processNotify and returns Ready; CurrentBatch 4 gives false, which clears the
                // process state and reruns the mixer process.
                if (!(CurrentWorkOrder.FinishBatch > CurrentWorkOrder.CurrentBatch))
                {
                    IsContinue = true;
                }

                //本方法被调用时说明工单批次生产完成
                if (IsContinue)
                {
                    //系统Ready讯号返回
                    arrLog = new System.Collections.ArrayList();
                    arrLog.Add("PC Ready 讯号 OFF 启动");
                    //记录排料信息日志
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.Production);
                    SystemClass.RealTimeValue.processNotify.Dispose();
                    OnSystemReadyOFF();    //Ready讯号返回
                }
                else
                {
                    //进行下一批次生产
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
                    OnMixerProcessRun();   //运行工艺机台
                }

            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.SystemFlow);
            }
        }

        protected override void OnUpdateProcessStateAndNextProcess()
        {
            // Adds nothing to the base; OnMixerProcessRunComplete and ALLScaleDischargeComplete
            // call it to move to the next process step.
            base.OnUpdateProcessStateAndNextProcess();
        }
    }
}
