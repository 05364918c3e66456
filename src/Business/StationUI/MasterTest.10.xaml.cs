/*
 * Drives the batch weighing station's step sequence by handling events from the main, auxiliary,
 * liquid and rubber scale stations and keeping shared flags in RealTimeValue current. Each scale
 * reports metering, intermediate discharge and final discharge; the handlers set or clear flags
 * such as isSuction, isMiddleDischarge and isDischarge and pass control to shared steps like
 * MiddleDischargeComplete, ScaleDischarge and DischargeComplete. The rubber station works through
 * listRubberSectionFormulaModels, moving one section at a time from DownloadFormula to Metering
 * and removing sections once their intermediate discharge ends. The PLC discharge-ready coil is
 * written on or off through the Fatek protocol, each write retried until its completion callback
 * sets a confirmation flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using AutoWeighingSystem.Model;
using AutoWeighingSystem.Business.BLL;
using AutoWeighingSystem.Business.Common;
using DeviceService;

namespace AutoWeighingSystem.Business.StationUI
{
    public partial class MasterTest : UserControl
    {
        #region 公共变量

        /// <summary>
        /// True while the latest requested state of the discharge-ready coil is ON
        /// </summary>
        private volatile bool dischargeBReadyWantON = false;

        /// <summary>
        /// 放料准备线圈ON
        /// </summary>
        void DischargeBReadyON()
        {
            // Writes 1 to the discharge-ready coil and blocks the caller for up to 5 seconds
            // waiting for the write to be confirmed; any exception is logged, not rethrown.
            try
            {
                // The flag is cleared before the write so that a confirmation left over from an
                // earlier write cannot count for this one; only
                // FpDischargeBReadyON_WriteSeriesDataComplete sets it back to true.
                isDischargeBReadyON = false;
                dischargeBReadyWantON = true;
                // The coil address comes from the device titled DischargeBReady in the device
                // group named Interaction; the OFF method looks up the same device, so both
                // methods switch one coil.
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeBReady").FirstOrDefault();
                ((FatekProtocolYH)FpDischargeBReadyON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Write, device.IO_Address, new string[] { "1" });
                // The wait is a poll of 5000 / 100 = 50 checks with 100 ms sleeps between them, so
                // it gives up after about 5 seconds and returns early as soon as the flag turns
                // true.
                Task task = new Task(() =>
                {
                    for (int i = 0; i < 5000 / 100; i++)
                    {
                        if (isDischargeBReadyON)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                });
                task.Start();
                // Wait blocks the calling thread until the poll ends, so when this method is
                // called from the UI thread the screen stops responding for up to 5 seconds.
                task.Wait();
                task.Dispose();
                // Not confirmed within the window: the whole method runs again on a
                // BackgroundWorker thread, which clears the flag, writes the coil again and waits
                // again, and this repeats until a write is confirmed.
                if (!isDischargeBReadyON && dischargeBReadyWantON)
                {
                    // The completion handler is null, so the worker reports nothing back when it
                    // finishes; the retry's only result is the flag.
                    RunWorkerCompletedEventHandler processCompleted = null;
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += (object send, DoWorkEventArgs args) =>
                        {
                            DischargeBReadyON();
                        };
                        bw.RunWorkerCompleted += processCompleted;
                        bw.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }
        /// <summary>
        /// Completion callback of the ON write; setting the flag ends the 50-check poll in
        /// DischargeBReadyON at its next 100 ms check.
        /// </summary>
        void FpDischargeBReadyON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isDischargeBReadyON = true;
        }

        /// <summary>
        /// 放料准备线圈OFF
        /// </summary>
        void DischargeBReadyOFF()
        {
            // Same as DischargeBReadyON but writes 0 to the same coil and confirms through
            // isDischargeBReadyOFF, so the ON and OFF confirmations don't interfere with each
            // other.
            try
            {
                isDischargeBReadyOFF = false;
                dischargeBReadyWantON = false;
                Device device = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeBReady").FirstOrDefault();
                ((FatekProtocolYH)FpDischargeBReadyOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.Write, device.IO_Address, new string[] { "0" });
                // Same 50 × 100 ms poll as the ON write, about 5 seconds at most.
                Task task = new Task(() =>
                {
                    for (int i = 0; i < 5000 / 100; i++)
                    {
                        if (isDischargeBReadyOFF)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                });
                task.Start();
                task.Wait();
                task.Dispose();
                // Unconfirmed OFF writes are retried on a BackgroundWorker until the OFF
                // completion callback fires, unless ON was requested since.
                if (!isDischargeBReadyOFF && !dischargeBReadyWantON)
                {
                    RunWorkerCompletedEventHandler processCompleted = null;
                    using (BackgroundWorker bw = new BackgroundWorker())
                    {
                        bw.DoWork += (object send, DoWorkEventArgs args) =>
                        {
                            DischargeBReadyOFF();
                        };
                        bw.RunWorkerCompleted += processCompleted;
                        bw.RunWorkerAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }
        /// <summary>
        /// Completion callback of the OFF write; it ends the wait in DischargeBReadyOFF.
        /// </summary>
        void FpDischargeBReadyOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            isDischargeBReadyOFF = true;
        }

        /// <summary>
        /// The main, auxiliary and liquid scale handlers below follow one pattern and differ only
        /// in which RealTimeValue record they update.
        /// </summary>
        void HostScale_MeteringRunComplete(string ScaleType)
        {
            // isSuction stays true from the end of metering until DischargeCheck clears it just
            // before the scale discharges.
            RealTimeValue.HostRealTimeValue.isSuction = true;
            // On any machine type other than "1", finishing a scale's metering also calls
            // AMeteringON.
            if (SystemSetting.MachineType != "1")
            {
                AMeteringON();
            }
        }

        void HostScale_MeteringFlagComplete(string ScaleType)
        {

        }

        void HostScale_MiddleDischargeStart(string ScaleType)
        {
            RealTimeValue.HostRealTimeValue.isMiddleDischarge = true;
        }

        /// <summary>
        /// Ending an intermediate discharge resets the scale's running metered total to 0, so the
        /// next metering counts from zero before the shared MiddleDischargeComplete step runs.
        /// </summary>
        void HostScale_MiddleDischargeComplete(string ScaleType)
        {
            RealTimeValue.HostRealTimeValue.isMiddleDischarge = false;
            RealTimeValue.HostRealTimeValue.TotalMeteringValue = 0;
            MiddleDischargeComplete();
        }

        void HostScale_MiddleDischargeCheck(string ScaleType)
        {
            MiddleStartDischarge();
        }

        /// <summary>
        /// Returns true only to the first caller: it sets isDischarge, and every later call returns
        /// false until DischargeRunComplete clears the flag, so one discharge can't be started
        /// twice.
        /// </summary>
        bool HostScale_DischargeStart(string ScaleType)
        {
            if (!RealTimeValue.HostRealTimeValue.isDischarge)
            {
                RealTimeValue.HostRealTimeValue.isDischarge = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the real-time messages for this scale type, then releases the isDischarge guard
        /// so the next DischargeStart returns true again.
        /// </summary>
        void HostScale_DischargeRunComplete(string ScaleType)
        {
            ClearRealTimeMassage(ScaleType);
            RealTimeValue.HostRealTimeValue.isDischarge = false;
        }

        void HostScale_DischargeFlagComplete(string ScaleType)
        {

        }

        void HostScale_DischargeComplete(string ScaleType)
        {
            DischargeComplete(ScaleType);
        }

        /// <summary>
        /// Drops the suction flag set at the end of metering before handing the scale to the shared
        /// ScaleDischarge step.
        /// </summary>
        void HostScale_DischargeCheck(string ScaleType)
        {
            RealTimeValue.HostRealTimeValue.isSuction = false;
            ScaleDischarge(ScaleType);
        }

        /// <summary>
        /// Auxiliary scale: same steps as the main scale, applied to DeputyRealTimeValue.
        /// </summary>
        void DeputyScale_MeteringRunComplete(string ScaleType)
        {
            RealTimeValue.DeputyRealTimeValue.isSuction = true;
            if (SystemSetting.MachineType != "1")
            {
                AMeteringON();
            }
        }

        void DeputyScale_MeteringFlagComplete(string ScaleType)
        {

        }

        void DeputyScale_MiddleDischargeStart(string ScaleType)
        {
            RealTimeValue.DeputyRealTimeValue.isMiddleDischarge = true;
        }

        /// <summary>
        /// Resets the auxiliary scale's metered total to 0 before the shared intermediate-discharge
        /// step.
        /// </summary>
        void DeputyScale_MiddleDischargeComplete(string ScaleType)
        {
            RealTimeValue.DeputyRealTimeValue.isMiddleDischarge = false;
            RealTimeValue.DeputyRealTimeValue.TotalMeteringValue = 0;
            MiddleDischargeComplete();
        }

        void DeputyScale_MiddleDischargeCheck(string ScaleType)
        {
            MiddleStartDischarge();
        }

        /// <summary>
        /// Guard on DeputyRealTimeValue.isDischarge: true only if no auxiliary discharge is running
        /// yet.
        /// </summary>
        bool DeputyScale_DischargeStart(string ScaleType)
        {
            if (!RealTimeValue.DeputyRealTimeValue.isDischarge)
            {
                RealTimeValue.DeputyRealTimeValue.isDischarge = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Releases the auxiliary discharge guard after clearing this scale's messages.
        /// </summary>
        void DeputyScale_DischargeRunComplete(string ScaleType)
        {
            ClearRealTimeMassage(ScaleType);
            RealTimeValue.DeputyRealTimeValue.isDischarge = false;
        }

        void DeputyScale_DischargeFlagComplete(string ScaleType)
        {

        }

        void DeputyScale_DischargeComplete(string ScaleType)
        {
            DischargeComplete(ScaleType);
        }

        /// <summary>
        /// Clears auxiliary suction, then starts the shared discharge step.
        /// </summary>
        void DeputyScale_DischargeCheck(string ScaleType)
        {
            RealTimeValue.DeputyRealTimeValue.isSuction = false;
            ScaleDischarge(ScaleType);
        }

        /// <summary>
        /// 液料称量完成
        /// </summary>
        /// <param name="ScaleType"></param>
        void LiquidScale_MeteringRunComplete(string ScaleType)
        {
            // Liquid scale: same steps as the main scale, applied to LiquidRealTimeValue.
            RealTimeValue.LiquidRealTimeValue.isSuction = true;
            if (SystemSetting.MachineType != "1")
            {
                AMeteringON();
            }
        }

        void LiquidScale_MeteringFlagComplete(string ScaleType)
        {

        }

        void LiquidScale_MiddleDischargeStart(string ScaleType)
        {
            RealTimeValue.LiquidRealTimeValue.isMiddleDischarge = true;
        }

        /// <summary>
        /// Resets the liquid scale's metered total to 0 before the shared intermediate-discharge
        /// step.
        /// </summary>
        void LiquidScale_MiddleDischargeComplete(string ScaleType)
        {
            RealTimeValue.LiquidRealTimeValue.isMiddleDischarge = false;
            RealTimeValue.LiquidRealTimeValue.TotalMeteringValue = 0;
            MiddleDischargeComplete();
        }

        void LiquidScale_MiddleDischargeCheck(string ScaleType)
        {
            MiddleStartDischarge();
        }

        /// <summary>
        /// Releases the liquid discharge guard after clearing this scale's messages.
        /// </summary>
        void LiquidScale_DischargeRunComplete(string ScaleType)
        {
            ClearRealTimeMassage(ScaleType);
            RealTimeValue.LiquidRealTimeValue.isDischarge = false;
        }

        void LiquidScale_DischargeFlagComplete(string ScaleType)
        {

        }

        /// <summary>
        /// Guard on LiquidRealTimeValue.isDischarge: a second start returns false until
        /// DischargeRunComplete runs.
        /// </summary>
        bool LiquidScale_DischargeStart(string ScaleType)
        {
            if (!RealTimeValue.LiquidRealTimeValue.isDischarge)
            {
                RealTimeValue.LiquidRealTimeValue.isDischarge = true;
                return true;
            }
            return false;
        }

        void LiquidScale_DischargeComplete(string ScaleType)
        {
            DischargeComplete(ScaleType);
        }

        /// <summary>
        /// Clears liquid suction, then starts the shared discharge step.
        /// </summary>
        void LiquidScale_DischargeCheck(string ScaleType)
        {
            RealTimeValue.LiquidRealTimeValue.isSuction = false;
            ScaleDischarge(ScaleType);
        }
        #endregion

        #region 公共步序

        /// <summary>
        /// After a rubber call completes, starts the intermediate-discharge laser device only for a
        /// section already in MiddleDischarge state and only if its IN0 interlock is confirmed;
        /// otherwise nothing happens.
        /// </summary>
        void Rubber_Station_CallComplete()
        {
            try
            {
                // The Count check and the FirstOrDefault below both look at the same state, so
                // only the first matching section is handled even if several are in
                // MiddleDischarge.
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                {
                    SectionFormula sectionFormula = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                    if (sectionFormula != null)
                    {
                        //互锁判断
                        if (ProcessConfirmation(sectionFormula.Section,"IN0"))
                        {
                            Rubber_Station.MiddleDischargeLaserDeviceRun();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }

        /// <summary>
        /// Once rubber metering finishes, a section waiting for intermediate discharge holds back
        /// the final discharge; the laser device for final discharge runs only when no section is
        /// in MiddleDischarge and at least one is in Discharge.
        /// </summary>
        void Rubber_Station_MeteringComplete()
        {
            try
            {
                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.MiddleDischarge).Count() > 0)
                {
                    //有中间桶科 判定启动
                }
                else
                {
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() > 0)
                    {
                        Rubber_Station.DischargeLaserDeviceRun();
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }

        /// <summary>
        /// Acts only in auto mode; in manual mode finishing a rubber discharge starts nothing.
        /// </summary>
        void Rubber_Station_DischargeComplete()
        {
            try
            {

                if (RealTimeValue.autoRubberNotify.AutoModel)
                {
                    // A section is still waiting at DownloadFormula: it starts only once no
                    // section is in Discharge, so only one section is ever moved to Metering here.
                    if (listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                    {
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                        {
                            // The first waiting section becomes Metering, and CurrentRubberSection
                            // is then read back from the Metering section so the display matches
                            // the section MeteringRun will weigh.
                            listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                            RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                            Rubber_Station.MeteringRun();
                        }
                    }
                    else
                    {
                        // No section is waiting: the next batch's formula is loaded only while
                        // batches remain, for example with CurrentRubberBatch 3 and FinishBatch 5
                        // it loads, while at 5 of 5 it does nothing.
                        if (RealTimeValue.currentRubberNotify.CurrentRubberBatch < RealTimeValue.currentRubberNotify.FinishBatch)
                        {
                            if (listWorkOrders.Count > 0)
                            {
                                // The formula is always taken from the first work order in
                                // listWorkOrders.
                                UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                            }
                            // After reloading, the same single-section promotion as above is tried
                            // once.
                            if (listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                            {
                                if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Discharge).Count() == 0)
                                {
                                    listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                    RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                    Rubber_Station.MeteringRun();
                                }
                            }
                        }
                        else
                        {
                            //手动报完成
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }

        /// <summary>
        /// Set here and cleared in MiddleDischargeComplete, so isMiddleDischarge is true exactly
        /// while the rubber intermediate discharge runs.
        /// </summary>
        void Rubber_Station_MiddleDischargeStart(string ScaleType)
        {
            RealTimeValue.currentRubberNotify.isMiddleDischarge = true;
        }

        void Rubber_Station_MiddleDischargeComplete(string ScaleType)
        {
            try
            {
                //中间排料完成
                RealTimeValue.currentRubberNotify.isMiddleDischarge = false;
                // Only the first section in MiddleDischarge is taken through the interlock steps,
                // but every section in that state is removed below.
                SectionFormula sectionFormula = listRubberSectionFormulaModels.Where(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge).FirstOrDefault();
                if (sectionFormula != null)
                {
                    //互锁确认
                    FirstProcessConfirmation(sectionFormula.Section, "IN0");
                    // The interlock steps run in a fixed order for input IN0: first confirmation,
                    // state update, then last confirmation.
                    UpdateProcessState(sectionFormula.Section, "IN0");
                    LastProcessConfirmation(sectionFormula.Section, "IN0");
                }
                // Removing finished sections before calling RubberDischargeCompleteNextDischarge
                // keeps them from being found again by the MiddleDischarge checks in the other
                // handlers.
                listRubberSectionFormulaModels.RemoveAll(meterState => meterState.rubberMeteringState == MeteringState.MiddleDischarge);
                arrLog = new ArrayList();
                arrLog.Add("胶磅中间桶或主磅中间桶排料完成,开始执行判断下一个料是否是主料，显示备妥");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Flow);
                RubberDischargeCompleteNextDischarge();

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }

        /// <summary>
        /// Rebuilds the rubber section list for a batch and starts metering its first section;
        /// which batch is loaded depends on whether data collection is on and the work orders
        /// match.
        /// </summary>
        void Rubber_Station_AutoComplete()
        {
            try
            {
                if (SystemSetting.DataCollection)
                {
                    // The station's current work order matches the one reported by processNotify,
                    // so the batch is chosen from the process step instead of taken as is.
                    if (CurrentWorkOrder.WorkOrderNo == RealTimeValue.processNotify.WorkOrderNo)
                    {
                        // RubberProcessStep returns 0, -1 or another value, and each sets
                        // CurrentRubberBatch from CurrentWorkOrder.CurrentBatch in its own way
                        // below.
                        int step = RubberProcessStep();
                        // The list is cleared first, so every section that is in DownloadFormula
                        // state afterwards was added by UpdateCurrentBatchRubberFormula.
                        listRubberSectionFormulaModels.Clear();
                        //如果等于0代表小料加完准备焦料
                        if (step == 0)
                        {
                            //需要减1除了最后一个工步
                            RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.CurrentBatch - 1;
                            if (listWorkOrders.Count > 0)
                            {
                                UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                            }
                        }
                        else if (step == -1)
                        {
                            // Step -1 keeps the batch number as is, for example CurrentBatch 4
                            // gives CurrentRubberBatch 4, while step 0 and the other steps give 3.
                            RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.CurrentBatch;
                            if (listWorkOrders.Count > 0)
                            {
                                UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                            }
                        }
                        else
                        {
                            // Any other step also takes the previous batch, and sections in
                            // FocusPosition state are then dropped from the reloaded list so they
                            // are not metered.
                            RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.CurrentBatch - 1;
                            if (listWorkOrders.Count > 0)
                            {
                                UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                            }
                            listRubberSectionFormulaModels.RemoveAll(sms => sms.rubberMeteringState == MeteringState.FocusPosition);
                        }
                        // Unlike the discharge-complete handler, the check here is for a section
                        // already in Metering, not in Discharge, so a running metering is never
                        // replaced by a second one.
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                        {
                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                            {
                                listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                Rubber_Station.MeteringRun();
                            }
                        }
                    }
                    else
                    {
                        // Work orders differ: the batch is taken as is with no step adjustment,
                        // CurrentBatch 4 giving CurrentRubberBatch 4.
                        listRubberSectionFormulaModels.Clear();
                        RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.CurrentBatch;
                        if (listWorkOrders.Count > 0)
                        {
                            UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                        }
                        // Same single-section promotion to Metering as in the matching branch.
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                        {
                            if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                            {
                                listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                                RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                                Rubber_Station.MeteringRun();
                            }
                        }
                    }
                }
                else
                {
                    // Without data collection no process step is read, so the current batch is
                    // always loaded as is.
                    listRubberSectionFormulaModels.Clear();
                    RealTimeValue.currentRubberNotify.CurrentRubberBatch = CurrentWorkOrder.CurrentBatch;
                    if (listWorkOrders.Count > 0)
                    {
                        UpdateCurrentBatchRubberFormula(listWorkOrders[0].WorkOrderNo);
                    }
                    // Same single-section promotion to Metering, done after the reload.
                    if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.DownloadFormula).Count() > 0)
                    {
                        if (listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).Count() == 0)
                        {
                            listRubberSectionFormulaModels.Where(wm => wm.rubberMeteringState == MeteringState.DownloadFormula).FirstOrDefault().rubberMeteringState = MeteringState.Metering;
                            RealTimeValue.currentRubberNotify.CurrentRubberSection = listRubberSectionFormulaModels.Where(sms => sms.rubberMeteringState == MeteringState.Metering).FirstOrDefault().Section;
                            Rubber_Station.MeteringRun();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }

        /// <summary>
        /// Manual completion confirms interlock IN0 with the overload that takes no section, then
        /// moves on to the same next-discharge check as the end of an intermediate discharge.
        /// </summary>
        void Rubber_Station_ManualComplete()
        {
            try
            {
                // Any exception from the confirmation skips the log entry and
                // RubberDischargeCompleteNextDischarge below; it is only logged.
                ProcessConfirmation("IN0");
                arrLog = new ArrayList();
                arrLog.Add("胶料称手动操作,开始执行判断下一个料是否是主料，显示备妥");
                global::Common.Log.GetIns().WriteReadmeLog(arrLog, global::Common.Log.LogType.Flow);
                RubberDischargeCompleteNextDischarge();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Process);
            }
        }
        #endregion

        void Scale_DataUploadRun(string ScaleType)
        {
           
        }
    }
}
