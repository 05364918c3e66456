/*
 * Serves the weighing station screen: it looks up work orders in the in-memory lists, totals the
 * weights recorded from a work order's mix-end step onward, and reports a finished weighing to the
 * controller through PLCDeviceService while updating the per-scale real-time values (scale 1 Host,
 * 2 Deputy, 3 Liquid). Each save method hands its record to b_WeighingRecord on a new
 * BackgroundWorker, logs any failure instead of throwing, and disposes the worker when done, so
 * callers return at once and never learn whether the write succeeded. Saving one real-time
 * weighing then turns the old measurement off and reloads material stock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Media;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using AutoScale.BLL;
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoScale.Common;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.Common.SystemClass;
using static AutoWeighingSystem.Business.Common.SystemClass.RealTimeValue;
using AutoWeighingSystem.Business.Common.Print;
using AutoWeighingSystem.Business.Dialogs;
using AutoWeighingSystem.Business.Common.SystemClass.SystemEnums;
using System.Windows.Documents;
using Log = global::Common.Log;
namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasteTestView.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : UserControl
    {
        #region 校验
        /// <summary>
        /// 开启校验后1m时做
        /// </summary>
        /// <param name="MaterialNo"></param>
        /// <param name="MaterialWeight"></param>
        /// <param name="Batch"></param>
        public delegate void MaterialMeterChangeEventArgs(string MaterialNo, decimal MaterialWeight, int Batch);

        /// <summary>
        /// 开启校验后1m时做
        /// </summary>
        /// <param name="strScale"></param>
        /// <param name="MaterialWeight"></param>
        /// <param name="Batch"></param>
        private void MaterialandTankCorrection(string strScale, decimal MaterialWeight, int Batch)
        {
            #region  更细秤的料罐信息
            // Builds the bucket record for the given scale: weight in Kg, no scrap, both
            // calibration and last-correction dates set to now, and the current user as modifier.
            // UpdateBuckets runs synchronously, so it finishes before the remaining-quantity
            // lookup below is started.
            BucketsModel bucketsModel = new BucketsModel();
            bucketsModel.ScaleNo = strScale;
            bucketsModel.MaterialWeight = MaterialWeight;
            bucketsModel.MaterialUnit = "Kg";
            bucketsModel.ScrapType = 0;
            bucketsModel.ScrapAceWeight = 0;
            bucketsModel.CalibratedDate = DateTime.Now;
            bucketsModel.ModifyUser = SystemSetting.UserNO;
            bucketsModel.LastUpdateCorrectionDate = DateTime.Now;
            bucketsModel.BatchIndex = Batch;
            #endregion
            try
            {
                // A failure here is caught by the outer catch, which logs it and skips the
                // remaining-quantity refresh entirely.
                b_MaterialAndTanks.UpdateBuckets(bucketsModel);
                if (SystemSetting.MaterialCorrection)
                {
                    // The remaining-quantity query runs off the calling thread only when material
                    // correction is switched on; the method returns without waiting for it.
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += delegate (object send, DoWorkEventArgs args)
                    {
                        try
                        {
                            //料罐的物料余重，执行一次
                            DataSet ds = b_MaterialAndTanks.GetMaterialQty(bucketsModel);
                            if (ds != null && ds.Tables.Count > 0)
                            {

                                // The first row's MaterialQty is rounded down and stored as text
                                // on the matching scale's real-time value, e.g. 123.9 becomes
                                // "123" and -1.5 becomes "-2"; scale numbers other than "1", "2"
                                // and "3" change nothing.
                                switch (strScale)
                                {
                                    case "1":
                                        if (ds.Tables[0].Rows.Count > 0)
                                        {
                                            //新的
                                            HostRealTimeValue.oldMaterialWeight = Convert.ToString(Math.Floor(Convert.ToDouble(ds.Tables[0].Rows[0]["MaterialQty"].ToString())));
                                        }
                                        else
                                        {
                                            // An empty result table clears the shown remaining
                                            // weight rather than keeping the previous value.
                                            HostRealTimeValue.oldMaterialWeight = "";
                                        }
                                        break;
                                    case "2":
                                        if (ds.Tables[0].Rows.Count > 0)
                                        {
                                            //新的
                                            DeputyRealTimeValue.oldMaterialWeight = Convert.ToString(Math.Floor(Convert.ToDouble(ds.Tables[0].Rows[0]["MaterialQty"].ToString())));
                                        }
                                        else
                                        {
                                            DeputyRealTimeValue.oldMaterialWeight = "";
                                        }
                                        break;
                                    case "3":
                                        if (ds.Tables[0].Rows.Count > 0)
                                        {
                                            //新的
                                            LiquidRealTimeValue.oldMaterialWeight = Convert.ToString(Math.Floor(Convert.ToDouble(ds.Tables[0].Rows[0]["MaterialQty"].ToString())));
                                        }
                                        else
                                        {
                                            LiquidRealTimeValue.oldMaterialWeight = "";
                                        }
                                        break;
                                }

                            }
                            else
                            {
                                // With no data set or no tables at all, the remaining weight of a
                                // known scale is cleared the same way.
                                switch (strScale)
                                {
                                    case "1":
                                        HostRealTimeValue.oldMaterialWeight = "";
                                        break;
                                    case "2":
                                        DeputyRealTimeValue.oldMaterialWeight = "";
                                        break;
                                    case "3":
                                        LiquidRealTimeValue.oldMaterialWeight = "";
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Conversion errors, such as a MaterialQty that is not numeric, end up
                            // here and leave the previous remaining weight in place, since the
                            // assignment never happens.
                            Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                        }
                    };

                    bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                    {
                        // The worker disposes itself once the query finishes, whether or not it
                        // threw.
                        bw.Dispose();
                    };
                    // RunWorkerAsync starts the query and returns, so the remaining weight is
                    // updated some time after this method has returned.
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }

        public delegate void RefreshScheduleEventArgs();//刷新调度
        public delegate void WorkBatchEventArgs();//执行批次
        #endregion

        /// <summary>
        /// 查找当前工单 托份称

        /// </summary>
        /// <param name="LineNo"></param>
        /// <returns></returns>
        private WorkOrder GetWorkOrder(string LineNo)
        {
            // List.Find returns the first work order on the line, or null when none matches, so
            // callers must check for null.
            return listWorkOrders.Find(ln => ln.LineNo == LineNo);
        }

        /// <summary>
        /// 查找当前工单
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        private WorkOrder GetWorkOrderForWorkOrderNo(string WorkOrderNo)
        {
            // Same first-match lookup keyed by work order number; duplicate numbers resolve to
            // whichever entry comes first in listWorkOrders.
            return listWorkOrders.Find(ln => ln.WorkOrderNo == WorkOrderNo);
        }

        /// <summary>
        ///工单完成量统计
        /// </summary>
        /// <param name="WorkderOrderNo">工单号</param>
        /// <returns>返回大于最后投料口顺序的材料加总值</returns>
        private decimal[] GetEndProcessCumulative(string WorkderOrderNo)
        {
            // Index 0 collects standard weights plus scale-1 actual weights, and index 1 collects
            // actual weights from scales 2 to 4; both stay 0 when the work order or its mix-end
            // step is missing.
            decimal[] decimals = new decimal[2];
            WorkOrder workOrder = listWorkOrders.Find(ln => ln.WorkOrderNo == WorkderOrderNo);
            if (workOrder != null)
            {
                // The mix-end step is the one flagged IsMixEnd == 1 for this work order and its
                // current BatchIndex; only the first such step is used.
                WorkOrderProcess endProcess = (WorkOrderVsProcesss != null && WorkOrderVsProcesss.Count > 0) ? WorkOrderVsProcesss.Find(wv => wv.WorkOrderNo == WorkderOrderNo && wv.BatchIndex == workOrder.BatchIndex && wv.IsMixEnd == 1) : null;
                if (endProcess != null)
                {
                    // Steps of this work order and batch index are chosen by comparing SN against
                    // the mix-end step's SN, keeping that step and every step with a higher SN.
                    List<WorkOrderProcess> wops = WorkOrderVsProcesss.FindAll(sn => sn.WorkOrderNo == WorkderOrderNo && sn.BatchIndex == workOrder.BatchIndex && sn.SN >= endProcess.SN);
                    if (wops != null && wops.Count > 0)
                    {
                        for (int i = 0; i < wops.Count; i++)
                        {
                            WorkOrderProcess wop = wops[i];
                            // Materials are matched to a step by its sub-batch, together with the
                            // work order's batch number, work order number and current batch
                            // index.
                            List<WorkOrderVsMaterial> wovs = WorkOrderVsMaterials.FindAll(wm => wm.BatchNumberID == workOrder.BatchNumberID && wm.WorkOrderNo == WorkderOrderNo && wm.SubBatchNumberID == wop.SubBatchNumberID && wm.BatchIndex == workOrder.BatchIndex);
                            if (wovs != null && wovs.Count > 0)
                            {
                                for (int j = 0; j < wovs.Count; j++)
                                {
                                    string WeighType = wovs[j].WeighType;
                                    // The fourth character of WeighType is read as the scale
                                    // number; a WeighType shorter than four characters throws
                                    // here, and nothing in this method catches it.
                                    string ScaleNo = WeighType.Substring(3, 1);

                                    // Every matched material adds its standard weight to index 0,
                                    // whatever its scale; text that does not parse as a decimal
                                    // counts as 0.
                                    decimal StandardWeight = 0;
                                    decimal.TryParse(wovs[j].StandardWeight.ToString(), out StandardWeight);
                                    decimals[0] += StandardWeight;

                                    // Example: a scale-1 item with standard 10 and actual 9.8 adds
                                    // 19.8 to index 0, while a scale-2 item with standard 5 and
                                    // actual 4.9 adds 5 to index 0 and 4.9 to index 1.
                                    if (ScaleNo == "1")
                                    {
                                        decimal ActualScaleWeight = 0;
                                        decimal.TryParse(wovs[j].ActualScaleWeight.ToString(), out ActualScaleWeight);
                                        decimals[0] += ActualScaleWeight;
                                    }
                                    else if (ScaleNo == "2")
                                    {
                                        decimal ActualScaleWeight = 0;
                                        // For scale 2, a WeighType containing "静态" contributes 0
                                        // to index 1, though its standard weight has already been
                                        // added to index 0.
                                        if (!WeighType.Contains("静态") && ScaleNo == "2")
                                        {
                                            decimal.TryParse(wovs[j].ActualScaleWeight.ToString(), out ActualScaleWeight);
                                        }
                                        decimals[1] += ActualScaleWeight;
                                    }
                                    else if (ScaleNo == "3")
                                    {
                                        // Scales 3 and 4 add their actual weights to index 1 like
                                        // the other scale-2 items; any other scale character adds
                                        // only the standard weight.
                                        decimal ActualScaleWeight = 0;
                                        decimal.TryParse(wovs[j].ActualScaleWeight.ToString(), out ActualScaleWeight);
                                        decimals[1] += ActualScaleWeight;
                                    }
                                    else if (ScaleNo == "4")
                                    {
                                        decimal ActualScaleWeight = 0;
                                        decimal.TryParse(wovs[j].ActualScaleWeight.ToString(), out ActualScaleWeight);
                                        decimals[1] += ActualScaleWeight;
                                    }

                                }
                            }
                        }
                    }
                }
            }
            return decimals;

        }

        /// <summary>
        /// 工单称量完成
        /// </summary>
        /// <param name="workOrderCompletionModel"></param>
        public void AddWorkOrderCompletion(WorkOrderCompletionModel workOrderCompletionModel)
        {
            // The completion record is saved on a worker thread, so this returns before the write
            // happens and the caller never sees a failure; errors inside the worker are only
            // logged.
            try
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        b_WeighingRecord.AddWorkOrderCompletion(workOrderCompletionModel);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }

        /// <summary>
        /// 批投料完成比率
        /// </summary>
        /// <param name="strWorkOrderNO"></param>
        /// <returns></returns>
        public string GetScope(string strWorkOrderNO)
        {
            // The work order must exist: an unknown number leaves workOrder null, and the property
            // access below throws to the caller.
            WorkOrder workOrder = listWorkOrders.Find(wo => wo.WorkOrderNo == strWorkOrderNO);

            // When RecipePaper equals 1 the result is Scope over FeedBatch, e.g. Scope 3 and
            // FeedBatch 10 give "3/10"; otherwise FeedBatch appears on both sides, e.g. "10/10".
            return ((workOrder.RecipePaper != null) && (workOrder.RecipePaper.Equals(1))) ? workOrder.Scope + "/" + workOrder.FeedBatch : workOrder.FeedBatch + "/" + workOrder.FeedBatch;
        }

        /// <summary>
        /// 完成称量
        /// </summary>
        /// <param name="lineNO"></param>
        /// <param name="scaleNO"></param>
        /// <param name="workOrderNO"></param>
        /// <param name="materialNO"></param>
        private void MeasuredComplete(string lineNO, string scaleNO, string workOrderNO, string materialNO)
        {
            // The finally block calls SetAutomationModel for this scale on every path, including
            // after a failed send.
            try
            {
                // The same completion message is built for both paths below; which path runs
                // depends on whether a work order and a mixer number are both set.
                CompleteMeasurementModel completeMeasurementModel;
                completeMeasurementModel = new CompleteMeasurementModel();
                completeMeasurementModel.LineNO = lineNO;
                completeMeasurementModel.ScaleNO = scaleNO;
                completeMeasurementModel.WorkOrderNO = workOrderNO;
                completeMeasurementModel.Msg = "[" + materialNO + "]完成称量";
                #region
                // With both a work order and SystemSetting.MixNO present, the message carries
                // WorkOrderState 2 and is always sent to the controller, even for a scale number
                // outside 1 to 3.
                if (!String.IsNullOrEmpty(workOrderNO) && !String.IsNullOrEmpty(SystemSetting.MixNO))
                {
                    completeMeasurementModel.WorkOrderState = 2;

                    // WeighingMode is tested by substring, so a mode matches whenever the enum's
                    // number appears anywhere in the setting text; state "5" is written only if
                    // the mixing units also include unit number 2.
                    if (SystemSetting.WeighingMode.Contains(((int)EnumWeightModel.BagMode).ToString()) || SystemSetting.WeighingMode.Contains(((int)EnumWeightModel.BarCodeMode).ToString()))
                    {
                        if (SystemSetting.ThisMixingUnit.Exists(ln => ln.UnitNumber == 2))
                        {
                            UpdateWorkOrderState(materialNO, scaleNO, workOrderNO, "5");
                        }
                    }
                    #region 称量模式
                    // Marks the scale's real-time value as measured complete and shows the
                    // finished material; scales other than 1, 2 and 3 leave the real-time values
                    // untouched.
                    switch (scaleNO.ToInt())
                    {
                        case 1:
                            HostRealTimeValue.MeasuredComplete = 1;
                            HostRealTimeValue.CurrentMaterialCode = materialNO;
                            HostRealTimeValue.Msg = "[" + materialNO + "]完成称量";
                            break;
                        case 2:
                            DeputyRealTimeValue.MeasuredComplete = 1;
                            DeputyRealTimeValue.CurrentMaterialCode = materialNO;
                            DeputyRealTimeValue.Msg = "[" + materialNO + "]完成称量";
                            break;
                        case 3:
                            LiquidRealTimeValue.MeasuredComplete = 1;
                            LiquidRealTimeValue.CurrentMaterialCode = materialNO;
                            LiquidRealTimeValue.Msg = "[" + materialNO + "]完成称量";
                            break;
                        default:
                            break;
                    }
                    #endregion
                    PLCDeviceService.RegisterEventClient(completeMeasurementModel);
                }
                #endregion
                else
                {
                    #region 称量模式
                    // Without a work order or mixer number, the scale's run state is set to 0
                    // while the message is sent and set back to 1 afterwards; for a scale number
                    // other than 1, 2 or 3 nothing is sent.
                    switch (scaleNO.ToInt())
                    {
                        case 1:
                            HostRealTimeValue.ScaleRunState = 0;
                            PLCDeviceService.RegisterEventClient(completeMeasurementModel);
                            HostRealTimeValue.ScaleRunState = 1;
                            break;
                        case 2:
                            DeputyRealTimeValue.ScaleRunState = 0;
                            PLCDeviceService.RegisterEventClient(completeMeasurementModel);
                            DeputyRealTimeValue.ScaleRunState = 1;
                            break;
                        case 3:
                            LiquidRealTimeValue.ScaleRunState = 0;
                            PLCDeviceService.RegisterEventClient(completeMeasurementModel);
                            LiquidRealTimeValue.ScaleRunState = 1;
                            break;
                        default:
                            break;
                    }
                    #endregion

                }
            }
            catch (Exception ex)
            {
                // Run state is set back to 1 here for scales "1", "2" and "3", because the restoring
                // line in the switch above is skipped when the send throws.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                if (scaleNO == "1")
                {
                    HostRealTimeValue.ScaleRunState = 1;
                }
                else if (scaleNO == "2")
                {
                    DeputyRealTimeValue.ScaleRunState = 1;
                }
                else if (scaleNO == "3")
                {
                    LiquidRealTimeValue.ScaleRunState = 1;
                }
            }
            finally
            {
                //统一写成自动完成模式
                SetAutomationModel(scaleNO);
            }
        }

        /// <summary>
        /// 工单开始时间
        /// </summary>
        /// <param name="strWorkOrderNO"></param>
        /// <returns></returns>
        public WorkOrder GetWorkorder(string strWorkOrderNO)
        {
            // Returns the first work order with this number, or null, using the same lookup as
            // GetWorkOrderForWorkOrderNo.
            return listWorkOrders.Find(wo => wo.WorkOrderNo == strWorkOrderNO);
        }
        /// <summary>
        /// 保存称量数据
        /// </summary>
        /// <param name="listWeighingRecordModels"></param>
        public void AddWeighingRecord(List<WeighingRecordModel> listWeighingRecordModels)
        {
            try
            {
                // The whole list is passed to b_WeighingRecord in one background call; the caller
                // gets no result, and failures are only logged.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        b_WeighingRecord.AddWeighingRecord(listWeighingRecordModels);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }

        /// <summary>
        /// 保存称量数据
        /// </summary>
        /// <param name="weighingRecordModel"></param>
        public void AddWeighingRecord(WeighingRecordModel weighingRecordModel)
        {
            try
            {
                // Unlike the list overload, this saves through AddRealTimeWeighingRecord and then
                // does follow-up work when the worker completes.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        b_WeighingRecord.AddRealTimeWeighingRecord(weighingRecordModel);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    // RunWorkerCompleted fires even when the save failed, because the exception is
                    // caught inside DoWork; when the worker is started from the UI thread, this
                    // handler runs back on that thread. For every record except the last meter,
                    // the old measurement for its scale and MeasurementIndex is switched off, and
                    // material stock is reloaded in both cases once the save attempt is over.
                    if (weighingRecordModel.isLastMeter)
                    {
                    }
                    else
                    {
                        oldMeasurementOFF(weighingRecordModel.ScaleNo, weighingRecordModel.MeasurementIndex);
                    }
                    GetMaterialStock();
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }

        /// <summary>
        /// 保存条码数据
        /// </summary>
        /// <param name="weighingRecordModel"></param>
        public void AddRubberBarcode(WeighingRecordModel weighingRecordModel)
        {
            try
            {
                // Barcode records are saved the same fire-and-forget way, with no follow-up after
                // the write.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        b_WeighingRecord.AddRubberBarcode(weighingRecordModel);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }

        /// <summary>
        /// 保存称量数据
        /// </summary>
        /// <param name="listWeighingRecheckRecordModels"></param>
        public void AddWeighingRecheckRecord(List<WeighingRecheckRecordModel> listWeighingRecheckRecordModels)
        {
            try
            {
                // Recheck records are written as one list on a worker thread, and nothing runs
                // after the write.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        b_WeighingRecord.AddWeighingRecheckRecord(listWeighingRecheckRecordModels);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }

        /// <summary>
        /// 数据收集
        /// </summary>
        /// <param name="listDataCollectionModels"></param>
        public void AddDataCollection(List<DataCollectionModel> listDataCollectionModels)
        {

            try
            {
                // RealTimeDataCollection runs before the save on the same worker thread and inside
                // the same try, so if it throws, the list is not saved.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        RealTimeDataCollection(listDataCollectionModels);
                        b_WeighingRecord.AddDataCollection(listDataCollectionModels);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }
        public void UpdateDataCollection(List<DataCollectionModel> listDataCollectionModels)
        {
            try
            {
                // Updates existing data-collection rows in the background, with no follow-up work.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        b_WeighingRecord.UpdateDataCollection(listDataCollectionModels);
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }

        /// <summary>
        /// 收集机台状态
        /// </summary>
        /// <param name="dataCollectionModel"></param>
        public void UpdateMachineState(DataCollectionModel dataCollectionModel)
        {
            try
            {
                // SystemSetting.DataCollection is read when the worker runs, not when this method
                // is called.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate (object send, DoWorkEventArgs args)
                {
                    try
                    {
                        if (SystemSetting.DataCollection)
                        {
                            // The same record is written twice: first with the MachineType the
                            // caller set, then with MachineType 3. The model is changed in place,
                            // so the caller's object keeps MachineType 3 afterwards.
                            b_WeighingRecord.UpdateMachineState(dataCollectionModel);
                            dataCollectionModel.MachineType = 3;
                            b_WeighingRecord.UpdateMachineState(dataCollectionModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
                    }
                };

                bw.RunWorkerCompleted += delegate (object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BasicInformationSettings);
            }
        }
    }
}
