/*
 * Takes weighing, barcode and recheck results from the three scales and decides when the scales
 * discharge. Callbacks use the scale keys "1" main, "2" secondary and "3" liquid, plus "0" for the
 * simulated scale, and route each result either into the shared live values in
 * SystemClass.RealTimeValue or to the record-saving methods. ScaleDischarge and DischargeComplete
 * read SystemClass.SystemSetting.MachineType to choose a layout: section, split-line mixing or
 * multi-section. The two section layouts check every auto-discharge formula of CurrentWorkOrder
 * and discharge all scales together only when every one is ready, while multi-section acts on the
 * single scale that called. CurrentWorkOrder, FeedingSelectQueue, strLineNo and the scale objects
 * must be set before these run; otherwise most methods catch the exception and write it to the
 * error log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AutoScale.Model;
using AutoScale.BLL;
using AutoWeighingSystem.Business.Common.SystemClass;
using System.Windows.Threading;
using AutoScale.Common;
using ADOTable;
using Common;

using System.Xml.Linq;
using DTcms.BLL;
using DTcms.Model;
using DTcms.Common;
using AutoWeighingSystem.Business.Common;
using System.Data;
using AutoScale.Model.AWS;
using AutoScale.BLL.AWS;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using AutoScale.BLL.AWS.WeighingMaterialRecord;
using AutoScale.Model.AWS.WeighingMaterialRecord;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Production line numbers. SectionMoreLineDischarge treats element 0 as the first line,
        /// driven by the A signals, and any other value as the B line, and it only uses this array
        /// when it holds at least two entries.
        /// </summary>
        private string[] strLineNo;//作业线别

        /// <summary>
        /// Shared log buffer. Each logging step replaces it with a new ArrayList holding one
        /// message before passing it to WriteReadmeLog, so no earlier message is written again.
        /// </summary>
        ArrayList arrLog = new ArrayList();
        /// <summary>
        /// 主磅
        /// </summary>
        MainScale HostScale;
        /// <summary>
        /// 副磅
        /// </summary>
        MainScale DeputyScale;
        /// <summary>
        ///  液料磅
        /// </summary>
        MainScale LiquidScale;


        /// <summary>
        /// 物料称重完成后清除相应物料重量
        /// </summary>
        /// <param name="ScaleType">磅型 1：主磅，2：副磅，3：液料磅</param>
        private void ClearRealTimeMassage(string ScaleType)
        {
            try
            {
                // The keys match the scale numbers used throughout: "1" main, "2" secondary, "3"
                // liquid. Any other value changes nothing.
                switch (ScaleType)
                {
                    case "1":
                        // The previous (old*) and current bucket, material and weight values are
                        // all blanked and SetValue is set to 0, so nothing from the finished
                        // material stays in this scale's live record.
                        SystemClass.RealTimeValue.HostRealTimeValue.oldBucketNo = "";
                        SystemClass.RealTimeValue.HostRealTimeValue.oldMaterialNo = "";
                        SystemClass.RealTimeValue.HostRealTimeValue.oldMaterialWeight = "";
                        SystemClass.RealTimeValue.HostRealTimeValue.BucketNo = "";
                        SystemClass.RealTimeValue.HostRealTimeValue.MaterialNo = "";
                        SystemClass.RealTimeValue.HostRealTimeValue.MaterialBarcode = "";
                        SystemClass.RealTimeValue.HostRealTimeValue.MaterialWeight = "";
                        SystemClass.RealTimeValue.HostRealTimeValue.SetValue = 0;
                        break;
                    case "2":
                        // This is the same reset as for the main scale, applied to the secondary
                        // scale's live record.
                        SystemClass.RealTimeValue.DeputyRealTimeValue.oldBucketNo = "";
                        SystemClass.RealTimeValue.DeputyRealTimeValue.oldMaterialNo = "";
                        SystemClass.RealTimeValue.DeputyRealTimeValue.oldMaterialWeight = "";
                        SystemClass.RealTimeValue.DeputyRealTimeValue.BucketNo = "";
                        SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialNo = "";
                        SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialBarcode = "";
                        SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialWeight = "";
                        SystemClass.RealTimeValue.DeputyRealTimeValue.SetValue = 0;
                        break;
                    case "3":
                        // This is the same reset, applied to the liquid scale's live record.
                        SystemClass.RealTimeValue.LiquidRealTimeValue.oldBucketNo = "";
                        SystemClass.RealTimeValue.LiquidRealTimeValue.oldMaterialNo = "";
                        SystemClass.RealTimeValue.LiquidRealTimeValue.oldMaterialWeight = "";
                        SystemClass.RealTimeValue.LiquidRealTimeValue.BucketNo = "";
                        SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialNo = "";
                        SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialBarcode = "";
                        SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialWeight = "";
                        SystemClass.RealTimeValue.LiquidRealTimeValue.SetValue = 0;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. If a reset fails partway, the fields not yet
                // cleared keep their old values and the caller is not told.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }

        /// <summary>
        /// 磅秤称重条码回调
        /// </summary>
        /// <param name="weighingRecordModel"></param>
        void Scale_ScaleWeighingRecordBarcode(WeighingRecordModel weighingRecordModel)
        {
            try
            {
                // Scale numbers 1 to 3 are the real scales, and their barcode readings go to the
                // live values. "0" is the simulated scale and is handled separately. Any other
                // number is dropped without a log entry.
                switch (weighingRecordModel.ScaleNo)
                {
                    case "1":
                    case "2":
                    case "3":
                        AddWeighingRecord(weighingRecordModel);
                        break;
                    case "0"://模拟磅称重记录
                        // The record from the simulated scale takes a separate path and never
                        // touches the live values of the three real scales.
                        AddRubberBarcode(weighingRecordModel);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under ScaleOperation and the callback returns normally,
                // so the scale that raised it is not told of the failure.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }
        /// <summary>
        /// 磅秤称重记录回调
        /// </summary>
        /// <param name="listWeighingRecordModels">称重过程集合</param>
        void Scale_ScaleWeighingRecord(List<WeighingRecordModel> listWeighingRecordModels)
        {
            // This callback has no try/catch, unlike the others, so an exception from
            // AddWeighingRecord reaches whatever raised the callback.
            AddWeighingRecord(listWeighingRecordModels);
        }

        /// <summary>
        /// 磅秤重检回调
        /// </summary>
        /// <param name="ScaleType">磅秤类型</param>
        /// <param name="WeighingRecheckRecordModel">重检实体类</param>
        void Scale_MiddleCheckComplete(string ScaleType, WeighingRecheckRecordModel WeighingRecheckRecordModel)
        {
            try
            {
                // The recheck weight becomes that scale's TotalMeteringValue before the record is
                // saved. An unknown scale type skips this assignment but still saves the recheck
                // record below.
                switch (ScaleType)
                {
                    case "1":
                        SystemClass.RealTimeValue.HostRealTimeValue.TotalMeteringValue = WeighingRecheckRecordModel.WeighingValue;
                        break;
                    case "2":
                        SystemClass.RealTimeValue.DeputyRealTimeValue.TotalMeteringValue = WeighingRecheckRecordModel.WeighingValue;
                        break;
                    case "3":
                        SystemClass.RealTimeValue.LiquidRealTimeValue.TotalMeteringValue = WeighingRecheckRecordModel.WeighingValue;
                        break;
                    default:
                        break;
                }

                // AddWeighingRecheckRecord takes a list, so the single recheck result is wrapped
                // in a one-element list.
                List<WeighingRecheckRecordModel> listWeighingRecheckRecordModel = new List<WeighingRecheckRecordModel>();
                listWeighingRecheckRecordModel.Add(WeighingRecheckRecordModel);
                AddWeighingRecheckRecord(listWeighingRecheckRecordModel);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }


        /// <summary>
        /// 磅秤排料判断
        /// </summary>
        /// <param name="scaleType"></param>
        private void ScaleDischarge(string scaleType)
        {
            try
            {
                // Only the multi-section layout uses scaleType. The other two layouts re-evaluate
                // all scales of the current work order, whichever scale triggered the call. An
                // unrecognised MachineType means no discharge and no log entry.
                string MachineType = SystemClass.SystemSetting.MachineType;//设备类型,0:段落式，1：分线混拌，2：多段式

                switch (MachineType)
                {
                    case "0":
                        SectionDischarge();//段落式排料
                        break;
                    case "1":
                        SectionMoreLineDischarge();
                        break;
                    case "2":
                        MoreSectionDischarge(scaleType );//分线多段式
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller cannot tell whether any
                // discharge was started.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }

        /// <summary>
        /// 段落式排料
        /// </summary>
        private void SectionDischarge()
        {
            try
            {
                SectionFormula modelSectionFormula;
                // Maps a scale key to that scale's discharge Interval when it is ready, or to -1
                // when it is still metering or has no section formula. The Interval is only
                // stored; the decision below tests only for -1.
                Dictionary<string, int> dicDischarge = new Dictionary<string, int>();//段落式排料标志
                // Only formulas set to automatic discharge take part. A null CurrentWorkOrder or
                // formula list throws here and the exception goes to the error log.
                foreach (var itemScaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where(fts => fts.FormulaTypeSelection == FormulaTypes.AutoDischarge))
                {
                    switch (itemScaleFormulaType.FormulaType)
                    {
                        case "1":
                            // Only the first section formula of each scale is checked. The scale
                            // counts as ready only if that formula is in the Discharge state.
                            modelSectionFormula = itemScaleFormulaType.listSectionFormulas.FirstOrDefault();
                            if (modelSectionFormula != null)
                            {
                                if (modelSectionFormula.meteringState == MeteringState.Discharge)
                                {
                                    // When several formulas share a scale type, the first one
                                    // reached sets that scale's entry, and later ones are ignored
                                    // even if their state differs.
                                    if (!dicDischarge.ContainsKey("1"))
                                    {
                                        dicDischarge.Add("1", modelSectionFormula.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey("1"))
                                    {
                                        dicDischarge.Add("1", -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey("1"))
                                {
                                    dicDischarge.Add("1", -1);
                                }
                            }
                            break;
                        case "2":
                            // The secondary scale follows the same first-formula and first-entry
                            // rules as the main scale.
                            modelSectionFormula = itemScaleFormulaType.listSectionFormulas.FirstOrDefault();
                            if (modelSectionFormula != null)
                            {
                                if (modelSectionFormula.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey("2"))
                                    {
                                        dicDischarge.Add("2", modelSectionFormula.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey("2"))
                                    {
                                        dicDischarge.Add("2", -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey("2"))
                                {
                                    dicDischarge.Add("2", -1);
                                }
                            }
                            break;
                        case "3":
                            // The liquid scale follows the same rules as the main scale.
                            modelSectionFormula = itemScaleFormulaType.listSectionFormulas.FirstOrDefault();
                            if (modelSectionFormula != null)
                            {
                                if (modelSectionFormula.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey("3"))
                                    {
                                        dicDischarge.Add("3", modelSectionFormula.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey("3"))
                                    {
                                        dicDischarge.Add("3", -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey("3"))
                                {
                                    dicDischarge.Add("3", -1);
                                }
                            }
                            break;
                        default:
                            // Formula types other than 1 to 3 add no entry, so they neither block
                            // nor trigger a discharge.
                            continue;
                    }
                }

                //通知排料
                if (dicDischarge.Count != 0)
                {
                    // This is an all-or-nothing check. Example: {"1":5, "2":-1} contains one -1,
                    // so nothing happens on this call. A later call after scale 2 reaches
                    // Discharge gives {"1":5, "2":3} and discharges both. An empty map, meaning no
                    // auto-discharge formulas, also does nothing.
                    if (dicDischarge.Values.Where(b => b == -1).Count() == 0)//没有物料步进正在计量
                    {

                        // A discharge starts only when a station is waiting in FeedingSelectQueue.
                        // With an empty queue the call ends here and the scales keep their
                        // material until a later call finds a waiting station.
                        if (FeedingSelectQueue.Count > 0)
                        {
                            foreach (var itemSacleDischarge in dicDischarge.Keys)
                            {
                                switch (itemSacleDischarge)
                                {
                                    case "1":
                                        // Each scale's Discharge runs on its own BackgroundWorker,
                                        // so the ready scales start at the same time and this
                                        // method does not wait for them. The completion handler
                                        // only removes the key from this call's local map, which
                                        // is rebuilt on the next call.
                                        using (var b = new BackgroundWorker())
                                        {
                                            b.DoWork += (senders, es) =>
                                            {
                                                HostScale.Discharge();
                                            };
                                            b.RunWorkerCompleted += (senders, es) =>
                                            {
                                                dicDischarge.Remove("1");
                                            };
                                            b.RunWorkerAsync();
                                        }
                                        break;
                                    case "2":
                                        using (var b = new BackgroundWorker())
                                        {
                                            b.DoWork += (senders, es) =>
                                            {
                                                DeputyScale.Discharge();
                                            };
                                            b.RunWorkerCompleted += (senders, es) =>
                                            {
                                                dicDischarge.Remove("2");
                                            };
                                            b.RunWorkerAsync();
                                        }
                                        break;
                                    case "3":
                                        using (var b = new BackgroundWorker())
                                        {
                                            b.DoWork += (senders, es) =>
                                            {
                                                LiquidScale.Discharge();
                                            };
                                            b.RunWorkerCompleted += (senders, es) =>
                                            {
                                                dicDischarge.Remove("3");
                                            };
                                            b.RunWorkerAsync();
                                        }
                                        break;
                                    default:
                                        continue;
                                }
                            }
                            // This is sent as soon as the workers are started, before any
                            // Discharge call has returned.
                            ADischargeON();
                        }
                        else
                        {
                            //找不到加料工位
                            
                        }
                  
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here stops the evaluation, but any worker already started keeps
                // running.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }

        /// <summary>
        /// 分线混拌段落式配料步骤回调
        /// </summary>
        private void SectionMoreLineDischarge()
        {

            try
            {
                SectionFormula modelSectionFormula;
                #region 获得段落式对应磅型排料或步进旗标

                // The readiness map is built exactly as in SectionDischarge: Interval when the
                // first section is in Discharge, -1 otherwise, and the first formula per scale
                // type wins.
                Dictionary<string, int> dicDischarge = new Dictionary<string, int>();//段落式排料标志
                // As in the section layout, only auto-discharge formulas count, and a missing work
                // order or formula list ends in the error log.
                foreach (var itemScaleFormulaType in CurrentWorkOrder.listScaleFormulas.Where( ft=>ft.FormulaTypeSelection== FormulaTypes.AutoDischarge))
                {
                    switch (itemScaleFormulaType.FormulaType)
                    {
                        case "1":
                            modelSectionFormula = itemScaleFormulaType.listSectionFormulas.FirstOrDefault();
                            if (modelSectionFormula != null)
                            {
                                if (modelSectionFormula.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey("1"))
                                    {
                                        dicDischarge.Add("1", modelSectionFormula.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey("1"))
                                    {
                                        dicDischarge.Add("1", -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey("1"))
                                {
                                    dicDischarge.Add("1", -1);
                                }
                            }
                            break;
                        case "2":
                            modelSectionFormula = itemScaleFormulaType.listSectionFormulas.FirstOrDefault();
                            if (modelSectionFormula != null)
                            {
                                if (modelSectionFormula.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey("2"))
                                    {
                                        dicDischarge.Add("2", modelSectionFormula.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey("2"))
                                    {
                                        dicDischarge.Add("2", -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey("2"))
                                {
                                    dicDischarge.Add("2", -1);
                                }
                            }
                            break;
                        case "3":
                            modelSectionFormula = itemScaleFormulaType.listSectionFormulas.FirstOrDefault();
                            if (modelSectionFormula != null)
                            {
                                if (modelSectionFormula.meteringState == MeteringState.Discharge)
                                {
                                    if (!dicDischarge.ContainsKey("3"))
                                    {
                                        dicDischarge.Add("3", modelSectionFormula.Interval);
                                    }
                                }
                                else
                                {
                                    if (!dicDischarge.ContainsKey("3"))
                                    {
                                        dicDischarge.Add("3", -1);
                                    }
                                }
                            }
                            else
                            {
                                if (!dicDischarge.ContainsKey("3"))
                                {
                                    dicDischarge.Add("3", -1);
                                }
                            }
                            break;
                        default:
                            continue;
                    }
                }
           
                #endregion


                #region 判断排料
                // The all-ready test is the same as in SectionDischarge: one -1 entry, or an empty
                // map, means no signal and no discharge on this call.
                if (dicDischarge.Count != 0)
                {
                    //没有物料步进正在计量
                    if (dicDischarge.Values.Where(b => b == -1).Count() == 0)
                    {
                        // Both conditions are needed to discharge now: a waiting station, and at
                        // least two configured lines so the A/B choice below has something to
                        // compare against. The head of FeedingSelectQueue decides which line
                        // receives the material.
                        if ( FeedingSelectQueue.Count > 0 && strLineNo .Length > 1)
                        {
                            //通知首行下料
                            if (FeedingSelectQueue[0].LineNo == strLineNo[0])
                            {
                                // First-line path, in this order: metering off on A, start every
                                // scale's Discharge, then ADischargeON. Example: strLineNo
                                // {"X","Y"} with the queue head on "X" takes this path; a head on
                                // "Y" takes the B path.
                                AMeteringOFF();

                                // Same concurrent per-scale workers as the section layout.
                                // ADischargeON below does not wait for them.
                                foreach (var itemSacleDischarge in dicDischarge.Keys)
                                {
                                    switch (itemSacleDischarge)
                                    {
                                        case "1":
                                            using (var b = new BackgroundWorker())
                                            {
                                                b.DoWork += (senders, es) =>
                                                {
                                                    HostScale.Discharge();
                                                };
                                                b.RunWorkerCompleted += (senders, es) =>
                                                {
                                                    dicDischarge.Remove("1");
                                                };
                                                b.RunWorkerAsync();
                                            }
                                            break;
                                        case "2":
                                            using (var b = new BackgroundWorker())
                                            {
                                                b.DoWork += (senders, es) =>
                                                {
                                                    DeputyScale.Discharge();
                                                };
                                                b.RunWorkerCompleted += (senders, es) =>
                                                {

                                                    dicDischarge.Remove("2");
                                                };
                                                b.RunWorkerAsync();
                                            }
                                            break;
                                        case "3":
                                            using (var b = new BackgroundWorker())
                                            {
                                                b.DoWork += (senders, es) =>
                                                {
                                                    LiquidScale.Discharge();
                                                };
                                                b.RunWorkerCompleted += (senders, es) =>
                                                {
                                                    dicDischarge.Remove("3");
                                                };
                                                b.RunWorkerAsync();
                                            }
                                            break;
                                        default:
                                            continue;
                                    }

                                }
                                ADischargeON();
                            }

                            //通知细行下料
                            else
                            {
                                // Any line number other than strLineNo[0] takes the B signals, so
                                // a third line in the array would also be treated as B.
                                BMeteringOFF();//步进计量完成
                                foreach (var itemSacleDischarge in dicDischarge.Keys)
                                {
                                    switch (itemSacleDischarge)
                                    {
                                        case "1":
                                            using (var b = new BackgroundWorker())
                                            {
                                                b.DoWork += (senders, es) =>
                                                {
                                                    HostScale.Discharge();
                                                };
                                                b.RunWorkerCompleted += (senders, es) =>
                                                {
                                                    dicDischarge.Remove("1");
                                                };
                                                b.RunWorkerAsync();
                                            }
                                            break;
                                        case "2":
                                            using (var b = new BackgroundWorker())
                                            {
                                                b.DoWork += (senders, es) =>
                                                {
                                                    DeputyScale.Discharge();
                                                };
                                                b.RunWorkerCompleted += (senders, es) =>
                                                {

                                                    dicDischarge.Remove("2");
                                                };
                                                b.RunWorkerAsync();
                                            }
                                            break;
                                        case "3":
                                            using (var b = new BackgroundWorker())
                                            {
                                                b.DoWork += (senders, es) =>
                                                {
                                                    LiquidScale.Discharge();
                                                };
                                                b.RunWorkerCompleted += (senders, es) =>
                                                {
                                                    dicDischarge.Remove("3");
                                                };
                                                b.RunWorkerAsync();
                                            }
                                            break;
                                        default:
                                            continue;
                                    }

                                }
                                // BDischargeON is sent right after the workers start, in the same
                                // way as ADischargeON.
                                BDischargeON();
                            }
                        }
                        else
                        {
                            // Reached when no station is waiting or fewer than two lines are
                            // configured. The scales are not discharged; only the metering-off and
                            // ready signals are sent. If a station is waiting but there is only
                            // one line, this test fails too, and nothing is signalled.
                            if (strLineNo.Length > 1)
                            {
                                // The line here comes from CurrentWorkOrder.LineNo, not from the
                                // queue, because the queue may be empty.
                                if (CurrentWorkOrder.LineNo == strLineNo[0])
                                {
                                    AMeteringOFF();
                                    DischargeReadyON();//排料等待完成
                                }
                                else
                                {
                                    BMeteringOFF();//步进计量完成
                                    DischargeBReadyON();//段落式加料完成
                                }
                            }
                        }

                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }

        /// <summary>
        /// 多段式配料
        /// </summary>
        /// <param name="scaleType"></param>
        private void MoreSectionDischarge(string scaleType)
        {
            try
            {
                // Only the scale that triggered the call is checked. Unlike the section layouts,
                // its formula is found by FormulaType alone, without the AutoDischarge filter. If
                // no formula matches, nothing happens.
                var modelScaleFormulaType = CurrentWorkOrder.listScaleFormulas.Where(sms => sms.FormulaType == scaleType).FirstOrDefault();
                if (modelScaleFormulaType != null)
                {
                    // A section in MiddleDischarge means the middle bucket still holds material.
                    // Only the first such section is moved to MoreSectionDischargeWait, and the
                    // scale gets no discharge flag on this call.
                    var modelSectionFormula = modelScaleFormulaType.listSectionFormulas.Where(sms => sms.meteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                    if (modelSectionFormula != null)
                    {
                        //中间桶有料等待下料
                        modelSectionFormula.meteringState = MeteringState.MoreSectionDischargeWait;
                        arrLog = new ArrayList();
                        arrLog.Add(scaleType + "中间桶有料,磅秤等待下料");
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.AutoDischargeLog);
                    }
                    else
                    {
                        // The middle bucket is empty, so the scale's own DischargeFlag is sent
                        // with "0" after the step is logged. A scaleType outside 1 to 3 reaches
                        // default and sends nothing.
                        switch (scaleType)
                        {
                            case "1":
                                arrLog = new ArrayList();
                                arrLog.Add("多段主磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.AutoDischargeLog);
                                HostScale.DischargeFlag("0");
                                break;
                            case "2":
                                arrLog = new ArrayList();
                                arrLog.Add("多段副磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.AutoDischargeLog);
                                DeputyScale.DischargeFlag("0");
                                break;
                            case "3":
                                arrLog = new ArrayList();
                                arrLog.Add("多段液磅开始通知PLC排料旗标");
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.AutoDischargeLog);
                                LiquidScale.DischargeFlag("0");
                                break;
                            default:
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // As in the other discharge paths, an exception is only logged. The section state
                // may already have been changed when a later log write fails.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }

        /// <summary>
        /// This is the completion counterpart of ScaleDischarge and uses the same MachineType
        /// dispatch. Only the multi-section handler receives scaleType; the section handlers work
        /// from the whole work order.
        /// </summary>
        private void DischargeComplete(string scaleType)
        {
            try
            {
                string MachineType = SystemClass.SystemSetting.MachineType;//设备类型,0:段落式，1：分线混拌，2：多段式

                // The layout keys must match those in ScaleDischarge ("0" section, "1" split-line,
                // "2" multi-section), or discharge and completion would go to different handlers.
                switch (MachineType)
                {
                    case "0":
                        SectionDischargeComplete();//段落式完成通知
                        break;
                    case "1":
                        SectionMoreLineDischargeComplete();
                        break;
                    case "2":
                        MoreSectionDischargeComplete(scaleType);
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                // Failures in any completion handler end up here and are not passed back to the
                // caller.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ScaleOperation);
            }
        }
    }
}
