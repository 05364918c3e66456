/*
 * 机台（CustomMachine 的 *Machine）的基类：一个启动按钮的控件（Themes/Generic.xaml 的 PART_ButtonStart），
 * 连接配料秤站台（MasterScale01）的 PLC。建构时建立主磅、副磅、液磅，再调用 OnChildConstructors 让子类建立
 * 胶料磅、密炼机等；PLC 讯号（运转中、叫料 A/B、本地/远端、自动/手动、胶料交握）与磅秤的完成回报分别调用
 * 对应的 On 方法，子类覆写这些方法实现各机台的流程。工单经 B_WorkOrder 载入并分组，称量记录经 B_WeighingRecord
 * 写入。密炼工艺按 RealTimeValue.processNotify 的步骤清单逐步执行（OnMixerProcessRun → OnMixerProcessRunComplete →
 * OnUpdateProcessStateAndNextProcess … → OnMixerProcessEnd）。PLC 讯号的回报在站台轮询的背景线程上依序调用。
 * 与工作站基类相同的部分（事件、MState 与启动按钮、PLC 讯号、系统讯号、记录写入）在 Scales.StationTemplate。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.CustomModel;
using AutoWeighingSystem.Business.CustomScale;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Scales;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
using Log = global::Common.Log;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// Clients reach the queued orders, the current batch and the scales through the protected
    /// fields below. CurrentWorkOrder is the same object that is passed to all three scale
    /// constructors. In the code shown it is emptied with Dispose and filled again, and the field
    /// is never reassigned.
    /// </summary>
    public class CustomTemplate : StationTemplate
    {
        #region 字段
        /// <summary>
        /// 当前生产的工单（本批次）
        /// </summary>
        protected WorkOrderModel CurrentWorkOrder = new WorkOrderModel();
        /// <summary>
        /// 胶料的工单（胶料段队列 listRubberSectionFormulas）
        /// </summary>
        protected WorkOrderModel CurrentRubberWorkOrder = new WorkOrderModel();
        /// <summary>
        /// 排队中的工单
        /// </summary>
        protected List<WorkOrderModel> listWorkOrders = new List<WorkOrderModel>();
        /// <summary>
        /// 供料叫料队列
        /// </summary>
        protected List<CallSelectModel> FeedingSelectQueue = new List<CallSelectModel>();
        /// <summary>
        /// Assigned only in the constructor, and only when ConnectStation returns a device service;
        /// otherwise all three stay null.
        /// </summary>
        protected MainScales HostScale;
        protected MainScales DeputyScale;
        protected MainScales LiquidScale;
        /// <summary>
        /// Turns the rows of the first returned DataTable into FormulaDetailModel lists, both in
        /// OnGetWorkOrder and in UpdateFormulaDetail, before WorkOrderModelGroup groups them.
        /// </summary>
        protected global::Common.ConvertHelper<FormulaDetailModel> chFormulaDetailModel = new global::Common.ConvertHelper<FormulaDetailModel>();
        protected global::Common.ConvertHelper<MixerProcessModel> chMixerProcessModel = new global::Common.ConvertHelper<MixerProcessModel>();
        #endregion

        /// <summary>
        /// Overriding the default style key makes WPF apply the theme style keyed by
        /// CustomTemplate, the template that holds the start button.
        /// </summary>
        static CustomTemplate()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTemplate), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// Steps run in a fixed order: connect, build the three scales, let the subclass build its
        /// devices, and only then create the handshake and start the PLC signals. Any exception is
        /// logged as a Machine error and swallowed, which leaves a partly built control.
        /// </summary>
        public CustomTemplate() : base(Log.LogType.Machine)
        {
            try
            {
                global::DeviceService.Device.DeviceService deviceService = ConnectStation();
                // With no device service the constructor stops here, so no scales, no handshake
                // and no signal handlers exist.
                if (deviceService == null) return;

                #region 磅秤
                // The prefix becomes the PLC point names. For example, ScaleParam("Host", "1")
                // gives formula "Formula_Host", metering "HostMeteringFlag", discharge
                // "HostDischargeFlag" and measurement "HostMiddleScaleValue".
                HostScale = new MainScales(ScaleParam("Host", "1"), deviceService, CurrentWorkOrder);
                DeputyScale = new MainScales(ScaleParam("Deputy", "2"), deviceService, CurrentWorkOrder);
                LiquidScale = new MainScales(ScaleParam("Liquid", "3"), deviceService, CurrentWorkOrder);
                // All three scales share the same four handlers, so each handler tells them apart
                // only by the ScaleType string it receives.
                foreach (MainScales scale in new[] { HostScale, DeputyScale, LiquidScale })
                {
                    scale.MeteringComplete += OnScaleMeteringComplete;
                    scale.DischargeComplete += OnScaleDischargeComplete;
                    scale.MiddleCheckComplete += OnScaleMiddleCheckComplete;
                    scale.MiddleDischargeComplete += OnScaleMiddleDischargeComplete;
                }
                #endregion

                OnChildConstructors(deviceService);

                #region 交握与 PLC 讯号
                CreateHandshakes(OnDischargeComplete);
                StartSignals(OnPLCRunning, OnCallA, OnCallB, OnCallLocal, OnCallRemote);
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// Builds every point name by joining prefix and suffix. The measurement point is the one
        /// that uses the "MiddleScaleValue" suffix.
        /// </summary>
        private ScaleGroupParamModel ScaleParam(string prefix, string scaleType)
        {
            return new ScaleGroupParamModel
            {
                ScaleType = scaleType,
                Fromula = "Formula_" + prefix,
                MeteringStart = prefix + "MeteringFlag",
                DischargeStart = prefix + "DischargeFlag",
                MiddleCheck = prefix + "MiddleCheck",
                MiddleDischargeStart = prefix + "MiddleDischargeStart",
                FunctionFlag = prefix + "FunctionFlag",
                Measurement = prefix + "MiddleScaleValue"
            };
        }

        /// <summary>
        /// 启动按钮（待机时）：清空工单队列并载入工单
        /// </summary>
        protected override bool LoadWorkOrders()
        {
            // The queue is cleared first because OnGetWorkOrder only appends. A database error is
            // logged inside OnGetWorkOrder and leaves the queue empty, so this returns false.
            listWorkOrders.Clear();
            OnGetWorkOrder(strLineNo);
            return listWorkOrders.Count > 0;
        }

        #region 系统讯号
        /// <summary>
        /// PC Ready OFF：停止秤量，清除当前工单与磅秤
        /// </summary>
        protected virtual void OnSystemReadyOFF()
        {
            try
            {
                // If WriteReadyOFF reports failure, nothing is cleared and the current order and
                // scales keep their state.
                if (!WriteReadyOFF()) return;
                CurrentWorkOrder.Dispose();
                HostScale.Dispose();
                DeputyScale.Dispose();
                LiquidScale.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Machine);
            }
        }

        /// <summary>
        /// 系统复位时：OnSystemReset、OnMixerReset
        /// </summary>
        protected override void ResetStation()
        {
            // The general reset runs before the mixer reset.
            OnSystemReset();
            OnMixerReset();
        }

        /// <summary>
        /// 复位：清除叫料队列、工单队列、当前工单、胶料工单与磅秤，熄灭排料灯
        /// </summary>
        protected virtual void OnSystemReset()
        {
            // The call queue, the order queue, the current batch and the rubber order are emptied.
            // AutoScaleStep goes back to 0, and the two A discharge light flags are cleared
            // directly in RealTimeValue.
            FeedingSelectQueue.Clear();
            listWorkOrders.Clear();
            CurrentWorkOrder.Dispose();
            CurrentRubberWorkOrder.Dispose();
            AutoScaleStep = 0;
            HostScale.Dispose();
            DeputyScale.Dispose();
            LiquidScale.Dispose();
            SystemClass.RealTimeValue.lightsNotify.ADischarge = false;
            SystemClass.RealTimeValue.lightsNotify.ADischargeReady = false;
            // Raised last, so the schedule view refreshes only after all of the queues have been
            // emptied.
            RaiseRefreshSchedule();
        }

        /// <summary>
        /// 密炼机复位（有密炼机的机台覆写）
        /// </summary>
        public virtual void OnMixerReset()
        {
        }

        /// <summary>
        /// 子类建立自己的设备（胶料磅、密炼机等）
        /// </summary>
        protected virtual void OnChildConstructors(global::DeviceService.Device.DeviceService deviceService)
        {
        }

        /// <summary>
        /// PLC 运转中（开始生产）
        /// </summary>
        protected virtual void OnPLCRunning()
        {
        }

        /// <summary>
        /// 叫料 A（出库站）
        /// </summary>
        protected virtual void OnCallA()
        {
        }

        /// <summary>
        /// 叫料 B（进料站）
        /// </summary>
        protected virtual void OnCallB()
        {
        }

        /// <summary>
        /// 本地叫料讯号（"1"/"0"）
        /// </summary>
        protected virtual void OnCallLocal(object ActionEventArgs)
        {
        }

        /// <summary>
        /// 远端叫料讯号（"1"/"0"）
        /// </summary>
        protected virtual void OnCallRemote(object ActionEventArgs)
        {
        }

        public virtual void test1()
        {
        }

        public virtual void test2()
        {
        }
        #endregion

        #region 线圈（PC 写出，亮灯）
        protected void OnAMeteringON()
        {
            // Sets the station's MeteringA point to "1".
            station.Write("MeteringA", "1");
        }

        /// <summary>
        /// These four wrappers pass a fixed on or off value to the inherited light helpers.
        /// </summary>
        protected void OnADischargeON() { LightADischarge(true); }
        protected void OnADischargeOFF() { LightADischarge(false); }
        protected void OnADischargeReadyON() { LightADischargeReady(true); }
        protected void OnADischargeReadyOFF() { LightADischargeReady(false); }
        #endregion

        #region 排料完成交握
        /// <summary>
        /// 排料完成交握；PLC 回应后调用 OnDischargeComplete
        /// </summary>
        protected void OnDischargeCompleteRun()
        {
            // Starts the handshake that the constructor created with OnDischargeComplete as its
            // callback, so OnDischargeComplete runs only after the PLC answers.
            H_DischargeComplete.DeviceAction();
        }

        /// <summary>
        /// 排料完成交握完成
        /// </summary>
        protected virtual void OnDischargeComplete()
        {
        }
        #endregion

        #region 磅秤回报
        /// <summary>
        /// 磅秤计量完成（段已进入排料，实际值已写入）
        /// </summary>
        protected virtual void OnScaleMeteringComplete(string ScaleType)
        {
            // The base implementation only logs the scale type with the event text. Subclasses
            // that override this decide whether the log line is kept.
            WriteLog(ScaleType + " 计量完成");
        }

        /// <summary>
        /// 磅秤排料完成
        /// </summary>
        protected virtual void OnScaleDischargeComplete(string ScaleType)
        {
            // The base implementation only writes a log line.
            WriteLog(ScaleType + " 排料完成");
        }

        /// <summary>
        /// 中间桶校磅完成（段已进入中间桶待排料）
        /// </summary>
        protected virtual void OnScaleMiddleCheckComplete(string ScaleType)
        {
            // The base implementation only writes a log line.
            WriteLog(ScaleType + " 中间桶校磅完成");
        }

        /// <summary>
        /// 中间桶排料完成（中间桶的段已排料完成）
        /// </summary>
        protected virtual void OnScaleMiddleDischargeComplete(string ScaleType)
        {
            // The base implementation only writes a log line.
            WriteLog(ScaleType + " 中间桶排料完成");
        }
        #endregion

        #region 密炼工艺
        /// <summary>
        /// 执行下一个待执行的工艺步骤（状态 0 → 10，成为当前步骤）；没有时本批工艺结束。
        /// 本批的第一个步骤时工艺批次加 1，工艺批次即正在密炼的批次（载入时为已完成的批次）
        /// </summary>
        protected virtual void OnMixerProcessRun()
        {
            try
            {
                // Step states are used as 0 pending, 10 running and 1 done. A null step list
                // counts as "no pending step" and ends the batch at once.
                ProcessNotify processNotify = SystemClass.RealTimeValue.processNotify;
                WorkOrderProcessNotify step = processNotify.listWorkOrderProcessDetails == null ? null :
                    processNotify.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0).FirstOrDefault();
                if (step == null)
                {
                    OnMixerProcessEnd();
                    return;
                }
                // The batch counter rises only when every step is still 0, which means this is the
                // batch's first step. For example, with states [0,0,0] CurrentBatch goes from 4 to
                // 5 and step 1 becomes 10. With states [1,0,0] there is no increment.
                if (processNotify.listWorkOrderProcessDetails.All(ps => ps.ProcessState == 0))
                {
                    processNotify.CurrentBatch += 1;
                }
                step.ProcessState = 10;
                processNotify.CurrentProcess = step;
                processNotify.UpdateShowProcess();
                WriteLog("工艺步骤 " + step.StepNo + " " + step.ConfigCode + " 开始");
                // Called synchronously. If a subclass finishes the step inside this call and calls
                // OnUpdateProcessStateAndNextProcess, the next step starts nested within this
                // call.
                OnMixerProcessRunComplete();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Process);
            }
        }

        /// <summary>
        /// 当前工艺步骤已开始（子类按步骤类型动作）
        /// </summary>
        protected virtual void OnMixerProcessRunComplete()
        {
        }

        /// <summary>
        /// 当前工艺步骤完成（状态 1），执行下一步骤
        /// </summary>
        protected virtual void OnUpdateProcessStateAndNextProcess()
        {
            try
            {
                WorkOrderProcessNotify step = SystemClass.RealTimeValue.processNotify.CurrentProcess;
                // Only a running step (10) is marked done. A repeated call for the same step
                // leaves its state unchanged but still starts the next pending step.
                if (step != null && step.ProcessState == 10)
                {
                    step.ProcessState = 1;
                }
                OnMixerProcessRun();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Process);
            }
        }

        /// <summary>
        /// 本批工艺全部完成：工单的已完成工艺批次加 1（下一批的工艺批次在它第一个步骤开始时加）
        /// </summary>
        protected virtual void OnMixerProcessEnd()
        {
            WriteLog("密炼机当前批次所有工艺完成");
            // Counts the finished batch on the first queued order, not on an order matched by
            // line. With an empty queue it only logs. Step states are not reset to 0 here.
            if (listWorkOrders.Count > 0)
            {
                listWorkOrders[0].CurrentProcessBatch += 1;
            }
        }
        #endregion

        #region 工单
        /// <summary>
        /// 当前批次配方已更新：通知主窗口
        /// </summary>
        protected virtual void OnUpdateWorkBatch()
        {
            RaiseUpdateWorkBatch();
        }

        /// <summary>
        /// 更新工单状态（1 已下达、2 生产中、3 完成）
        /// </summary>
        protected virtual void OnUpdateWorkOrderState(AutoScale.Model.WorkOrderModel workOrderModel)
        {
            // Writes the new state through b_WorkOrder, then refreshes the schedule view.
            b_WorkOrder.UpdateWorkOrderState(workOrderModel);
            RaiseRefreshSchedule();
        }

        /// <summary>
        /// 载入这些线体的工单：明细分组成 工单 → 各磅配方 → 段配方
        /// </summary>
        protected virtual void OnGetWorkOrder(string[] strLineNo)
        {
            try
            {
                // Only the first table of the result is used. The schedule refresh is raised even
                // when no rows come back. It is skipped only when an exception is logged as a
                // DataBase error.
                DataSet ds = b_WorkOrder.GetWorkOrderEach(strLineNo);
                if (ds != null && ds.Tables.Count > 0)
                {
                    listWorkOrders.AddRange(WorkOrderModelGroup.GroupWorkOrders(chFormulaDetailModel.ConvertToList(ds.Tables[0])));
                }
                RaiseRefreshSchedule();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        /// <summary>
        /// 以该线体的工单建立当前批次：该工单的批次加 1（每次调用前进一批）并复制到当前工单；自动排料的段每个管道一项配方明细，
        /// 所有段为待下载；有自动排料的磅时为 true，并更新生产显示
        /// </summary>
        protected virtual bool UpdateCurrentBatchFormula(string LineNo)
        {
            try
            {
                // Takes the first queued order for the line. The current batch is emptied before
                // the null check, so an unknown line leaves CurrentWorkOrder empty and returns
                // false.
                WorkOrderModel workOrder = listWorkOrders.Where(ln => ln.LineNo == LineNo).FirstOrDefault();
                CurrentWorkOrder.Dispose();
                if (workOrder == null) return false;
                CurrentWorkOrder.WorkOrderNo = workOrder.WorkOrderNo;
                CurrentWorkOrder.FinishBatch = workOrder.FinishBatch;
                CurrentWorkOrder.Batch = workOrder.Batch;
                CurrentWorkOrder.isComplete = workOrder.isComplete;
                CurrentWorkOrder.BU_Code = workOrder.BU_Code;
                CurrentWorkOrder.FormulaNo = workOrder.FormulaNo;
                CurrentWorkOrder.LineNo = workOrder.LineNo;
                CurrentWorkOrder.StartBatch = workOrder.StartBatch;
                // The queued order's batch advances on every call that finds the line, even one
                // that later returns false. For example, CurrentBatch 2 becomes 3, and every
                // copied section and detail is tagged with batch 3.
                workOrder.CurrentBatch += 1;
                CurrentWorkOrder.CurrentBatch = workOrder.CurrentBatch;
                foreach (ScaleFormulaModel sfm in workOrder.listScaleFormulas)
                {
                    ScaleFormulaModel scaleFormula = new ScaleFormulaModel();
                    scaleFormula.FormulaType = sfm.FormulaType;
                    scaleFormula.ScaleFormulaType = sfm.ScaleFormulaType;
                    foreach (SectionFormulaModel section in sfm.listSectionFormulas)
                    {
                        SectionFormulaModel sectionFormula = new SectionFormulaModel();
                        sectionFormula.WorkOrderNo = workOrder.WorkOrderNo;
                        sectionFormula.FormulaNo = workOrder.FormulaNo;
                        sectionFormula.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                        sectionFormula.Section = section.Section;
                        sectionFormula.Interval = section.Interval;
                        // Every new section starts at discharge index 0 in DownloadFormula, which
                        // marks it as waiting for its formula download.
                        sectionFormula.DischargeIndex = 0;
                        sectionFormula.meteringState = MeteringStateEnum.DownloadFormula;
                        if (scaleFormula.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge)
                        {
                            // 每个管道一项，按管道顺序；配方中没有的管道为空项
                            for (int j = 0; j < strConduitNo.Length; j++)
                            {
                                FormulaDetailModel detail = new FormulaDetailModel();
                                detail.ConduitNoSort = j + 1;
                                detail.ConduitNo = strConduitNo[j];
                                detail.Sequence = 13;
                                FormulaDetailModel fd = section.listFormulaDetails.Where(d => d.ConduitNo == strConduitNo[j]).LastOrDefault();
                                if (fd != null) CopyDetail(fd, detail, CurrentWorkOrder.CurrentBatch);
                                sectionFormula.listFormulaDetails.Add(detail);
                            }
                        }
                        else
                        {
                            // Scales that are not auto-discharge copy their details in their given
                            // order and keep the sort number from the source.
                            foreach (FormulaDetailModel fd in section.listFormulaDetails)
                            {
                                FormulaDetailModel detail = new FormulaDetailModel();
                                detail.ConduitNoSort = fd.ConduitNoSort;
                                detail.ConduitNo = fd.ConduitNo;
                                CopyDetail(fd, detail, CurrentWorkOrder.CurrentBatch);
                                sectionFormula.listFormulaDetails.Add(detail);
                            }
                        }
                        scaleFormula.listSectionFormulas.Add(sectionFormula);
                    }
                    CurrentWorkOrder.listScaleFormulas.Add(scaleFormula);
                }
                // Without any auto-discharge scale, the method returns false before the production
                // display is updated and before OnUpdateWorkBatch is raised.
                if (CurrentWorkOrder.listScaleFormulas.Where(ft => ft.ScaleFormulaType == ScaleFormulaTypeEnum.AutoDischarge).Count() == 0)
                {
                    return false;
                }
                SystemClass.RealTimeValue.currentProductionNotify.LineNo = CurrentWorkOrder.LineNo;
                SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo = CurrentWorkOrder.WorkOrderNo;
                SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                // The display's Batch field receives FinishBatch, not the order's Batch.
                SystemClass.RealTimeValue.currentProductionNotify.Batch = CurrentWorkOrder.FinishBatch;
                SystemClass.RealTimeValue.currentProductionNotify.FormulaNo = CurrentWorkOrder.FormulaNo;
                OnUpdateWorkBatch();
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }

        /// <summary>
        /// The batch comes from the caller, not from the source row, so copies can be tagged with
        /// the production batch or the rubber batch. OriginalWeight starts equal to SetValue.
        /// </summary>
        private static void CopyDetail(FormulaDetailModel fd, FormulaDetailModel detail, int currentBatch)
        {
            detail.LineNo = fd.LineNo;
            detail.WorkOrderNo = fd.WorkOrderNo;
            detail.Batch = fd.Batch;
            detail.CurrentBatch = currentBatch;
            detail.FormulaType = fd.FormulaType;
            detail.Section = fd.Section;
            detail.Sequence = fd.Sequence;
            detail.MaterialNo = fd.MaterialNo;
            detail.SetValue = fd.SetValue;
            detail.OriginalWeight = fd.SetValue;
            detail.AreaNo = fd.AreaNo;
            detail.BarrelNo = fd.BarrelNo;
            detail.BucketNo = fd.BucketNo;
            detail.BucketGroupNo = fd.BucketGroupNo;
            detail.Speed = fd.Speed;
            detail.Drop = fd.Drop;
            detail.OverproofUp = fd.OverproofUp;
            detail.OverproofDown = fd.OverproofDown;
            detail.StopValue = fd.StopValue;
        }

        /// <summary>
        /// 胶料下一批：胶料工单换成这张工单（复位后的第一次），胶料批次小于完成批次时加 1，
        /// 把胶料配方（类型 0）各段以待下载加入胶料段队列
        /// </summary>
        protected void UpdateRubberFormula(string workOrderNo)
        {
            try
            {
                // Does nothing if the order is not queued.
                WorkOrderModel workOrder = listWorkOrders.Where(wo => wo.WorkOrderNo == workOrderNo).FirstOrDefault();
                if (workOrder == null) return;
                // Header fields, including the rubber batch counter, are copied only when the
                // order changes. For the same order, only Batch, FinishBatch and isComplete are
                // refreshed, and the counter and the queued sections are kept.
                if (CurrentRubberWorkOrder.WorkOrderNo != workOrder.WorkOrderNo)
                {
                    CurrentRubberWorkOrder.Dispose();
                    CurrentRubberWorkOrder.WorkOrderNo = workOrder.WorkOrderNo;
                    CurrentRubberWorkOrder.LineNo = workOrder.LineNo;
                    CurrentRubberWorkOrder.BU_Code = workOrder.BU_Code;
                    CurrentRubberWorkOrder.FormulaNo = workOrder.FormulaNo;
                    CurrentRubberWorkOrder.StartBatch = workOrder.StartBatch;
                    CurrentRubberWorkOrder.CurrentBatch = workOrder.CurrentBatch;
                    CurrentRubberWorkOrder.CurrentRubberBatch = workOrder.CurrentRubberBatch;
                }
                CurrentRubberWorkOrder.Batch = workOrder.Batch;
                CurrentRubberWorkOrder.FinishBatch = workOrder.FinishBatch;
                CurrentRubberWorkOrder.isComplete = workOrder.isComplete;
                ScaleFormulaModel rubber = workOrder.listScaleFormulas.Where(ft => ft.FormulaType == "0").FirstOrDefault();
                // Stops when there is no formula of type "0" or when the rubber batch has reached
                // FinishBatch. For example, with FinishBatch 5 and rubber batch 4, one call raises
                // the batch to 5 and queues its sections, and the next call stops here.
                if (rubber == null || CurrentRubberWorkOrder.CurrentRubberBatch >= CurrentRubberWorkOrder.FinishBatch) return;
                CurrentRubberWorkOrder.CurrentRubberBatch += 1;
                foreach (SectionFormulaModel section in rubber.listSectionFormulas)
                {
                    SectionFormulaModel sectionFormula = new SectionFormulaModel();
                    sectionFormula.WorkOrderNo = workOrder.WorkOrderNo;
                    sectionFormula.FormulaNo = workOrder.FormulaNo;
                    sectionFormula.CurrentBatch = CurrentRubberWorkOrder.CurrentRubberBatch;
                    sectionFormula.Section = section.Section;
                    sectionFormula.Interval = section.Interval;
                    sectionFormula.meteringState = MeteringStateEnum.DownloadFormula;
                    foreach (FormulaDetailModel fd in section.listFormulaDetails)
                    {
                        FormulaDetailModel detail = new FormulaDetailModel();
                        detail.ConduitNoSort = fd.ConduitNoSort;
                        detail.ConduitNo = fd.ConduitNo;
                        CopyDetail(fd, detail, CurrentRubberWorkOrder.CurrentRubberBatch);
                        sectionFormula.listFormulaDetails.Add(detail);
                    }
                    // Sections are appended to the rubber queue, so batches that are not yet
                    // consumed stay ahead of this one.
                    CurrentRubberWorkOrder.listRubberSectionFormulas.Add(sectionFormula);
                }
                SystemClass.RealTimeValue.currentRubberNotify.WorkOrderNo = CurrentRubberWorkOrder.WorkOrderNo;
                SystemClass.RealTimeValue.currentRubberNotify.FormulaNo = CurrentRubberWorkOrder.FormulaNo;
                SystemClass.RealTimeValue.currentRubberNotify.Batch = CurrentRubberWorkOrder.Batch;
                SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = CurrentRubberWorkOrder.FinishBatch;
                SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentRubberWorkOrder.CurrentRubberBatch;
                // The maximum section is set only when there are sections, because Max throws on
                // an empty sequence.
                if (rubber.listSectionFormulas.Count > 0)
                {
                    SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberMaxSection = rubber.listSectionFormulas.Max(s => s.Section);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        /// <summary>
        /// 重新读取工单配方（参数修改或目标批次改变后），再把落差、允差、慢速、停止值更新到当前批次尚未计量的段
        /// </summary>
        public virtual bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                // Returns false when the order is not queued or on a logged exception. It returns
                // true when the reload yields nothing, in which case nothing has changed.
                WorkOrderModel upWorkOrder = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (upWorkOrder == null) return false;
                DataSet ds = b_WorkOrder.GetUpdateWorkOrderEach(strWorkOrderNO);
                if (ds == null || ds.Tables.Count == 0) return true;
                WorkOrderModel reloaded = WorkOrderModelGroup.GroupWorkOrders(chFormulaDetailModel.ConvertToList(ds.Tables[0])).FirstOrDefault();
                if (reloaded == null) return true;
                upWorkOrder.LineNo = reloaded.LineNo;
                upWorkOrder.Batch = reloaded.Batch;
                // The queued order's formulas are replaced as a whole, together with LineNo and
                // Batch. FinishBatch and the rubber order are not touched.
                upWorkOrder.listScaleFormulas = reloaded.listScaleFormulas;
                if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                {
                    CurrentWorkOrder.Batch = reloaded.Batch;
                    foreach (ScaleFormulaModel sfm in CurrentWorkOrder.listScaleFormulas)
                    {
                        ScaleFormulaModel upSfm = reloaded.listScaleFormulas.Where(ft => ft.FormulaType == sfm.FormulaType).FirstOrDefault();
                        if (upSfm == null) continue;
                        // Only sections still in DownloadFormula or TimeFormula are updated;
                        // sections already being metered keep their values. Matching goes by
                        // formula type, then section, then conduit, and SetValue is never changed.
                        foreach (SectionFormulaModel sf in sfm.listSectionFormulas.Where(s => s.meteringState == MeteringStateEnum.DownloadFormula || s.meteringState == MeteringStateEnum.TimeFormula))
                        {
                            SectionFormulaModel upSf = upSfm.listSectionFormulas.Where(s => s.Section == sf.Section).FirstOrDefault();
                            if (upSf == null) continue;
                            foreach (FormulaDetailModel fd in sf.listFormulaDetails)
                            {
                                FormulaDetailModel upFd = upSf.listFormulaDetails.Where(d => d.ConduitNo == fd.ConduitNo).FirstOrDefault();
                                if (upFd == null) continue;
                                fd.Drop = upFd.Drop;
                                fd.OverproofDown = upFd.OverproofDown;
                                fd.OverproofUp = upFd.OverproofUp;
                                fd.Speed = upFd.Speed;
                                fd.StopValue = upFd.StopValue;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }

        /// <summary>
        /// 改变当前工单的结束批次与是否强制完成：每个机台（MSMachine、SSMachine、ProcessControl 及其子类）自行覆写
        /// </summary>
        public virtual bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            // The base class changes nothing and reports false.
            return false;
        }
        #endregion

        #region 存储数据库（背景执行）
        /// <summary>
        /// 胶料上传的分次计量记录
        /// </summary>
        protected void AddRubberWeighingRealTimeValue(WeighingRecordModel weighingRecordModel)
        {
            // Rubber partial metering records go through the same inherited path as other weighing
            // records.
            AddWeighingRealTimeValue(weighingRecordModel);
        }

        /// <summary>
        /// 胶料上传（条码）记录，并显示胶料磅的值
        /// </summary>
        protected void AddRubberValue(WeighingRecordModel weighingRecordModel)
        {
            // A null record is ignored. Otherwise the rubber scale display is set first and the
            // barcode record is queued through SaveInBackground.
            if (weighingRecordModel == null) return;
            SystemClass.RealTimeValue.currentRubberNotify.ScaleValue = weighingRecordModel.WeighingValue;
            SaveInBackground(() => b_WeighingRecord.AddRubberBarcode(weighingRecordModel));
        }
        #endregion
    }
}
