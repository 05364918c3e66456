/*
 * 工作站（StationUI 的 Master* 工作站）的基类：一个启动按钮的控件（Themes/Generic.xaml 的 PART_ButtonStart），
 * 连接配料秤站台（MasterScale01）的 PLC。建构时建立主磅、副磅、液磅，再调用 ON_ChildConstructors 让子类建立
 * 胶料磅等；PLC 讯号（运转中、叫料 A/B、本地/远端、自动/手动、胶料交握）与磅秤的完成回报分别调用对应的 ON_ 方法，
 * 子类覆写这些方法实现各站的流程。工单经 B_WorkOrder 载入并分组，称量记录经 B_WeighingRecord 写入。
 * PLC 讯号的回报在站台轮询的背景线程上依序调用；按钮与 MState 在界面线程上更新。
 * 与机台基类相同的部分（事件、MState 与启动按钮、PLC 讯号、系统讯号、记录写入）在 Scales.StationTemplate。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using AutoScale.BLL.AWS;
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Scales;
using global::DeviceService.Handshake;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;
using Log = global::Common.Log;

namespace AutoWeighingSystem.Business.StationUI
{
    public class CustomTemplate : StationTemplate
    {
        #region 字段
        /// <summary>
        /// Created in the constructor through station.Handshake after CreateHandshakes, and fired
        /// by ON_RemoteDischargeCompleteRun. It stays unset if the constructor returns early
        /// because ConnectStation gave null.
        /// </summary>
        private PCRequestHandshake H_RemoteDischargeComplete;
        /// <summary>
        /// 当前生产的工单
        /// </summary>
        protected WorkOrder CurrentWorkOrder = new WorkOrder();
        /// <summary>
        /// 排队中的工单
        /// </summary>
        protected List<WorkOrder> listWorkOrders = new List<WorkOrder>();
        /// <summary>
        /// 胶料段配方队列（交给胶料磅）
        /// </summary>
        private List<SectionFormula> listRubberSectionFormulaModels = new List<SectionFormula>();
        /// <summary>
        /// 供料叫料队列
        /// </summary>
        protected List<CallSelect> FeedingSelectQueue = new List<CallSelect>();
        /// <summary>
        /// HostScale, DeputyScale and LiquidScale are built with type codes "1", "2" and "3". These
        /// are the same codes that ON_ScaleDischargeComplete compares against a ScaleFormulaType's
        /// FormulaType. All three receive the same CurrentWorkOrder instance.
        /// </summary>
        protected MainStation HostScale;
        protected MainStation DeputyScale;
        protected MainStation LiquidScale;
        /// <summary>
        /// Turns the rows of the work-order query's first table into FormulaDetail objects for
        /// WorkOrderGroup.GroupWorkOrders.
        /// </summary>
        protected global::Common.ConvertHelper<FormulaDetail> chFormulaModel = new global::Common.ConvertHelper<FormulaDetail>();
        /// <summary>
        /// Turns the rows of the process query into WorkOrderProcess objects, which
        /// WorkOrderGroup.GroupWorkOrderProcess attaches to the queued orders.
        /// </summary>
        protected global::Common.ConvertHelper<WorkOrderProcess> chWorkOrderProcess = new global::Common.ConvertHelper<WorkOrderProcess>();
        protected global::Common.ConvertHelper<WorkOrderProcessNotify> chWorkOrderProcessNotify = new global::Common.ConvertHelper<WorkOrderProcessNotify>();
        #endregion

        /// <summary>
        /// Overrides the default style key so WPF looks up this control's template by its own type
        /// in the theme dictionary, instead of inheriting the base class's template.
        /// </summary>
        static CustomTemplate()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTemplate), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// The constructor runs in a fixed order: connect, build and subscribe the three scales,
        /// let the subclass build its devices, then create the handshakes and start the PLC
        /// signals. Because the signals start last, the scales and the subclass devices already
        /// exist when the first callback arrives. ON_ChildConstructors is called from this base
        /// constructor, so it runs before the subclass's own constructor body.
        /// </summary>
        public CustomTemplate() : base(Log.LogType.Station)
        {
            try
            {
                // When ConnectStation returns null, the constructor stops here, and the scales and
                // the remote handshake are never assigned.
                global::DeviceService.Device.DeviceService deviceService = ConnectStation();
                if (deviceService == null) return;

                #region 磅秤
                // For example, ScaleParam("Host", "1") yields the tags "Formula_Host",
                // "HostMeteringFlag", "HostDischargeFlag" and "HostMiddleScaleValue" for the host
                // scale.
                HostScale = new MainStation(ScaleParam("Host", "1"), deviceService, CurrentWorkOrder);
                DeputyScale = new MainStation(ScaleParam("Deputy", "2"), deviceService, CurrentWorkOrder);
                LiquidScale = new MainStation(ScaleParam("Liquid", "3"), deviceService, CurrentWorkOrder);
                // The same five handlers are attached to every scale. The handlers that take a
                // ScaleType string use it to tell which scale reported.
                foreach (MainStation scale in new[] { HostScale, DeputyScale, LiquidScale })
                {
                    scale.MeteringComplete += ON_ScaleMeteringComplete;
                    scale.MeteringFlagComplete += ON_ScaleMeteringFlag;
                    scale.DischargeComplete += ON_ScaleDischargeComplete;
                    scale.MiddleCheckComplete += ON_ScaleMiddleCheckComplete;
                    scale.MiddleDischargeComplete += ON_ScaleMiddleDischargeComplete;
                }
                #endregion

                // The field itself is passed, so the subclass and UpdateCurrentBatchRubberFormula
                // share one list object. For that reason ON_Reset clears this list in place and
                // never replaces it.
                ON_ChildConstructors(deviceService, listRubberSectionFormulaModels);

                #region 交握与 PLC 讯号
                CreateHandshakes(null);
                H_RemoteDischargeComplete = station.Handshake("RemoteDischargeComplete", null);
                // The five callbacks map, in order, to PLC running, call A, call B, the local call
                // signal and the remote call signal.
                StartSignals(ON_PLCRunning, ON_CallA, ON_CallB, ON_CallLocal, ON_CallRemote);
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception during construction is only logged, which can leave the station
                // with some scales, handshakes or signals not set up.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// Derives every PLC tag name for a scale from one prefix. The discharge, middle-check,
        /// function and measurement tags all follow the pattern prefix plus a fixed suffix; the
        /// formula tag is "Formula_" plus the prefix. The property name Fromula is used as
        /// declared.
        /// </summary>
        private ScaleGroupParam ScaleParam(string prefix, string scaleType)
        {
            return new ScaleGroupParam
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
            // GetWorkOrder appends to listWorkOrders, so clearing first keeps a repeated start
            // from queuing the same orders twice.
            listWorkOrders.Clear();
            GetWorkOrder(strLineNo);
            // The result is false both when no order was found and when the load threw, because
            // GetWorkOrder logs its exceptions instead of passing them on.
            return listWorkOrders.Count > 0;
        }

        #region 系统讯号
        /// <summary>
        /// PC Ready OFF：停止秤量，清除当前工单与磅秤
        /// </summary>
        protected virtual void ON_SystemReadyOFF()
        {
            try
            {
                // If writing Ready OFF fails, nothing is cleared. Unlike ON_Reset, this path
                // leaves the queued orders, the feeding queue and the rubber section queue in
                // place.
                if (!WriteReadyOFF()) return;
                SystemClass.RealTimeValue.currentRubberNotify.Dispose();
                CurrentWorkOrder.WorkOrderClear();
                HostScale.Dispose();
                DeputyScale.Dispose();
                LiquidScale.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// 系统复位时：ON_Reset、ON_MixerReset
        /// </summary>
        protected override void ResetStation()
        {
            // Station-level queues and scales are reset first; the mixer hook runs after.
            ON_Reset();
            ON_MixerReset();
        }

        /// <summary>
        /// 复位：清除叫料队列、工单队列、当前工单、胶料段与磅秤，熄灭排料灯
        /// </summary>
        protected virtual void ON_Reset()
        {
            // The lists are cleared rather than replaced, because the rubber section list is
            // shared with the subclass devices.
            FeedingSelectQueue.Clear();
            listWorkOrders.Clear();
            listRubberSectionFormulaModels.Clear();
            CurrentWorkOrder.WorkOrderClear();
            // AutoScaleStep is the step counter that multi-section stations compare against
            // DischargeIndex (the section number); 0 restarts the sequence.
            AutoScaleStep = 0;
            HostScale.Dispose();
            DeputyScale.Dispose();
            LiquidScale.Dispose();
            // Both A discharge lights are switched off directly on the shared lightsNotify object.
            SystemClass.RealTimeValue.lightsNotify.ADischarge = false;
            SystemClass.RealTimeValue.lightsNotify.ADischargeReady = false;
            // Lets the schedule display show the now-empty queue.
            RaiseRefreshSchedule();
        }

        /// <summary>
        /// 密炼机复位（有密炼机的工作站覆写）
        /// </summary>
        public virtual void ON_MixerReset()
        {
        }

        /// <summary>
        /// 子类建立自己的设备（胶料磅等）；胶料段队列与工作站共用
        /// </summary>
        protected virtual void ON_ChildConstructors(global::DeviceService.Device.DeviceService deviceService, List<SectionFormula> listRubberSectionFormulaModels)
        {
        }

        /// <summary>
        /// PLC 运转中（开始生产）
        /// </summary>
        protected virtual void ON_PLCRunning()
        {
        }

        /// <summary>
        /// 叫料 A（出库站）
        /// </summary>
        protected virtual void ON_CallA()
        {
        }

        /// <summary>
        /// 叫料 B（进料站）
        /// </summary>
        protected virtual void ON_CallB()
        {
        }

        /// <summary>
        /// 本地叫料讯号（"1"/"0"）
        /// </summary>
        protected virtual void ON_CallLocal(object ActionEventArgs)
        {
        }

        /// <summary>
        /// 远端叫料讯号（"1"/"0"）
        /// </summary>
        protected virtual void ON_CallRemote(object ActionEventArgs)
        {
        }
        #endregion

        #region 线圈（PC 写出，亮灯）
        /// <summary>
        /// The calling, metering, B discharge and B ready methods each write "1" or "0" to a PLC
        /// coil named by the title. These void wrappers do not pass on Coil's result, so a failed
        /// write goes unnoticed by the caller.
        /// </summary>
        protected virtual void ON_ACallON() { Coil("CallingA", "1"); }
        protected virtual void ON_ACallOFF() { Coil("CallingA", "0"); }
        protected virtual void ON_BCallON() { Coil("CallingB", "1"); }
        protected virtual void ON_BCallOFF() { Coil("CallingB", "0"); }
        protected virtual void ON_AMeteringON() { Coil("MeteringA", "1"); }
        protected virtual void ON_AMeteringOFF() { Coil("MeteringA", "0"); }
        protected virtual void ON_BMeteringON() { Coil("MeteringB", "1"); }
        protected virtual void ON_BMeteringOFF() { Coil("MeteringB", "0"); }
        protected virtual void ON_BDischargeON() { Coil("DischargeB", "1"); }
        protected virtual void ON_BDischargeOFF() { Coil("DischargeB", "0"); }
        protected virtual void ON_BDischargeReadyON() { Coil("DischargeBReady", "1"); }
        protected virtual void ON_BDischargeReadyOFF() { Coil("DischargeBReady", "0"); }
        /// <summary>
        /// The A discharge and A ready lights do not use a coil; they go through the base class's
        /// LightADischarge and LightADischargeReady.
        /// </summary>
        protected virtual void ON_ADischargeON() { LightADischarge(true); }
        protected virtual void ON_ADischargeOFF() { LightADischarge(false); }
        protected virtual void ON_ADischargeReadyON() { LightADischargeReady(true); }
        protected virtual void ON_ADischargeReadyOFF() { LightADischargeReady(false); }

        /// <summary>
        /// Returns whatever station.Write reports for writing the value to the titled address.
        /// </summary>
        private bool Coil(string title, string value)
        {
            return station.Write(title, value);
        }
        #endregion

        #region 排料完成交握
        /// <summary>
        /// 本地排料完成交握
        /// </summary>
        protected virtual void ON_DischargeCompleteRun()
        {
            // H_DischargeComplete is not declared here; it is used as provided by the base class.
            H_DischargeComplete.DeviceAction();
        }

        /// <summary>
        /// 远端排料完成交握
        /// </summary>
        protected virtual void ON_RemoteDischargeCompleteRun()
        {
            H_RemoteDischargeComplete.DeviceAction();
        }
        #endregion

        #region 磅秤回报
        /// <summary>
        /// 磅秤计量完成（段已进入排料）
        /// </summary>
        protected virtual void ON_ScaleMeteringComplete(string ScaleType)
        {
            // ScaleType is the reporting scale's type code, for example "2" for the deputy scale.
            WriteLog(ScaleType + " 计量完成");
        }

        /// <summary>
        /// 计量旗标已写入
        /// </summary>
        protected virtual void ON_ScaleMeteringFlag(bool BMetering)
        {
            // The flag reported by the scale is copied to the real-time metering notifier that the
            // display reads.
            SystemClass.RealTimeValue.currentMeteringNotify.MeteringState = BMetering;
        }

        /// <summary>
        /// 磅秤排料完成：第一个排料中的段在段落式（MachineType 0）排料完成，其它进入中间桶校磅；写入称量记录
        /// </summary>
        protected virtual void ON_ScaleDischargeComplete(string ScaleType)
        {
            try
            {
                // This picks the first section of the matching scale formula whose state is
                // Discharge. If the scale has no formula, or none of its sections is discharging,
                // the method returns without writing any record.
                ScaleFormulaType sft = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == ScaleType).FirstOrDefault();
                SectionFormula sf = sft == null ? null : sft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Discharge).FirstOrDefault();
                if (sf == null) return;
                // With MachineType "0" the section is finished at this point. Any other machine
                // type moves it to MiddleChecking, which the middle-bucket check reports later.
                // For example, the deputy scale "2" discharging section 1 on a type "0" machine
                // marks that section DischargeComplete.
                sf.meteringState = SystemClass.SystemSetting.MachineType == "0" ? MeteringState.DischargeComplete : MeteringState.MiddleChecking;
                List<WeighingRecordModel> listWeighing = new List<WeighingRecordModel>();
                // Only details that actually weighed something are recorded. The empty placeholder
                // conduits built for automatic discharge keep ActualValue 0 and are skipped.
                foreach (FormulaDetail fd in sf.listFormulaDetails.Where(fd => fd.ActualValue > 0))
                {
                    // The record's area number is AreaNo + 1, converting the zero-based area to
                    // one-based (0 becomes 1). The channel is ConduitNoSort and the step is the
                    // section number.
                    listWeighing.Add(new WeighingRecordModel
                    {
                        WorkOrderNo = fd.WorkOrderNo,
                        WeighingValue = fd.ActualValue,
                        AreaNo = fd.AreaNo + 1,
                        Batch = CurrentWorkOrder.CurrentBatch,
                        BucketNo = fd.BarrelNo,
                        BucketGroupNo = fd.BucketGroupNo,
                        ChannelNo = fd.ConduitNoSort,
                        MaterialNo = fd.MaterialNo,
                        ScaleNo = ScaleType,
                        StepNo = sf.Section
                    });
                }
                AddWeighingRecord(listWeighing);
                WriteLog(ScaleType + " 排料完成");
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Station);
            }
        }

        /// <summary>
        /// 中间桶校磅完成（段已进入中间桶待排料）
        /// </summary>
        protected virtual void ON_ScaleMiddleCheckComplete(string ScaleType)
        {
            WriteLog(ScaleType + " 中间桶校磅完成");
        }

        /// <summary>
        /// 中间桶排料完成（中间桶的段已排料完成）
        /// </summary>
        protected virtual void ON_ScaleMiddleDischargeComplete(string ScaleType)
        {
            WriteLog(ScaleType + " 中间桶排料完成");
        }
        #endregion

        #region 工单
        /// <summary>
        /// 当前批次配方已更新：通知主窗口
        /// </summary>
        protected virtual void ON_UpdateWorkBatch()
        {
            // Tells the main window that the current batch formula changed.
            RaiseUpdateWorkBatch();
        }

        /// <summary>
        /// 更新工单状态（1 已下达、2 生产中、3 完成）
        /// </summary>
        protected virtual void ON_UpdateWorkOrderState(WorkOrderModel workOrderModel)
        {
            // Saves the new state through the business layer, then refreshes the schedule display.
            b_WorkOrder.UpdateWorkOrderState(workOrderModel);
            RaiseRefreshSchedule();
        }

        /// <summary>
        /// 载入这些线体的工单：明细分组成 工单 → 各磅配方 → 段配方，再挂上工艺步骤
        /// </summary>
        protected virtual void GetWorkOrder(string[] strLineNo)
        {
            try
            {
                // Queries the work orders for all of the station's line numbers at once.
                DataSet ds = b_WorkOrder.GetWorkOrderEach(strLineNo);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Flat detail rows are grouped into orders, then scale formulas, then
                    // sections.
                    List<WorkOrder> orders = WorkOrderGroup.GroupWorkOrders(chFormulaModel.ConvertToList(ds.Tables[0]));
                    foreach (WorkOrder wo in orders)
                    {
                        // Each order overwrites the same rubber notifier, so the last order in the
                        // list decides the values. For example, with orders whose
                        // CurrentBatch/Batch are 3/10 and then 0/5, the notifier ends at 0 and 5.
                        SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch = wo.CurrentBatch;
                        SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = wo.Batch;
                    }
                    listWorkOrders.AddRange(orders);
                    if (listWorkOrders.Count > 0)
                    {
                        // Process steps are fetched for every queued order, not only the newly
                        // added ones, in the configured system language.
                        DataSet dsProcess = b_Process.GetWorkOrderProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), SystemClass.SystemSetting.Language);
                        if (dsProcess.Tables.Count > 0)
                        {
                            WorkOrderGroup.GroupWorkOrderProcess(listWorkOrders, chWorkOrderProcess.ConvertToList(dsProcess.Tables[0]));
                        }
                    }
                }
                // The schedule is refreshed even when nothing was loaded.
                RaiseRefreshSchedule();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
        }

        /// <summary>
        /// 以该线体的工单建立当前批次（批次为已完成批次 + 1）：自动排料的段每个管道一项配方明细，
        /// 所有段为待下载；更新生产与工艺显示
        /// </summary>
        protected virtual bool UpdateCurrentBatchFormula(string LineNo)
        {
            try
            {
                // The first queued order on that line is used.
                WorkOrder workOrder = listWorkOrders.Where(w => w.LineNo == LineNo).FirstOrDefault();
                // Clearing happens before the null check, so a line without orders leaves the
                // current work order empty and the method returns false.
                CurrentWorkOrder.WorkOrderClear();
                if (workOrder == null) return false;
                CurrentWorkOrder.LineNo = workOrder.LineNo;
                CurrentWorkOrder.BU_Code = workOrder.BU_Code;
                CurrentWorkOrder.WorkOrderNo = workOrder.WorkOrderNo;
                CurrentWorkOrder.FormulaNo = workOrder.FormulaNo;
                CurrentWorkOrder.Batch = workOrder.Batch;
                CurrentWorkOrder.isComplete = workOrder.isComplete;
                CurrentWorkOrder.FinishBatch = workOrder.FinishBatch;
                // The batch being produced is the order's completed count plus one; a CurrentBatch
                // of 4 makes batch 5 current.
                CurrentWorkOrder.CurrentBatch = workOrder.CurrentBatch + 1;
                CurrentWorkOrder.StartBatch = workOrder.StartBatch;

                SystemClass.RealTimeValue.currentProductionNotify.LineNo = workOrder.LineNo;
                SystemClass.RealTimeValue.currentProductionNotify.WorkOrderNo = workOrder.WorkOrderNo;
                SystemClass.RealTimeValue.currentProductionNotify.FormulaNo = workOrder.FormulaNo;
                // In the production display, Batch shows the order's finish batch, while
                // CurrentBatch shows the batch now being made.
                SystemClass.RealTimeValue.currentProductionNotify.Batch = workOrder.FinishBatch;
                SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch = workOrder.CurrentBatch + 1;

                foreach (ScaleFormulaType sft in workOrder.listScaleFormulas)
                {
                    ScaleFormulaType scaleFormulaType = new ScaleFormulaType();
                    scaleFormulaType.FormulaType = sft.FormulaType;
                    // Formula types "1", "2" and "3" (the three scales) discharge automatically.
                    // Every other type, including rubber "0", is treated as manual discharge.
                    switch (sft.FormulaType)
                    {
                        case "1":
                        case "2":
                        case "3":
                            scaleFormulaType.FormulaTypeSelection = FormulaTypes.AutoDischarge;
                            break;
                        default:
                            scaleFormulaType.FormulaTypeSelection = FormulaTypes.ManualDischarge;
                            break;
                    }
                    foreach (SectionFormula sf in sft.listSectionFormulas)
                    {
                        SectionFormula sectionFormula = new SectionFormula();
                        sectionFormula.Section = sf.Section;
                        sectionFormula.Interval = sf.Interval;
                        // 第几次投入放料：按段次（多段站以 AutoScaleStep = 段次 比对）
                        sectionFormula.DischargeIndex = sf.Section;
                        sectionFormula.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                        // Every section of the new batch starts in DownloadFormula, which is also
                        // the state UpdateFormulaDetail is still allowed to change.
                        sectionFormula.meteringState = MeteringState.DownloadFormula;
                        if (scaleFormulaType.FormulaTypeSelection == FormulaTypes.AutoDischarge)
                        {
                            // 每个管道一项，按管道顺序；配方中没有的管道为空项
                            for (int i = 0; i < strConduitNo.Length; i++)
                            {
                                // Each detail's position follows strConduitNo, not the formula.
                                // With conduits {"A","B","C"} and a section that uses only "B",
                                // three details are built with ConduitNoSort 1 to 3, and only the
                                // second is filled. Sequence 13 stays on the placeholders;
                                // CopyDetail overwrites it for a matched conduit.
                                FormulaDetail formulaDetail = new FormulaDetail();
                                formulaDetail.ConduitNoSort = i + 1;
                                formulaDetail.ConduitNo = strConduitNo[i];
                                formulaDetail.Sequence = 13;
                                // If a section lists the same conduit more than once, the last
                                // entry wins.
                                FormulaDetail fd = sf.listFormulaDetails.Where(d => d.ConduitNo == strConduitNo[i]).LastOrDefault();
                                if (fd != null)
                                {
                                    CopyDetail(fd, formulaDetail);
                                }
                                sectionFormula.listFormulaDetails.Add(formulaDetail);
                            }
                        }
                        else
                        {
                            // Manual sections keep only their own details, with their original
                            // order and sort numbers.
                            foreach (FormulaDetail fd in sf.listFormulaDetails)
                            {
                                FormulaDetail formulaDetail = new FormulaDetail();
                                formulaDetail.ConduitNoSort = fd.ConduitNoSort;
                                formulaDetail.ConduitNo = fd.ConduitNo;
                                CopyDetail(fd, formulaDetail);
                                sectionFormula.listFormulaDetails.Add(formulaDetail);
                            }
                        }
                        scaleFormulaType.listSectionFormulas.Add(sectionFormula);
                    }
                    CurrentWorkOrder.listScaleFormulas.Add(scaleFormulaType);
                }
                foreach (WorkOrderProcess wop in workOrder.listWorkOrderProcess)
                {
                    // Process steps are copied into new objects, so later edits to the current
                    // order do not touch the queued order.
                    CurrentWorkOrder.listWorkOrderProcess.Add(new WorkOrderProcess
                    {
                        WorkOrderNo = wop.WorkOrderNo,
                        SN = wop.SN,
                        StepNo = wop.StepNo,
                        ConfigCode = wop.ConfigCode,
                        MixingTime = wop.MixingTime,
                        ProcessMassage = wop.ProcessMassage
                    });
                }
                // Raised only after all scale formulas and process steps are filled in.
                ON_UpdateWorkBatch();
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }

        /// <summary>
        /// Copies the setpoint fields from a queued detail. Conduit number and sort are left to the
        /// caller, and ActualValue is not copied. CurrentBatch is taken from CurrentWorkOrder, and
        /// OriginalWeight records the setpoint weight at copy time.
        /// </summary>
        private void CopyDetail(FormulaDetail fd, FormulaDetail formulaDetail)
        {
            formulaDetail.AreaNo = fd.AreaNo;
            formulaDetail.BarrelNo = fd.BarrelNo;
            formulaDetail.Batch = fd.Batch;
            formulaDetail.CurrentBatch = CurrentWorkOrder.CurrentBatch;
            formulaDetail.Drop = fd.Drop;
            formulaDetail.FormulaType = fd.FormulaType;
            formulaDetail.LineNo = fd.LineNo;
            formulaDetail.MaterialNo = fd.MaterialNo;
            formulaDetail.MaterialType = fd.MaterialType;
            formulaDetail.OverproofDown = fd.OverproofDown;
            formulaDetail.OverproofUp = fd.OverproofUp;
            formulaDetail.Section = fd.Section;
            formulaDetail.Sequence = fd.Sequence;
            formulaDetail.Speed = fd.Speed;
            formulaDetail.StopValue = fd.StopValue;
            formulaDetail.Weight = fd.Weight;
            formulaDetail.OriginalWeight = fd.Weight;
            formulaDetail.WorkOrderNo = fd.WorkOrderNo;
            formulaDetail.BucketNo = fd.BucketNo;
            formulaDetail.BucketGroupNo = fd.BucketGroupNo;
        }

        /// <summary>
        /// 胶料下一批：胶料批次小于完成批次时加 1，把该工单的胶料配方（类型 0）各段以待下载加入胶料段队列
        /// </summary>
        protected virtual bool UpdateCurrentBatchRubberFormula(string WorkOrderNo)
        {
            try
            {
                WorkOrder workOrder = listWorkOrders.Where(w => w.WorkOrderNo == WorkOrderNo).FirstOrDefault();
                // An order that is not queued counts as success with nothing to do, while an order
                // without a rubber formula ("0") returns false.
                if (workOrder == null) return true;
                ScaleFormulaType rubber = workOrder.listScaleFormulas.Where(ft => ft.FormulaType == "0").FirstOrDefault();
                if (rubber == null) return false;
                // A batch is added only while the rubber batch is below the finish batch. For
                // example, at 4 of 5 it becomes 5 and that batch's sections are queued; a further
                // call at 5 queues nothing but still returns true.
                if (SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch < workOrder.FinishBatch)
                {
                    SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch += 1;
                    SystemClass.RealTimeValue.currentRubberNotify.WorkOrderNo = workOrder.WorkOrderNo;
                    SystemClass.RealTimeValue.currentRubberNotify.Batch = workOrder.Batch;
                    SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = workOrder.FinishBatch;
                    SystemClass.RealTimeValue.currentRubberNotify.FormulaNo = workOrder.FormulaNo;
                    if (rubber.listSectionFormulas.Count > 0)
                    {
                        // Guarded because Max throws on an empty sequence.
                        SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberMaxSection = rubber.listSectionFormulas.Max(sm => sm.Section);
                    }
                    foreach (SectionFormula sf in rubber.listSectionFormulas)
                    {
                        SectionFormula sectionFormula = new SectionFormula();
                        sectionFormula.CurrentBatch = SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch;
                        sectionFormula.Section = sf.Section;
                        sectionFormula.Interval = sf.Interval;
                        // Rubber sections track progress in rubberMeteringState, not in
                        // meteringState.
                        sectionFormula.rubberMeteringState = MeteringState.DownloadFormula;
                        foreach (FormulaDetail fd in sf.listFormulaDetails)
                        {
                            FormulaDetail formulaDetail = new FormulaDetail();
                            formulaDetail.ConduitNo = fd.ConduitNo;
                            formulaDetail.ConduitNoSort = fd.ConduitNoSort;
                            CopyDetail(fd, formulaDetail);
                            // This replaces the CurrentBatch that CopyDetail took from
                            // CurrentWorkOrder, because the rubber batch counts on its own.
                            formulaDetail.CurrentBatch = sectionFormula.CurrentBatch;
                            formulaDetail.materialMeteringState = MaterialMeteringState.WaitMetering;
                            sectionFormula.listFormulaDetails.Add(formulaDetail);
                        }
                        // Appends to the list shared with the subclass devices, so the rubber
                        // scale sees the new sections.
                        listRubberSectionFormulaModels.Add(sectionFormula);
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
        /// 工艺显示：该工单的工艺步骤，首个与最后的投料步骤（IN0/IN1），混炼时间为 TEM 步骤之和（没有时 240 秒）
        /// </summary>
        protected virtual bool UpdateWorkerProcess(string WorkderOrderNo)
        {
            try
            {
                WorkOrder workOrder = listWorkOrders.Where(w => w.WorkOrderNo == WorkderOrderNo).FirstOrDefault();
                // The method returns true in every path, including an unknown order and a logged
                // exception.
                if (workOrder == null) return true;
                ProcessNotify processNotify = SystemClass.RealTimeValue.processNotify;
                // The shared process notifier is emptied before it is refilled, so it never mixes
                // steps from two orders.
                processNotify.listWorkOrderProcessDetails.Clear();
                processNotify.WorkOrderNo = workOrder.WorkOrderNo;
                processNotify.FormulaNo = workOrder.FormulaNo;
                processNotify.Batch = workOrder.Batch;
                processNotify.FinishBatch = workOrder.FinishBatch;
                processNotify.CurrentBatch = workOrder.CurrentBatch + 1;
                foreach (WorkOrderProcess wop in workOrder.listWorkOrderProcess)
                {
                    processNotify.listWorkOrderProcessDetails.Add(new WorkOrderProcessNotify
                    {
                        WorkOrderNo = wop.WorkOrderNo,
                        SN = wop.SN,
                        StepNo = wop.StepNo,
                        ConfigCode = wop.ConfigCode,
                        MixingTime = wop.MixingTime,
                        ProcessMassage = wop.ProcessMassage
                    });
                }
                // Only TEM steps count toward the mixing time; for example, TEM steps of 90 and 60
                // give 150. When there are none, the last process gets 240.
                decimal mixingTime = workOrder.listWorkOrderProcess.Where(p => p.ConfigCode == ConfigCode.TEM).Sum(p => p.MixingTime);
                if (processNotify.LastProcess != null)
                {
                    processNotify.LastProcess.MixingTime = mixingTime == 0 ? 240 : mixingTime;
                }
                processNotify.ProcessRun = true;
                processNotify.UpdateShowProcess();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
            }
            return true;
        }

        /// <summary>
        /// 重新读取工单配方（参数修改或目标批次改变后），再把落差、允差、慢速、停止值更新到当前批次的对应管道
        /// </summary>
        public virtual bool UpdateFormulaDetail(string strWorkOrderNO)
        {
            try
            {
                // The order must already be queued. An empty or missing reload result still counts
                // as success.
                WorkOrder upWorkOrder = listWorkOrders.Where(wo => wo.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                if (upWorkOrder == null) return false;
                DataSet ds = b_WorkOrder.GetUpdateWorkOrderEach(strWorkOrderNO);
                if (ds == null || ds.Tables.Count == 0) return true;
                WorkOrder reloaded = WorkOrderGroup.GroupWorkOrders(chFormulaModel.ConvertToList(ds.Tables[0])).FirstOrDefault();
                if (reloaded == null) return true;
                upWorkOrder.LineNo = reloaded.LineNo;
                upWorkOrder.Batch = reloaded.Batch;
                // The queued order's scale formulas are replaced wholesale, so the next batch
                // built from it uses the reloaded setpoints.
                upWorkOrder.listScaleFormulas = reloaded.listScaleFormulas;
                if (CurrentWorkOrder.WorkOrderNo == strWorkOrderNO)
                {
                    CurrentWorkOrder.Batch = reloaded.Batch;
                    foreach (ScaleFormulaType sft in CurrentWorkOrder.listScaleFormulas)
                    {
                        ScaleFormulaType upSft = reloaded.listScaleFormulas.Where(ft => ft.FormulaType == sft.FormulaType).FirstOrDefault();
                        if (upSft == null) continue;
                        // Only sections that have not started weighing (DownloadFormula or
                        // TimeFormula) are updated; sections already metering or discharging keep
                        // their old parameters.
                        foreach (SectionFormula sf in sft.listSectionFormulas.Where(s => s.meteringState == MeteringState.DownloadFormula || s.meteringState == MeteringState.TimeFormula))
                        {
                            SectionFormula upSf = upSft.listSectionFormulas.Where(s => s.Section == sf.Section).FirstOrDefault();
                            if (upSf == null) continue;
                            // Details are matched by section number and then by conduit number.
                            // Only drop, tolerances, speed and stop value change; the set weight
                            // of the current batch is left as it was.
                            foreach (FormulaDetail fd in sf.listFormulaDetails)
                            {
                                FormulaDetail upFd = upSf.listFormulaDetails.Where(d => d.ConduitNo == fd.ConduitNo).FirstOrDefault();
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
        /// 改变当前工单的结束批次与是否强制完成
        /// </summary>
        public virtual bool UpdateWorkOrderBatch(string strWorkOrderNO, int Batch, bool isComplete)
        {
            try
            {
                WorkOrder workOrder = listWorkOrders.Where(w => w.WorkOrderNo == strWorkOrderNO).FirstOrDefault();
                // Both conditions must hold: the order is queued and it is the one in production.
                if (workOrder == null || CurrentWorkOrder.WorkOrderNo != strWorkOrderNO) return false;
                workOrder.FinishBatch = Batch;
                workOrder.isComplete = isComplete;
                CurrentWorkOrder.isComplete = isComplete;
                CurrentWorkOrder.FinishBatch = Batch;
                SystemClass.RealTimeValue.currentProductionNotify.Batch = Batch;
                // The rubber finish batch is always updated, while the process display is updated
                // only when it shows this same order.
                SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = Batch;
                if (SystemClass.RealTimeValue.processNotify.WorkOrderNo == strWorkOrderNO)
                {
                    SystemClass.RealTimeValue.processNotify.FinishBatch = Batch;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                return false;
            }
        }
        #endregion
    }
}
