/*
 * Schedules bin-outlet discharges for the main, secondary and liquid scales and closes out each
 * process step. Every discharge method returns at once and does its work on a BackgroundWorker.
 * That worker looks up the outlet's configured seconds in dicDischarge under a "scale_area_barrel"
 * key, sleeps that long, then hands a FlagList command to the matching scale object's queue. The
 * per-scale runs also register the next material bucket through AddOldBucketNo. The isOpenbarrel,
 * SwitchingAmount and QueueListKey fields are written by all of these workers. The completion
 * methods use the current step's formula detail to refresh live set values, queue weighing
 * records, stop discharge once summed actual weight passes the live reading, and finish the step
 * and batch through CurrentWorkOrder and processNotify.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using AutoScale.BLL;
using AutoScale.Model.AWS;
using AutoScale.Model;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.PropertyUI;
using AutoScale.Common;
using DeviceService;
using AutoWeighingSystem.Business.Common.SystemClass;
using static AutoWeighingSystem.Business.Common.SystemClass.RealTimeValue;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : UserControl
    {
        #region 共用排料

        //打开排料口
        private void OpenDischargeBarrel(MasterTest_ScaleTest StationUI, FormulaDetail seq, string sacleType, MateriaeState materiaeSate)
        {
            try
            {
                // Sizes the station view from the configured station width and height first, so
                // the size is applied even when a later step throws into the catch.
                StationUI.Width = SystemSetting.StationWidth;
                StationUI.Height = SystemSetting.StationHeight;

                // Called with the current work order's own number before IsFeedback is read below,
                // so the branch that follows sees the state this call leaves behind.
                CurrentWorkOrder.GetCurrentWorkOrder(CurrentWorkOrder.WorkOrderNo, false, false);
                #region
                // Outside feedback mode, the scale named by sacleType ("1" main, "2" secondary,
                // "3" liquid) gets its BarrelModel and retry counter set; in feedback mode, or for
                // any other sacleType, this block changes nothing.
                if (!CurrentWorkOrder.IsFeedback)
                {
                    switch (sacleType)
                    {
                        case "1":
                            // Picks the scale-1 bucket whose PLC bucket number equals the formula
                            // barrel. seq.AreaNo is zero-based while the bucket AreaNo is
                            // one-based, so formula area 0 matches bucket area 1. FirstOrDefault
                            // leaves BarrelModel null when nothing matches.
                            HostScale.BarrelModel = BucketsInfos.Where(p => p.ScaleNo == "1" && p.PlcBucketNo == seq.BarrelNo && p.AreaNo == (seq.AreaNo + 1)).FirstOrDefault();
                            // Keeps one StopBucketModel per barrel: an existing entry has its
                            // RetryNumber reset to 0, otherwise a new entry with 0 retries is
                            // added, so this code never creates a second entry for the same
                            // barrel.
                            if (HostScale.StopBucketModels.Where(p => p.BarrelNo == seq.BarrelNo).Count() > 0)
                            {
                                HostScale.StopBucketModels.Where(p => p.BarrelNo == seq.BarrelNo).FirstOrDefault().RetryNumber = 0;
                            }
                            else
                            {
                                HostScale.StopBucketModels.Add(new StopBucketModel { BarrelNo = seq.BarrelNo, RetryNumber = 0 });
                            }
                            break;
                        case "2":
                            // Same bucket lookup and find-or-add retry reset as scale 1, against
                            // scale-2 buckets and DeputyScale's list.
                            DeputyScale.BarrelModel = BucketsInfos.Where(p => p.ScaleNo == "2" && p.PlcBucketNo == seq.BarrelNo && p.AreaNo == (seq.AreaNo + 1)).FirstOrDefault();
                            if (DeputyScale.StopBucketModels.Where(p => p.BarrelNo == seq.BarrelNo).Count() > 0)
                            {
                                DeputyScale.StopBucketModels.Where(p => p.BarrelNo == seq.BarrelNo).FirstOrDefault().RetryNumber = 0;
                            }
                            else
                            {
                                DeputyScale.StopBucketModels.Add(new StopBucketModel { BarrelNo = seq.BarrelNo, RetryNumber = 0 });
                            }
                            break;
                        case "3":
                            // Same bucket lookup and find-or-add retry reset as scale 1, against
                            // scale-3 buckets and LiquidScale's list.
                            LiquidScale.BarrelModel = BucketsInfos.Where(p => p.ScaleNo == "3" && p.PlcBucketNo == seq.BarrelNo && p.AreaNo == (seq.AreaNo + 1)).FirstOrDefault();
                            if (LiquidScale.StopBucketModels.Where(p => p.BarrelNo == seq.BarrelNo).Count() > 0)
                            {
                                LiquidScale.StopBucketModels.Where(p => p.BarrelNo == seq.BarrelNo).FirstOrDefault().RetryNumber = 0;
                            }
                            else
                            {
                                LiquidScale.StopBucketModels.Add(new StopBucketModel { BarrelNo = seq.BarrelNo, RetryNumber = 0 });
                            }
                            break;
                    }
                }

                #endregion
                // The outlet is opened only when the station's conduit is valid and the detail
                // names a barrel; a BarrelNo of 0 skips the log entry, the tank update and
                // DischargeTest, although the block above may already have run.
                if (StationUI.IsInvalidConduit == false && seq.BarrelNo != 0)
                {
                    ArrayList log = new ArrayList();
                    log.Add(StationUI.NowAssignment.SubStationName + "已开启");
                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);

                    // Passes the one-based area (seq.AreaNo + 1, so 0 becomes 1) together with the
                    // barrel for the current work order; the three flags are passed through as
                    // given.
                    CurrentWorkOrder.EndSetMaterialTankNow(CurrentWorkOrder.WorkOrderNo, seq.BarrelNo, seq.AreaNo + 1, false, true, false);

                    // The process record handed on carries only the guide material's code.
                    AutoScale.Model.AWS.WorkOrderProcess wop = new AutoScale.Model.AWS.WorkOrderProcess() { MaterialCode = StationUI.NowAssignment.guideMaterial.MaterialCode };
                    // The guide material's barrel has its retry counter reset on HostScale
                    // whatever sacleType is, using the same find-or-add rule as above.
                    if (HostScale.StopBucketModels.Where(p => p.BarrelNo == StationUI.NowAssignment.guideMaterial.BarrelNo).Count() > 0)
                    {
                        HostScale.StopBucketModels.Where(p => p.BarrelNo == StationUI.NowAssignment.guideMaterial.BarrelNo).FirstOrDefault().RetryNumber = 0;
                    }
                    else
                    {
                        HostScale.StopBucketModels.Add(new StopBucketModel { BarrelNo = StationUI.NowAssignment.guideMaterial.BarrelNo, RetryNumber = 0 });
                    }
                    // DischargeTest on the station view receives the formula detail, scale type,
                    // material state and the process record built above, after the log entry and
                    // tank update have been made.
                    StationUI.DischargeTest(seq, sacleType, materiaeSate, wop);
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from a null station, work order or guide material,
                // ends the method here and goes to the error log; nothing is rethrown to the
                // caller.
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.错误日志);
            }
        }

        public void IsIronLimit(FormulaDetail seq, string sacleType, MateriaeState materiaeSate, ScaleFormulaType ft, SectionFormula sms)
        {
            // Captured by the worker delegate; the catch below covers only creating and starting
            // the worker, not code that runs inside DoWork.
            ArrayList log = new ArrayList();
            try
            {
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    // Key format is scale_area_barrel, e.g. sacleType "1", AreaNo 0 and barrel "5"
                    // give "1_0_5". The key uses sacleType, but the scale that finally receives
                    // the command is chosen by ft.FormulaType below. A missing key skips the
                    // discharge and only logs.
                    if (dicDischarge.ContainsKey(sacleType + "_" + seq.AreaNo + "_" + seq.BarrelNo))
                    {
                        // The first discharge after isOpenbarrel was cleared sets the flag and
                        // zeroes SwitchingAmount; later discharges leave the count alone while the
                        // flag stays set.
                        if (!isOpenbarrel)
                        {
                            isOpenbarrel = true;
                            SwitchingAmount = 0;
                        }
                        // Stored in the shared QueueListKey field; a local copy of the key is
                        // passed with the command after the delay.
                        var QueueListKey = this.QueueListKey = sacleType + "_" + seq.AreaNo + "_" + seq.BarrelNo;
                        // The dictionary value is in seconds: a stored 3 blocks this worker thread
                        // for 3000 ms before anything is queued.
                        Thread.Sleep(dicDischarge[sacleType + "_" + seq.AreaNo + "_" + seq.BarrelNo] * 1000);
                        // FormulaType "1", "2" and "3" route to HostScale, DeputyScale and
                        // LiquidScale. Any other type, or an AreaNo other than 0 or 1, still waits
                        // the full delay and then queues nothing and logs nothing.
                        if (ft.FormulaType == "1")
                        {
                            switch (seq.AreaNo)
                            {
                                case 0:
                                    log.Add(sms.Section.ToString() + "工序℡主磅将开启蓝色排料口" + seq.BarrelNo);
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);

                                    // For AreaNo 0 the command is 标配_A when IsDisplayWeigh is on
                                    // and 标配_B when it is off; AreaNo 1 below uses 标配_C and 标配_D
                                    // the same way.
                                    if (SystemSetting.IsDisplayWeigh)
                                    {
                                        HostScale.AddBlackQueue(FlagList.标配_A, QueueListKey);
                                    }
                                    else
                                    {
                                        HostScale.AddBlackQueue(FlagList.标配_B, QueueListKey);
                                    }
                                    break;
                                case 1:
                                    log.Add(sms.Section.ToString() + "工序℡主磅将开启白色排料口" + seq.BarrelNo);
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);

                                    if (SystemSetting.IsDisplayWeigh)
                                    {
                                        HostScale.AddBlackQueue(FlagList.标配_C, QueueListKey);
                                    }
                                    else
                                    {
                                        HostScale.AddBlackQueue(FlagList.标配_D, QueueListKey);
                                    }
                                    break;
                            }
                        }
                        else if (ft.FormulaType == "2")
                        {
                            // Same area and IsDisplayWeigh choice of command as the main scale,
                            // queued on DeputyScale.
                            switch (seq.AreaNo)
                            {
                                case 0:
                                    log.Add(sms.Section.ToString() + "工序℡副磅将开启蓝色排料口" + seq.BarrelNo);
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);

                                    if (SystemSetting.IsDisplayWeigh)
                                    {
                                        DeputyScale.AddBlackQueue(FlagList.标配_A, QueueListKey);
                                    }
                                    else
                                    {
                                        DeputyScale.AddBlackQueue(FlagList.标配_B, QueueListKey);
                                    }
                                    break;
                                case 1:
                                    log.Add(sms.Section.ToString() + "工序℡副磅将开启白色排料口" + seq.BarrelNo);
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);

                                    if (SystemSetting.IsDisplayWeigh)
                                    {
                                        DeputyScale.AddBlackQueue(FlagList.标配_C, QueueListKey);
                                    }
                                    else
                                    {
                                        DeputyScale.AddBlackQueue(FlagList.标配_D, QueueListKey);
                                    }
                                    break;
                            }
                        }
                        else if (ft.FormulaType == "3")
                        {
                            // Same area and IsDisplayWeigh choice of command as the main scale,
                            // queued on LiquidScale.
                            switch (seq.AreaNo)
                            {
                                case 0:
                                    log.Add(sms.Section.ToString() + "工序℡液体秤将开启蓝色排料口" + seq.BarrelNo);
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);

                                    if (SystemSetting.IsDisplayWeigh)
                                    {
                                        LiquidScale.AddBlackQueue(FlagList.标配_A, QueueListKey);
                                    }
                                    else
                                    {
                                        LiquidScale.AddBlackQueue(FlagList.标配_B, QueueListKey);
                                    }
                                    break;
                                case 1:
                                    log.Add(sms.Section.ToString() + "工序℡液体秤将开启白色排料口" + seq.BarrelNo);
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);

                                    if (SystemSetting.IsDisplayWeigh)
                                    {
                                        LiquidScale.AddBlackQueue(FlagList.标配_C, QueueListKey);
                                    }
                                    else
                                    {
                                        LiquidScale.AddBlackQueue(FlagList.标配_D, QueueListKey);
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Without a configured time for the key the outlet is never opened; this
                        // log line is the only trace.
                        log.Add(sms.Section.ToString() + "工序℡缺少" + seq.BarrelNo + "放料时间设置，排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                // Only disposes the worker. An exception thrown inside DoWork is handed by
                // BackgroundWorker to this handler through its event arguments, and this handler
                // does not read them.
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                // Returns immediately; the caller does not wait for the delay or for the queued
                // command.
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Reached only when creating or starting the worker throws.
                log.Add("打开" + seq.BarrelNo + "排料口失败" + ex.ToString());
                global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);

            }
        }

        //排料前吸铁
        public void AttractBarrel(DischargeStation ds, SectionFormula sf, FormulaDetail seq, int num, Common.FlagList key)
        {
            // Same delayed queueing as IsIronLimit, but the key comes from sf.ScaleNo, the scale
            // from ds.ScaleType and the command from the caller's key. The dictionary entry must
            // still exist, otherwise only a log line is written.
            ArrayList log = new ArrayList();
            try
            {
                string itemSacleDischarge = sf.ScaleNo + "_" + seq.AreaNo + "_" + seq.BarrelNo;
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    if (dicDischarge.ContainsKey(itemSacleDischarge))
                    {
                        if (!isOpenbarrel)
                        {
                            isOpenbarrel = true;
                            SwitchingAmount = 0;
                        }
                        var QueueListKey = this.QueueListKey = sf.ScaleNo + "_" + seq.AreaNo + "_" + seq.BarrelNo;
                        // The delay is sf.Interval seconds, not the value stored under the key:
                        // Interval 2 waits 2000 ms whatever the dictionary holds.
                        Thread.Sleep(sf.Interval * 1000);
                        // ScaleType "1", "2" and "3" select the main, secondary and liquid scale;
                        // other values queue nothing after the wait.
                        switch (ds.ScaleType)
                        {
                            case "1":
                                HostScale.AddBlackQueue(key, QueueListKey);
                                break;
                            case "2":
                                DeputyScale.AddBlackQueue(key, QueueListKey);
                                break;
                            case "3":
                                LiquidScale.AddBlackQueue(key, QueueListKey);
                                break;
                        }
                    }
                    else
                    {
                        log.Add(sf.Section.ToString() + "工序℡缺少" + seq.BarrelNo + "放料时间设置，排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                log.Add("打开" + seq.BarrelNo + "排料口失败" + ex.ToString());
                global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);

            }
        }

        #endregion

        #region 主磅排料

        //主磅
        public void HostDischargeRun(int Section, FormulaDetail seq, MateriaeState materiaeSate, Common.FlagList key, bool goodsState)
        {
            // Main-scale outlet run: after the configured delay for key "1_area_barrel" it queues
            // the caller's command on HostScale, then works out which bucket of the given Section
            // comes next and records it on HostScale through AddOldBucketNo.
            ArrayList log = new ArrayList();
            try
            {
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    // The scale number is fixed at 1 here, so seq.AreaNo 1 and barrel "3" look up
                    // "1_1_3".
                    if (dicDischarge.ContainsKey("1_" + seq.AreaNo + "_" + seq.BarrelNo))
                    {
                        if (!isOpenbarrel)
                        {
                            isOpenbarrel = true;
                            SwitchingAmount = 0;
                        }
                        var QueueListKey = this.QueueListKey = "1_" + seq.AreaNo + "_" + seq.BarrelNo;
                        // Blocks this worker for the configured seconds, then hands the command to
                        // HostScale before the next-bucket step below.
                        Thread.Sleep(dicDischarge["1_" + seq.AreaNo + "_" + seq.BarrelNo] * 1000);
                        HostScale.AddBlackQueue(key, QueueListKey);
                        // Two ways to pick the next bucket. Normal mode waits 100 ms, then walks
                        // every scale-1 formula of this section. Feedback mode takes only the
                        // first detail of the first formula still in Metering state.
                        if (!CurrentWorkOrder.IsFeedback)
                        {
                            if (SectionFormulaInfos.Where(p => p.ScaleNo == "1").Count() > 0)
                            {
                                Thread.Sleep(100);
                                // Only scale-1 formulas for this Section; when none match, the
                                // loop does nothing and neither CurrentWorkOrder nor OldMaterialNo
                                // changes.
                                List<SectionFormula> sfs = SectionFormulaInfos.Where(p => p.ScaleNo == "1" && p.Section == Section).ToList();
                                List<FormulaDetail> seqs = null;
                                for (int i = 0; i < sfs.Count; i++)
                                {
                                    // Details are read in Sequence order, so j is the zero-based
                                    // position in that order.
                                    seqs = sfs[i].listFormulaDetails.OrderBy(p => p.Sequence).ToList();
                                    for (int j = 0; j < seqs.Count; j++)
                                    {
                                        // Rows without a material are stored as
                                        // CurrentWorkOrder.Sf and Seq and skipped, so the last
                                        // such row before a material is the one kept. The first
                                        // row with a material is registered with its one-based
                                        // position, and the scan moves to the next formula.
                                        // Example: rows [no material, M1, M2] set Seq to the first
                                        // row and call AddOldBucketNo with M1's barrel, M1 and 2.
                                        if (seqs[j].MaterialNo == "" || seqs[j].MaterialNo == null)
                                        {
                                            CurrentWorkOrder.Sf = sfs[i];
                                            CurrentWorkOrder.Seq = seqs[j];
                                            continue;
                                        }
                                        else
                                        {
                                            HostScale.AddOldBucketNo(seqs[j].BarrelNo, seqs[j].MaterialNo, j + 1);
                                            break;
                                        }
                                    }
                                }
                                sfs = null;
                                seqs = null;
                            }
                            else
                            {
                                // When scale 1 has no formulas at all, the remembered material and
                                // CurrentWorkOrder.Sf and Seq are all cleared.
                                HostScale.OldMaterialNo = "";
                                CurrentWorkOrder.Sf = null;
                                CurrentWorkOrder.Seq = null;
                            }
                        }
                        else
                        {
                            if (SectionFormulaInfos.Where(p => p.ScaleNo == "1").Count() > 0)
                            {
                                // In feedback mode only formulas still in Metering state count;
                                // with none, nothing is registered and nothing is cleared.
                                List<SectionFormula> sfs = SectionFormulaInfos.Where(p => p.ScaleNo == "1" && p.Section == Section && p.meteringState == MeteringState.Metering).ToList();
                                if (sfs.Count > 0)
                                {
                                    // Takes the lowest-Sequence detail and passes its own Sequence
                                    // value, not a list position; the chosen formula needs at
                                    // least one detail for the [0] lookup.
                                    FormulaDetail sfc = sfs[0].listFormulaDetails.OrderBy(p => p.Sequence).ToList()[0];
                                    HostScale.AddOldBucketNo(sfc.BarrelNo, sfc.MaterialNo, sfc.Sequence);
                                    log.Add("主磅首次打开前往排料");
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                                }
                                sfs = null;
                            }
                            else
                            {
                                HostScale.OldMaterialNo = "";
                                CurrentWorkOrder.Sf = null;
                                CurrentWorkOrder.Seq = null;
                            }
                        }
                    }
                    else
                    {
                        // A missing outlet time skips both the command and the next-bucket update.
                        log.Add(Section.ToString() + "工序缺少1_" + seq.AreaNo + "_" + seq.BarrelNo + "放料时间设置，排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                log.Add("打开" + seq.BarrelNo + "排料启动失败" + ex.ToString());
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.错误日志);

            }
        }

        #endregion

        #region 副磅排料

        //副磅
        public void DeputyDischargeRun(int Section, FormulaDetail seq, MateriaeState materiaeSate, Common.FlagList key, bool goodsState)
        {
            // Same flow as HostDischargeRun on DeputyScale with keys starting "2_". When scale 2
            // has no formulas, only OldMaterialNo is cleared and CurrentWorkOrder.Sf and Seq keep
            // their values.
            ArrayList log = new ArrayList();
            try
            {
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    if (dicDischarge.ContainsKey("2_" + seq.AreaNo + "_" + seq.BarrelNo))
                    {
                        if (!isOpenbarrel)
                        {
                            isOpenbarrel = true;
                            SwitchingAmount = 0;
                        }
                        var QueueListKey = this.QueueListKey = "2_" + seq.AreaNo + "_" + seq.BarrelNo;
                        // Configured seconds times 1000, then the command goes to DeputyScale.
                        Thread.Sleep(dicDischarge["2_" + seq.AreaNo + "_" + seq.BarrelNo] * 1000);
                        DeputyScale.AddBlackQueue(key, QueueListKey);
                        if (!CurrentWorkOrder.IsFeedback)
                        {
                            if (SectionFormulaInfos.Where(p => p.ScaleNo == "2").Count() > 0)
                            {
                                Thread.Sleep(100);
                                List<SectionFormula> sfs = SectionFormulaInfos.Where(p => p.ScaleNo == "2" && p.Section == Section).ToList();
                                List<FormulaDetail> seqs = null;
                                for (int i = 0; i < sfs.Count; i++)
                                {
                                    seqs = sfs[i].listFormulaDetails.OrderBy(p => p.Sequence).ToList();
                                    for (int j = 0; j < seqs.Count; j++)
                                    {
                                        // Same rule as the main scale: rows without material
                                        // become CurrentWorkOrder.Sf and Seq, and the first row
                                        // with material is registered with its one-based position.
                                        if (seqs[j].MaterialNo == "" || seqs[j].MaterialNo == null)
                                        {
                                            CurrentWorkOrder.Sf = sfs[i];
                                            CurrentWorkOrder.Seq = seqs[j];
                                            continue;
                                        }
                                        else
                                        {
                                            DeputyScale.AddOldBucketNo(seqs[j].BarrelNo, seqs[j].MaterialNo, j + 1);
                                            break;
                                        }
                                    }
                                }
                                sfs = null;
                                seqs = null;
                            }
                            else
                            {
                                DeputyScale.OldMaterialNo = "";
                            }
                        }
                        else
                        {
                            if (SectionFormulaInfos.Where(p => p.ScaleNo == "2").Count() > 0)
                            {
                                List<SectionFormula> sfs = SectionFormulaInfos.Where(p => p.ScaleNo == "2" && p.Section == Section && p.meteringState == MeteringState.Metering).ToList();
                                if (sfs.Count > 0)
                                {
                                    // Lowest-Sequence detail of the first metering scale-2
                                    // formula, registered with its own Sequence value.
                                    FormulaDetail sfc = sfs[0].listFormulaDetails.OrderBy(p => p.Sequence).ToList()[0];
                                    DeputyScale.AddOldBucketNo(sfc.BarrelNo, sfc.MaterialNo, sfc.Sequence);
                                    log.Add("副磅首次打开前往排料");
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                                }
                                sfs = null;
                            }
                            else
                            {
                                DeputyScale.OldMaterialNo = "";
                            }
                        }
                    }
                    else
                    {
                        log.Add(Section.ToString() + "工序缺少2_" + seq.AreaNo + "_" + seq.BarrelNo + "放料时间设置，排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                log.Add("打开" + seq.BarrelNo + "排料启动失败" + ex.ToString());
                global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);
            }
        }

        #endregion

        #region 液体排料

        //液体
        public void LiquidDischargeRun(int Section, FormulaDetail seq, MateriaeState materiaeSate, Common.FlagList key, bool goodsState)
        {
            // Same flow as HostDischargeRun on LiquidScale with keys starting "3_". When scale 3
            // has no formulas, only OldMaterialNo is cleared.
            ArrayList log = new ArrayList();
            try
            {
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    if (dicDischarge.ContainsKey("3_" + seq.AreaNo + "_" + seq.BarrelNo))
                    {
                        if (!isOpenbarrel)
                        {
                            isOpenbarrel = true;
                            SwitchingAmount = 0;
                        }
                        var QueueListKey = this.QueueListKey = "3_" + seq.AreaNo + "_" + seq.BarrelNo;
                        // Configured seconds times 1000, then the command goes to LiquidScale.
                        Thread.Sleep(dicDischarge["3_" + seq.AreaNo + "_" + seq.BarrelNo] * 1000);
                        LiquidScale.AddBlackQueue(key, QueueListKey);
                        if (!CurrentWorkOrder.IsFeedback)
                        {

                            if (SectionFormulaInfos.Where(p => p.ScaleNo == "3").Count() > 0)
                            {
                                Thread.Sleep(100);
                                List<SectionFormula> sfs = SectionFormulaInfos.Where(p => p.ScaleNo == "3" && p.Section == Section).ToList();
                                List<FormulaDetail> seqs = null;
                                for (int i = 0; i < sfs.Count; i++)
                                {
                                    seqs = sfs[i].listFormulaDetails.OrderBy(p => p.Sequence).ToList();
                                    for (int j = 0; j < seqs.Count; j++)
                                    {
                                        // Same skip-and-register rule as the main scale, applied
                                        // to scale-3 formulas of this Section.
                                        if (seqs[j].MaterialNo == "" || seqs[j].MaterialNo == null)
                                        {
                                            CurrentWorkOrder.Sf = sfs[i];
                                            CurrentWorkOrder.Seq = seqs[j];
                                            continue;
                                        }
                                        else
                                        {
                                            LiquidScale.AddOldBucketNo(seqs[j].BarrelNo, seqs[j].MaterialNo, j + 1);
                                            break;
                                        }
                                    }
                                }
                                sfs = null;
                                seqs = null;
                            }
                            else
                            {
                                LiquidScale.OldMaterialNo = "";
                            }
                        }
                        else
                        {
                            if (SectionFormulaInfos.Where(p => p.ScaleNo == "3").Count() > 0)
                            {
                                List<SectionFormula> sfs = SectionFormulaInfos.Where(p => p.ScaleNo == "3" && p.Section == Section && p.meteringState == MeteringState.Metering).ToList();
                                if (sfs.Count > 0)
                                {
                                    // Lowest-Sequence detail of the first metering scale-3
                                    // formula, registered with its own Sequence value.
                                    FormulaDetail sfc = sfs[0].listFormulaDetails.OrderBy(p => p.Sequence).ToList()[0];
                                    LiquidScale.AddOldBucketNo(sfc.BarrelNo, sfc.MaterialNo, sfc.Sequence);
                                    log.Add("液体首次打开前往排料");
                                    global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                                }
                                sfs = null;
                            }
                            else
                            {
                                LiquidScale.OldMaterialNo = "";
                            }
                        }
                    }
                    else
                    {
                        log.Add(Section.ToString() + "工序缺少3_" + seq.AreaNo + "_" + seq.BarrelNo + "放料时间设置，排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                log.Add("打开" + seq.BarrelNo + "排料启动失败" + ex.ToString());
                global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);
            }
        }

        #endregion

        #region 中间桶排料

        //主磅
        public void HostMiddleDischargeRun(Common.FlagList key, SectionFormula sf)
        {
            // Middle-bucket discharge on the main scale. The key is built from the formula's
            // ScaleNo, MiddleBucketAreaNo and MiddleBucketNo; ScaleNo "1", middle area 0 and
            // bucket "2" give "1_0_2". The entry only has to exist: the wait uses sf.Interval.
            // isOpenbarrel, SwitchingAmount and QueueListKey are not touched.
            ArrayList log = new ArrayList();
            try
            {
                string itemSacleDischarge = sf.ScaleNo + "_" + sf.MiddleBucketAreaNo + "_" + sf.MiddleBucketNo;
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    if (dicDischarge.ContainsKey(itemSacleDischarge))
                    {
                        // Waits Interval seconds and then queues an entry whose DischargeTime is
                        // the same span in milliseconds; Interval 4 waits 4000 ms and queues
                        // DischargeTime 4000.
                        Thread.Sleep(sf.Interval * 1000);
                        HostScale.AddMiddleDischargeQueue(new DischargeStration { DischargeTime = sf.Interval * 1000, FlagList = key });
                    }
                    else
                    {
                        log.Add(sf.Section.ToString() + "工序缺少1_" + sf.MiddleBucketAreaNo + "_" + sf.MiddleBucketNo + "放料时间设置，中间桶排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.错误日志);
            }
        }

        //副磅
        public void DeputyMiddleDischargeRun(Common.FlagList key, SectionFormula sf)
        {
            // Middle-bucket discharge with the same key rule and Interval-based wait, queued on
            // DeputyScale.
            ArrayList log = new ArrayList();
            try
            {
                string itemSacleDischarge = sf.ScaleNo + "_" + sf.MiddleBucketAreaNo + "_" + sf.MiddleBucketNo;
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    if (dicDischarge.ContainsKey(itemSacleDischarge))
                    {
                        Thread.Sleep(sf.Interval * 1000);
                        DeputyScale.AddMiddleDischargeQueue(new DischargeStration { DischargeTime = sf.Interval * 1000, FlagList = key });
                    }
                    else
                    {
                        log.Add(sf.Section.ToString() + "工序缺少2_" + sf.MiddleBucketAreaNo + "_" + sf.MiddleBucketNo + "放料时间设置，中间桶排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.错误日志);
            }
        }

        //液体
        public void LiquidMiddleDischargeRun(Common.FlagList key, SectionFormula sf)
        {
            // Middle-bucket discharge with the same key rule and Interval-based wait, queued on
            // LiquidScale.
            ArrayList log = new ArrayList();
            try
            {
                string itemSacleDischarge = sf.ScaleNo + "_" + sf.MiddleBucketAreaNo + "_" + sf.MiddleBucketNo;
                BackgroundWorker bws = new BackgroundWorker();
                bws.DoWork += new DoWorkEventHandler(delegate
                {
                    if (dicDischarge.ContainsKey(itemSacleDischarge))
                    {
                        Thread.Sleep(sf.Interval * 1000);
                        LiquidScale.AddMiddleDischargeQueue(new DischargeStration { DischargeTime = sf.Interval * 1000, FlagList = key });
                    }
                    else
                    {
                        log.Add(sf.Section.ToString() + "工序缺少3_" + sf.MiddleBucketAreaNo + "_" + sf.MiddleBucketNo + "放料时间设置，中间桶排料失败！！！");
                        global::Common.Log.GetIns().WriteReadmeLog(log, global::Common.Log.LogType.设备运行);
                    }
                });
                bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                {
                    bws.Dispose();
                });
                bws.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.错误日志);
            }
        }

        #endregion

        #region 工序完成判断

        //显示实时值
        private void GetHostMaterialTank(string strScale, int MeasurementIndex)
        {
            // Finds the detail being weighed in three steps: the scale's formula type in the
            // current work order, that type's first section still in Metering state, then the
            // MeasurementIndex-th detail in Sequence order (one-based). Its target weight, bucket
            // and material go to the scale's real-time values. When nothing is found, they are
            // reset to 0 and empty text.
            BackgroundWorker bws = new BackgroundWorker();
            bws.DoWork += new DoWorkEventHandler(delegate(object send, DoWorkEventArgs args)
            {
                try
                {
                    FormulaDetail ftls = null;
                    ScaleFormulaType sft = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == strScale).FirstOrDefault();
                    if (sft != null)
                    {
                        SectionFormula sf = sft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Metering).FirstOrDefault();
                        if (sf != null)
                        {
                            // One-based bound check: with 3 details, index 3 reads element [2],
                            // and index 4 skips the lookup and leaves ftls null. Index 0 passes
                            // this check and makes the [-1] lookup throw, which the catch logs.
                            if (!(sf.listFormulaDetails.Count < MeasurementIndex))
                            {
                                ftls = sf.listFormulaDetails.OrderBy(seq => seq.Sequence).ToList()[MeasurementIndex - 1];

                                BucketsModel bck = new BucketsModel();
                                // The bucket key uses a one-based area like the PLC buckets
                                // elsewhere, so formula area 0 becomes 1, and the key is passed
                                // with the scale number to GetMaterialInfo (stock and barcode).
                                bck.AreaNo = ftls.AreaNo + 1;
                                bck.MaterialNo = ftls.MaterialNo;
                                bck.PlcBucketNo = ftls.BarrelNo;
                                bck.BucketGroupNo = ftls.BucketGroupNo;
                                GetMaterialInfo(strScale, bck);
                            }
                        }
                    }
                    // Runs even when no detail was found, so a missing formula type, section or
                    // detail clears the shown target to 0 and the bucket and material to empty
                    // text.
                    switch (strScale)
                    {
                        case "1":    //主磅
                            SystemClass.RealTimeValue.HostRealTimeValue.SetValue = ftls == null ? 0 : (decimal)ftls.Weight;
                            SystemClass.RealTimeValue.HostRealTimeValue.BucketNo = ftls == null ? "" : ftls.BucketNo;
                            SystemClass.RealTimeValue.HostRealTimeValue.MaterialNo = ftls == null ? "" : ftls.MaterialNo;
                            break;
                        case "2":    //副磅
                            SystemClass.RealTimeValue.DeputyRealTimeValue.SetValue = ftls == null ? 0 : (decimal)ftls.Weight;
                            SystemClass.RealTimeValue.DeputyRealTimeValue.BucketNo = ftls == null ? "" : ftls.BucketNo;
                            SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialNo = ftls == null ? "" : ftls.MaterialNo;
                            break;
                        case "3":    //液体
                            SystemClass.RealTimeValue.LiquidRealTimeValue.SetValue = ftls == null ? 0 : (decimal)ftls.Weight;
                            SystemClass.RealTimeValue.LiquidRealTimeValue.BucketNo = ftls == null ? "" : ftls.BucketNo;
                            SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialNo = ftls == null ? "" : ftls.MaterialNo;
                            break;
                    }
                    // The callback fires only for a found detail, never for the cleared case.
                    if (dll != null && ftls != null)
                    {
                        dll(ftls.MaterialNo, ftls.Weight, SystemClass.RealTimeValue.currentProductionNotify.CurrentBatch);
                    }
                    args.Result = 0;
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);
                }
            });
            bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
            {
                bws.Dispose();
            });
            bws.RunWorkerAsync();
        }
        //中间桶显示实时值
        private void GetHostOldMaterialTank(string strScale, int MeasurementIndex)
        {
            // Uses the same detail lookup and one-based index rule as GetHostMaterialTank, but
            // passes the bucket to GetOldMaterialQty and writes only the old bucket and old
            // material fields. The set value and the callback are left alone.
            BackgroundWorker bws = new BackgroundWorker();
            bws.DoWork += new DoWorkEventHandler(delegate(object send, DoWorkEventArgs args)
            {
                try
                {
                    FormulaDetail ftls = null;
                    ScaleFormulaType sft = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == strScale).FirstOrDefault();
                    if (sft != null)
                    {
                        SectionFormula sf = sft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Metering).FirstOrDefault();
                        if (sf != null)
                        {
                            if (!(sf.listFormulaDetails.Count < MeasurementIndex))
                            {
                                ftls = sf.listFormulaDetails.OrderBy(seq => seq.Sequence).ToList()[MeasurementIndex - 1];

                                BucketsModel bck = new BucketsModel();
                                bck.AreaNo = ftls.AreaNo + 1;
                                bck.MaterialNo = ftls.MaterialNo;
                                bck.PlcBucketNo = ftls.BarrelNo;
                                bck.BucketGroupNo = ftls.BucketGroupNo;
                                GetOldMaterialQty(strScale, bck);
                            }
                        }
                    }
                    switch (strScale)
                    {
                        case "1":    //主磅
                            SystemClass.RealTimeValue.HostRealTimeValue.oldBucketNo = ftls == null ? "" : ftls.BucketNo;
                            SystemClass.RealTimeValue.HostRealTimeValue.oldMaterialNo = ftls == null ? "" : ftls.MaterialNo;
                            break;
                        case "2":    //副磅
                            SystemClass.RealTimeValue.DeputyRealTimeValue.oldBucketNo = ftls == null ? "" : ftls.BucketNo;
                            SystemClass.RealTimeValue.DeputyRealTimeValue.oldMaterialNo = ftls == null ? "" : ftls.MaterialNo;
                            break;
                        case "3":    //液体
                            SystemClass.RealTimeValue.LiquidRealTimeValue.oldBucketNo = ftls == null ? "" : ftls.BucketNo;
                            SystemClass.RealTimeValue.LiquidRealTimeValue.oldMaterialNo = ftls == null ? "" : ftls.MaterialNo;
                            break;
                    }
                    args.Result = 0;
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);
                }
            });
            bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
            {
                bws.Dispose();
            });
            bws.RunWorkerAsync();
        }

        //加到称量记录表
        private void AddWeighingRecord(string strScale, int MeasurementIndex)
        {
            // Builds a weighing record for the MeasurementIndex-th detail (one-based, Sequence
            // order) of the scale's first metering section. It enqueues the record on that scale,
            // then calls the scale's GetConduitWeighingValue. Nothing is queued when the formula
            // type, metering section or detail is missing.
            BackgroundWorker bws = new BackgroundWorker();
            bws.DoWork += new DoWorkEventHandler(delegate(object send, DoWorkEventArgs args)
            {
                try
                {
                    FormulaDetail ftls = null;
                    ScaleFormulaType sft = CurrentWorkOrder.listScaleFormulas.Where(ft => ft.FormulaType == strScale).FirstOrDefault();
                    if (sft != null)
                    {
                        SectionFormula sf = sft.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.Metering).FirstOrDefault();
                        if (sf != null)
                        {
                            if (!(sf.listFormulaDetails.Count < MeasurementIndex))
                            {
                                ftls = sf.listFormulaDetails.OrderBy(seq => seq.Sequence).ToList()[MeasurementIndex - 1];

                                #region 添加历史称量记录

                                WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                                // isLastMeter is true when no detail follows or the next one has
                                // weight 0. Example with weights [10, 5, 0]: index 2 looks at [2],
                                // weight 0, so true; index 1 sees 5, so false; index 3 has no next
                                // detail, so true.
                                if (sf.listFormulaDetails.Count > MeasurementIndex)
                                {
                                    if (sf.listFormulaDetails.OrderBy(seq => seq.Sequence).ToList()[MeasurementIndex].Weight == 0)
                                    {
                                        weighingRecordModel.isLastMeter = true;
                                    }
                                    else
                                    {
                                        weighingRecordModel.isLastMeter = false;
                                    }
                                }
                                else
                                {
                                    weighingRecordModel.isLastMeter = true;
                                }
                                weighingRecordModel.WorkOrderNo = ftls.WorkOrderNo;
                                // Area is stored one-based, matching the bucket keys.
                                weighingRecordModel.AreaNo = ftls.AreaNo + 1;
                                // The batch comes from CurrentWorkOrder when the record is built,
                                // not from the detail.
                                weighingRecordModel.Batch = CurrentWorkOrder.CurrentBatch;
                                weighingRecordModel.BucketNo = ftls.BarrelNo;
                                weighingRecordModel.ChannelNo = ftls.ConduitNoSort;
                                weighingRecordModel.MaterialNo = ftls.MaterialNo;
                                weighingRecordModel.StepNo = sf.Section;
                                // The record is enqueued with a weighing value of 0.
                                weighingRecordModel.WeighingValue = 0;
                                weighingRecordModel.MeasurementIndex = MeasurementIndex;
                                weighingRecordModel.BucketGroupNo = ftls.BucketGroupNo;
                                // ScaleNo is set to the same string used for routing. Enqueue
                                // comes before GetConduitWeighingValue, so that call runs with the
                                // new record already in the queue. Any other strScale builds the
                                // record but queues nothing.
                                if (strScale == "1")
                                {
                                    weighingRecordModel.ScaleNo = "1";
                                    HostScale.listWeighingRecordModels.Enqueue(weighingRecordModel);
                                    HostScale.GetConduitWeighingValue();
                                }
                                else if (strScale == "2")
                                {
                                    weighingRecordModel.ScaleNo = "2";
                                    DeputyScale.listWeighingRecordModels.Enqueue(weighingRecordModel);
                                    DeputyScale.GetConduitWeighingValue();
                                }
                                else if (strScale == "3")
                                {
                                    weighingRecordModel.ScaleNo = "3";
                                    LiquidScale.listWeighingRecordModels.Enqueue(weighingRecordModel);
                                    LiquidScale.GetConduitWeighingValue();
                                }

                                #endregion 添加历史称量记录
                            }
                        }
                    }
                    args.Result = 0;
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);
                }
            });
            bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
            {
                bws.Dispose();
            });
            bws.RunWorkerAsync();
        }

        //判断指导投料是否完成
        private void IsWeighThanExecute()
        {
            // Decides whether discharge should stop at the end of guided feeding, then clears each
            // scale's remembered material for the current step. The stop logic runs only with data
            // collection on and masterDc set; the clearing runs in every case.
            try
            {
                if (SystemClass.SystemSetting.DataCollection)
                {
                    if (masterDc != null)
                    {
                        if (!SystemClass.SystemSetting.isEndProcessClearValue)        //工序结束手动清料
                        {
                            // The first section process still in state 0; the weight comparison
                            // needs one to exist and also needs isSectionProcesRun to be false.
                            SectionProcess sp = SystemClass.RealTimeValue.processNotify.listSectionProcess.Where(p => p.ProcessState == 0).FirstOrDefault();
                            if (sp != null && !SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
                            {
                                decimal a = 0;
                                decimal b = 0;
                                // b adds up ActualWeight over every scale group, while a is
                                // overwritten per group and so ends as the live reading of the
                                // last group's scale, in order of first appearance. Example: scale
                                // 1 rows 10 and 5 and scale 2 row 3 give b = 18 and a = the
                                // secondary scale reading. Keys other than "1" and "2" read the
                                // liquid scale.
                                var Group = sp.listSectionFormulaProcess.GroupBy(p => p.ScaleNo);
                                foreach (var item in Group)
                                {
                                    switch (item.Key)
                                    {
                                        case "1":
                                            a = Convert.ToDecimal(HostRealTimeValue.DecimalValue);
                                            foreach (var group in item)
                                            {
                                                b += group.ActualWeight;
                                            }
                                            break;
                                        case "2":
                                            a = Convert.ToDecimal(DeputyRealTimeValue.DecimalValue);
                                            foreach (var group in item)
                                            {
                                                b += group.ActualWeight;
                                            }
                                            break;
                                        default:
                                            a = Convert.ToDecimal(LiquidRealTimeValue.DecimalValue);
                                            foreach (var group in item)
                                            {
                                                b += group.ActualWeight;
                                            }
                                            break;
                                    }
                                }
                                // Stops only when the summed actual weight exceeds the live
                                // reading, e.g. b 18 against a 17.5. An equal or lower sum leaves
                                // discharge running and IsWeigh unchanged.
                                if (b > a && !b.Equals(a))
                                {
                                    masterDc.DischargeOkStop();
                                    SystemClass.RealTimeValue.processNotify.IsWeigh = true;
                                }
                            }
                            else
                            {
                                // This test repeats the outer one and is therefore always true
                                // here, so with no pending section, or one already running,
                                // DischargeOkStop is called.
                                if (!SystemClass.SystemSetting.isEndProcessClearValue)        //工序结束手动清料
                                {
                                    masterDc.DischargeOkStop();
                                }
                            }
                        }
                        else
                        {
                            // With isEndProcessClearValue set, discharge is stopped without any
                            // weight comparison.
                            masterDc.DischargeOkStop();
                        }
                    }
                    // Clears OldMaterialNo for each scale that has a formula in the current step
                    // with at least one detail; the per-detail loop repeats the same assignment,
                    // and a formula with no details clears nothing.
                    foreach (var item in SectionFormulaInfos.Where(p => p.Section == SystemClass.RealTimeValue.processNotify.NowSectionStep))
                    {
                        foreach (var fd in item.listFormulaDetails)
                        {
                            switch (item.ScaleNo)
                            {
                                case "1":
                                    HostScale.OldMaterialNo = "";
                                    break;
                                case "2":
                                    DeputyScale.OldMaterialNo = "";
                                    break;
                                case "3":
                                    LiquidScale.OldMaterialNo = "";
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Same clearing as above when data collection is off, so the remembered
                    // material is always reset for the current step's scales.
                    foreach (var item in SectionFormulaInfos.Where(p => p.Section == SystemClass.RealTimeValue.processNotify.NowSectionStep))
                    {
                        foreach (var fd in item.listFormulaDetails)
                        {
                            switch (item.ScaleNo)
                            {
                                case "1":
                                    HostScale.OldMaterialNo = "";
                                    break;
                                case "2":
                                    DeputyScale.OldMaterialNo = "";
                                    break;
                                case "3":
                                    LiquidScale.OldMaterialNo = "";
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);
            }
        }
        /// <summary>
        /// 工序结束操作
        /// </summary>
        /// <param name="process"></param>
        public void IsProcessEnd(ProcessNotify process)
        {
            // Finishes a process step. The worker completes every pending registration for the
            // current config code and step. The completion handler then ends the work order if its
            // last batch and last process are done, resets the step flags, and restarts mixing
            // reads.
            BackgroundWorker bws = new BackgroundWorker();
            bws.DoWork += new DoWorkEventHandler(delegate
            {
                try
                {
                    int step = SystemClass.RealTimeValue.processNotify.Step;
                    string ConfigCode = SystemClass.RealTimeValue.processNotify.ConfigCode;
                    // Only registrations still in state 0 for this step and config code; with
                    // none, IsComplete is not called at all.
                    List<WorkOrderProcessNotify> lwons = SystemClass.RealTimeValue.listWorkOrderProcessRegisterNotify.Where(p =>
                        p.ConfigCode == ConfigCode && p.StepNo == step && p.ProcessState == 0).ToList();

                    foreach (WorkOrderProcessNotify item in lwons)
                    {
                        // IsComplete gets the same arguments on every pass, so it runs once per
                        // pending registration rather than once per step.
                        CurrentWorkOrder.IsComplete(CurrentWorkOrder.WorkOrderNo, SystemClass.RealTimeValue.processNotify.NowSectionStep, ConfigCode);
                    }
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.错误日志);
                }
            });
            bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
            {
                try
                {
                    // The work order ends only when Batch <= CurrentBatch and this is the last
                    // process. For example, Batch 5 with CurrentBatch 5 ends it, and CurrentBatch
                    // 4 does not.
                    if (SystemClass.RealTimeValue.processNotify.Batch <= SystemClass.RealTimeValue.processNotify.CurrentBatch && SystemClass.RealTimeValue.processNotify.isLastProcess)
                    {
                        // The number is saved before Dispose so it can still be compared
                        // afterwards.
                        string endWorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo;
                        SystemClass.RealTimeValue.processNotify.Dispose();
                        SystemClass.RealTimeValue.processNotify.ProcessRun = false;
                        // Only when another, non-empty work order is current is its progress
                        // reloaded and the shown progress refreshed.
                        if (CurrentWorkOrder.WorkOrderNo != null && CurrentWorkOrder.WorkOrderNo != "" && CurrentWorkOrder.WorkOrderNo != endWorkOrderNo)
                        {
                            UpdateWorkerProcess(CurrentWorkOrder.WorkOrderNo);
                            SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
                        }
                    }
                    // These flags are reset after every step, whether or not the work order ended.
                    SystemClass.RealTimeValue.processNotify.isLastProcess = false;
                    SystemClass.RealTimeValue.processNotify.isProcessEnd = false;
                    if (SystemClass.RealTimeValue.processNotify.isDischargeProcessEnd)
                    {
                        SystemClass.RealTimeValue.processNotify.isDischargeProcessEnd = false;
                    }
                    if (SystemClass.SystemSetting.DataCollection)
                    {
                        if (masterDc != null)
                        {
                            // DischargeOkStop is skipped while a section process is running;
                            // mixingReadValueRun is called either way with the process passed in.
                            if (!SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
                            {
                                masterDc.DischargeOkStop();
                            }
                            masterDc.mixingReadValueRun(process, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.错误日志);
                }
                // Placed after the try, so the worker is disposed even when the handler throws.
                bws.Dispose();
            });
            bws.RunWorkerAsync();
        }
        #endregion
    }
}
