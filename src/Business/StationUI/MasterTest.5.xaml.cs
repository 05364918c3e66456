/*
 * Polls the PLC through FatekProtocol on two background tasks, every 250 ms: one task reads scale
 * weights and rubber bits into RealTimeValue, and the other reads per-slot measurement bits into
 * the HostMeasurement, DeputyMeasurement and LiquidMeasurement flags. The emergency reset writes
 * "0" to every point of the SystemReset group, waits up to about 5 s for the write-complete
 * callback, and retries on a background worker until that callback arrives. The callback sets the
 * shared isSystemReset flag and clears queues, work orders, handshake devices, notify objects and
 * scales. It then starts the restart handshake through RestartRun, whose completion sets the start
 * button from runningState. The metering-stop handshake is triggered the same way, and its
 * completion is only logged.
 */
using AutoScale.BLL.AWS;
using AutoScale.BLL.SYS;
using AutoScale.Model;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.StationUI.ReportStation;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using Common;
using DeviceService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的互動邏輯
    /// </summary>
    public partial class MasterTest : UserControl
    {
        /// <summary>
        /// Builds one comma-separated address list from every device in the "ScaleRealTimeWeighing"
        /// group and starts a task that reads those points every 250 ms. Results arrive through
        /// FpRealTimeWeighing_ReadMixedDataComplete. If the group is missing, FirstOrDefault yields
        /// null, the foreach throws, the catch logs it and no polling starts.
        /// </summary>
        private void GetRealTimeWeighing()
        {
            try
            {
                Common.SystemClass.Group group = deviceService.listGroups.Where(g => g.Name == "ScaleRealTimeWeighing").FirstOrDefault();
                string strReadTimeWeighing = "";
                foreach (Common.SystemClass.Device device in group.listDevices)
                {
                    // The first address is added bare and each later one with a leading comma, so
                    // three devices with addresses A, B and C give "A,B,C". The order follows
                    // listDevices.
                    strReadTimeWeighing += strReadTimeWeighing == "" ? device.IO_Address : "," + device.IO_Address;
                }

                Task taskinit = new Task(() =>
                {
                    #region 梯形图_DD02000~DD02012 台秤、供料管实时量		
                    // The client is created only while the field is null, so a second call reuses
                    // the existing client and does not attach the completion handler twice.
                    // Because new never yields null, the body runs at most once per creation.
                    while (FpRealTimeWeighing == null)
                    {
                        FpRealTimeWeighing = new FatekProtocol(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
                        FpRealTimeWeighing.ReadMixedDataComplete += new DeviceService.NetWork.ReceiveEvent.PLCRespondHandler(FpRealTimeWeighing_ReadMixedDataComplete);
                        Thread.Sleep(10);
                    }

                    // Polls for as long as the task runs. Each ReadMixedData call requests every
                    // point in the list at once, and the 250 ms sleep sets the refresh rate.
                    while (true)
                    {
                        FpRealTimeWeighing.ReadMixedData(strReadTimeWeighing);

                        Thread.Sleep(250);
                    }
                    #endregion
                });
                taskinit.Start();




            }

            catch (Exception error)
            {
                Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }




        /// <summary>
        /// Maps each returned point name to a RealTimeValue field, and names not listed fall to
        /// default and are ignored. If one value fails to parse, the exception is logged and the
        /// remaining points of that read are skipped.
        /// </summary>
        void FpRealTimeWeighing_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {




                foreach (string pointName in pointValue.Keys)
                {
                    switch (pointName)
                    {
                        case "DD02000":
                            // The converted value is turned into a string, parsed as a decimal and
                            // divided by 100, so a converted value of 12345 is stored as 123.45.
                            // Every DD point below uses the same scaling.
                            RealTimeValue.HostRealTimeValue.ScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "DD02004":
                            RealTimeValue.DeputyRealTimeValue.ScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "DD02008":
                            RealTimeValue.LiquidRealTimeValue.ScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "DD02002":
                            RealTimeValue.HostRealTimeValue.MiddleScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "DD02006":
                            RealTimeValue.DeputyRealTimeValue.MiddleScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "DD02010":
                            RealTimeValue.LiquidRealTimeValue.MiddleScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "DD02012":
                            RealTimeValue.currentRubberNotify.ScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "M1193":
                            // For bit points, only the exact string "1" gives true; "0" or any
                            // other text gives false.
                            RealTimeValue.currentRubberNotify.RubberLaser = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1194":
                            RealTimeValue.currentRubberNotify.DeliverRubberLaser = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception error)
            {
                Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }






        private void GetRubberRealTimeWeighing()
        {
            try
            {
            }

            catch (Exception error)
            {
                Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }

        /// <summary>
        /// Handles only the rubber-scale subset (DD02012, M1193, M1194). It uses the same scaling
        /// and bit rules as FpRealTimeWeighing_ReadMixedDataComplete and writes the same
        /// currentRubberNotify fields.
        /// </summary>
        void FpRubberRealTimeWeighing_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                foreach (string pointName in pointValue.Keys)
                {
                    switch (pointName)
                    {
                        case "DD02012":
                            RealTimeValue.currentRubberNotify.ScaleValue = decimal.Parse(Function.GetIns().Convert16To10(pointValue[pointName]).ToString()) / 100;
                            break;
                        case "M1193":
                            RealTimeValue.currentRubberNotify.RubberLaser = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1194":
                            RealTimeValue.currentRubberNotify.DeliverRubberLaser = pointValue[pointName].ToString() == "1" ? true : false;
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception error)
            {
                Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }



        /// <summary>
        /// Starts a task that reads, every 250 ms, the points starting at the IO_Address of the
        /// device titled "Measurement" in the "RealTimeWeighing" group. Results go to
        /// FpRealTimeMeasurement_ReadSeriesDataComplete. A missing group throws here and is logged.
        /// A missing device instead leaves RealTimeMeasurement null, so the failure happens later
        /// inside the task when IO_Address is read.
        /// </summary>
        private void GetRealTimeMeasurement()
        {
            try
            {
                Common.SystemClass.Device RealTimeMeasurement = deviceService.listGroups.Where(g => g.Name == "RealTimeWeighing").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "Measurement").FirstOrDefault();

                Task tInit = new Task(() =>
                {
                    // As with FpRealTimeWeighing, the client and its handler are set up only while
                    // the field is still null.
                    while (FpRealTimeMeasurement == null)
                    {
                        FpRealTimeMeasurement = new FatekProtocol(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
                        FpRealTimeMeasurement.ReadSeriesDataComplete += FpRealTimeMeasurement_ReadSeriesDataComplete;
                        Thread.Sleep(10);
                    }

                    while (true)
                    {
                        // Requests the 52 consecutive points M0961–M1012 that the decoder reads, in a
                        // single series read on each cycle.
                        FpRealTimeMeasurement.ReadSeriesData(RealTimeMeasurement.IO_Address, 52);

                        Thread.Sleep(250);
                    }

                });
                tInit.Start();

            }

            catch (Exception error)
            {
                Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }
        /// <summary>
        /// Sets twelve flags per scale from consecutive bit points, in order: M0961–M0972 go to
        /// HostMeasurement_NO_1 through _12, M0981–M0992 to the Deputy flags, and M1001–M1012 to
        /// the Liquid flags. A flag is true only when its point reads "1", and point names outside
        /// these ranges are ignored.
        /// </summary>
        private void FpRealTimeMeasurement_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                foreach (string pointName in pointValue.Keys)
                {
                    switch (pointName)
                    {
                        case "M0961":
                            HostMeasurement_NO_1 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0962":
                            HostMeasurement_NO_2 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0963":
                            HostMeasurement_NO_3 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0964":
                            HostMeasurement_NO_4 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0965":
                            HostMeasurement_NO_5 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0966":
                            HostMeasurement_NO_6 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0967":
                            HostMeasurement_NO_7 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0968":
                            HostMeasurement_NO_8 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0969":
                            HostMeasurement_NO_9 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0970":
                            HostMeasurement_NO_10 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0971":
                            HostMeasurement_NO_11 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0972":
                            HostMeasurement_NO_12 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;

                        // deputy
                        case "M0981":
                            DeputyMeasurement_NO_1 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0982":
                            DeputyMeasurement_NO_2 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0983":
                            DeputyMeasurement_NO_3 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0984":
                            DeputyMeasurement_NO_4 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0985":
                            DeputyMeasurement_NO_5 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0986":
                            DeputyMeasurement_NO_6 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0987":
                            DeputyMeasurement_NO_7 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0988":
                            DeputyMeasurement_NO_8 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0989":
                            DeputyMeasurement_NO_9 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0990":
                            DeputyMeasurement_NO_10 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0991":
                            DeputyMeasurement_NO_11 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M0992":
                            DeputyMeasurement_NO_12 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;


                        // liquid
                        case "M1001":
                            LiquidMeasurement_NO_1 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1002":
                            LiquidMeasurement_NO_2 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1003":
                            LiquidMeasurement_NO_3 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1004":
                            LiquidMeasurement_NO_4 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1005":
                            LiquidMeasurement_NO_5 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1006":
                            LiquidMeasurement_NO_6 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1007":
                            LiquidMeasurement_NO_7 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1008":
                            LiquidMeasurement_NO_8 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1009":
                            LiquidMeasurement_NO_9 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1010":
                            LiquidMeasurement_NO_10 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1011":
                            LiquidMeasurement_NO_11 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;
                        case "M1012":
                            LiquidMeasurement_NO_12 = pointValue[pointName].ToString() == "1" ? true : false;
                            break;

                        default:
                            break;
                    }

                }

            }

            catch (Exception error)
            {
                Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }







        #region 復歸交握

        /// <summary>
        /// 停止指令啟動
        /// </summary>
        private void RestartRun()
        {
            // Does nothing when MNRestart is null. Otherwise it logs the start, clears the
            // work-order reset state by passing an empty WorkOrderModel, and then triggers the
            // handshake. A failure in the work-order update is logged but does not stop
            // DeviceAction from running.
            if (MNRestart != null)
            {
                arrLog = new ArrayList();
                arrLog.Add("复归交握讯号启动");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.通讯);
                try
                {
                    b_WorkOrder.UpdateWorkOrderResetState(new WorkOrderModel());
                }
                catch (Exception error)
                {
                    global::Common.Log.GetIns().WriteErrorLog(error, Log.LogType.错误);
                }
                MNRestart.DeviceAction();
            }
        }

        /// <summary>
        /// 復歸交握完成
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void MNRestart_DeviceActionComplete(string ActionEventArgs)
        {

            try
            {
                arrLog = new ArrayList();
                arrLog.Add("复归交握讯号完成");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.通讯);
                // Dispatcher.Invoke runs the button update synchronously on the thread that owns
                // btnStart. An Error state keeps the button disabled, red and labelled ERROR;
                // MANUAL is kept; every other state becomes IDLE through MState.
                btnStart.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            if (runningState == PropertyUI.RunningState.Error)
                            {
                                btnStart.Content = "ERROR";
                                runningState = PropertyUI.RunningState.Error;

                                btnStart.IsEnabled = false;
                                btnStart.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                            }
                            else if (runningState == PropertyUI.RunningState.MANUAL)
                            {
                                MState = PropertyUI.RunningState.MANUAL;
                            }
                            else
                            {
                                MState = PropertyUI.RunningState.IDLE;

                            }
                        })
                );
            }
            catch (Exception error)
            {
                global::Common.Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }
        #endregion

        #region 急停復歸指令

        /// <summary>
        /// 急停復歸指令
        /// </summary>
        private void SystemResetOFF()
        {
            try
            {
                // The flag is cleared before the write, so only a completion that arrives after
                // this attempt ends the wait below. FpSystemReset_WriteMixedDataComplete sets it
                // back to true.
                isSystemReset = false;
                Common.SystemClass.Group group = deviceService.listGroups.Where(g => g.Name == "SystemReset").FirstOrDefault();
                #region 梯形图_  供料管复位 / 台秤置零 / 台秤异常置零 / 三台秤出料门关闭 / 三台秤单边投料 /  三台秤双边投料
                // Builds an N×2 array of address and value pairs, one row per device in the
                // "SystemReset" group, with every value "0". An empty group gives a 0×2 array. A
                // missing group leaves group null, so the Count access throws, the catch logs it
                // and no retry is scheduled.
                string[,] pointValue = new string[group.listDevices.Count, 2];
                for (int i = 0; i < group.listDevices.Count; i++)
                {
                    pointValue[i, 0] = group.listDevices[i].IO_Address;
                    pointValue[i, 1] = "0";
                }
                ((FatekProtocolYH)FpSystemReset).WriteMixedData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.续写多机种, pointValue);

                Task taskCheck = new Task(() =>
                {
                    // Checks the flag every 100 ms while i*100 is below 5000, which is at most 50
                    // checks or about 5 s. The loop leaves early once the completion handler has
                    // set the flag.
                    for (int i = 0; i * 100 < 5000; i++)
                    {
                        if (isSystemReset)
                        {
                            break;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                });
                // Wait blocks the calling thread until the check loop ends, so SystemResetOFF
                // takes up to about 5 s before it returns.
                using (taskCheck)
                {
                    taskCheck.Start();
                    taskCheck.Wait();
                }

                // If no completion was seen, SystemResetOFF runs again on a BackgroundWorker,
                // which resends the zeros and waits again. This repeats about every 5 s until
                // isSystemReset becomes true.
                if (!isSystemReset)
                {
                    using (BackgroundWorker bgWorker = new BackgroundWorker())
                    {
                        bgWorker.DoWork += delegate (object send, DoWorkEventArgs args) { SystemResetOFF(); };
                        bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object a, RunWorkerCompletedEventArgs b) {
                            });
                        bgWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    // 表示手动关闭
                    return;
                }
                #endregion
            }
            catch (Exception  error)
            {
                global::Common.Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }

        /// <summary>
        /// 急停重置
        /// </summary>
        void FpSystemReset_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                // Set first so that the waiting loop in SystemResetOFF stops and no further retry
                // starts. Because it is set before the cleanup, an exception in any later step is
                // only logged and the reset is not retried.
                isSystemReset = true;

                #region 解除交握指令

                // Drops all queued feeding and call selections, loaded work orders and section
                // formulas. Each handshake device is then re-initialised with InitLoad.
                FeedingSelectQueue.Clear();
                CallSelectQueue.Clear();
                listWorkOrders.Clear();
                listRubberSectionFormulaModels.Clear();
                MNDischargeComplete.InitLoad();
                MNMeteringStop.InitLoad();
                MNRemoteDischargeComplete.InitLoad();
                MNRestart.InitLoad();
                RNCall_ADevice.InitLoad();
                RNCall_BDevice.InitLoad();
                #endregion

                #region 转换默认值

                // Resets the live scale, production, rubber, work-order and process notify objects
                // through Dispose, then clears the metering and rubber-metering flags.
                RealTimeValue.HostRealTimeValue.Dispose();
                RealTimeValue.DeputyRealTimeValue.Dispose();
                RealTimeValue.LiquidRealTimeValue.Dispose();
                RealTimeValue.currentProductionNotify.Dispose();
                RealTimeValue.currentRubberNotify.Dispose();
                RealTimeValue.currentRubberNotify.DisposeList();
                // The rubber material list is cleared through the application dispatcher with
                // BeginInvoke. This queues the clear on the UI thread and returns at once, so the
                // clear may run after the steps below.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { RealTimeValue.listRubberMaterialNotifys.Clear(); }));

                RealTimeValue.workOrderProcessNotify1.Dispose();
                RealTimeValue.workOrderProcessNotify2.Dispose();
                RealTimeValue.workOrderProcessNotify3.Dispose();

                RealTimeValue.processNotify.Dispose();
                RealTimeValue.currentMeteringNotify.MeteringState = false;
                RealTimeValue.MachineAlarm.RubberMeteringProcess = false;

                #endregion

                #region 三台秤默认值

                HostScale.Dispose();
                DeputyScale.Dispose();
                LiquidScale.Dispose();
                Rubber_Station.Dispose();
                #endregion

                // Copies CurrentBatch into Batch after the notify objects have been reset, so
                // Batch takes whatever CurrentBatch holds at this point.
                RealTimeValue.processNotify.Batch = RealTimeValue.processNotify.CurrentBatch;

                // DischargeOkStop is called only when data collection is enabled in SystemSetting
                // and masterDc exists.
                if (SystemSetting.DataCollection)
                {
                    if (masterDc != null)
                    {

                        masterDc.DischargeOkStop();
                    }
                }


                CurrentWorkOrder.WorkOrderClear();


                dli();
                // RestartRun starts the restart handshake only after all local state has been
                // cleared. Its completion, MNRestart_DeviceActionComplete, then sets the start
                // button.
                RestartRun();

                // Reports AttributeValue "0" with MachineType 1 for this machine's LineID. It has
                // its own try, so a failure here is logged separately.
                try
                {
                    RealTimeDataCollection(new DataCollectionModel { LineID = SystemSetting.MachineID, AttributeValue = "0", MachineType = 1 });
                }
                catch (Exception err1)
                {
                    Log.GetIns().WriteErrorLog(err1, Log.LogType.控制);
                }
            }
            catch (Exception error)
            {
                Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }

        #endregion

        #region 計量終止交握

        /// <summary>
        /// 計量終止交握 啟動
        /// </summary>
        private void MeteringStopRun()
        {
            try
            {
                // Does nothing when MNMeteringStop is null. The UI update runs synchronously
                // through Dispatcher.Invoke, so it finishes before the log entry and DeviceAction.
                if (MNMeteringStop != null)
                {
                    btnStart.Dispatcher.Invoke(
                         new Action(() =>
                         {

                             // Assigns MState its current value. If MState is a property, its
                             // setter runs again with the unchanged state.
                             MState = MState;

                         }
                        )
                );

                    arrLog = new ArrayList();
                    arrLog.Add("计量终止交握讯号启动");
                    global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.通讯);
                    MNMeteringStop.DeviceAction();
                }
            }
            catch (Exception error)
            {
                global::Common.Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }

        /// <summary>
        /// 計量終止交握完成
        /// </summary>
        /// <param name="ActionEventArgs"></param>
        private void MNMeteringStop_DeviceActionComplete(string ActionEventArgs)
        {
            // Completion of the metering-stop handshake only writes a log entry and changes no
            // state.
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("计量终止交握讯号完成");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.通讯);
            }
            catch (Exception error)
            {
                global::Common.Log.GetIns().WriteErrorLog(error, Log.LogType.控制);
            }
        }

        #endregion
    }
}
