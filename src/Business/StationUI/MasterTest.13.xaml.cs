using AutoScale.BLL.AWS;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using AutoWeighingSystem.Business.View;
using Common;
using Common.Service;
using DeviceService;
using DevStation.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// 终端操作界面
    /// </summary>
    public partial class MasterTest : UserControl
    {
        private void ResetBool()
        {
            isAutoManual = true;
            isCall_AOFF = true;
            isCall_AON = true;
            isCall_BOFF = true;
            isCall_BON = true;
            isDischargeReadyOFF = true;
            isDischargeReadyON = true;
            isPauseOFF = true;
            isPauseON = true;
            isReadyOFF = true;
            isReadyON = true;
            isACallON = true;
            isCall_AOFF = true;
            isBCallON = true;
            isBCallOFF = true;
            isAMeteringON = true;
            isAMeteringOFF = true;
            isBMeteringON = true;
            isBMeteringOFF = true;
            isADischargeON = true;
            isADischargeOFF = true;
            isBDischargeON = true;
            isBDischargeOFF = true;
        }
        #region 初始化
        /// <summary>
        /// 页面初始化
        /// </summary>
        private bool InitFunction()
        {
            try
            {
                listEmptyFormulaDetails.Clear();
                for (int i = 0; i < strConduitNo.Length; i++)
                {
                    strConduitNo[i] = "NO." + (i + 1).ToString("00");
                    FormulaDetail emptyFormulaDetail = new FormulaDetail();
                    emptyFormulaDetail.ConduitNo = "NO." + (i + 1).ToString("00");
                    emptyFormulaDetail.ConduitNoSort = i + 1;
                    emptyFormulaDetail.Sequence = i;
                    listEmptyFormulaDetails.Add(emptyFormulaDetail);
                }
                strLineNo = SystemClass.SystemSetting.LineNo.Split(',');
                if (SystemClass.SystemSetting.MachineType == "2")
                {
                    if (strLineNo.Length < 2)
                        return false;
                    else
                        return true;
                }
                else
                {
                    if (strLineNo.Length < 1)
                        return false;
                    else
                        return true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
                return false;
            }
        }
        #endregion

        #region 计量
        /// <summary>
        /// 计量ON
        /// </summary>
        private void MeasurementON(string strScale, int MeasurementIndex)
        {
            try
            {
                arrLog = new ArrayList();
                arrLog.Add("计量开始");
                arrLog.Add("磅秤：" + strScale);
                arrLog.Add("计量顺序：" + MeasurementIndex);
                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                GetHostMaterialTank(strScale, MeasurementIndex);
                using (BackgroundWorker updateWorker = new BackgroundWorker())
                {
                    updateWorker.DoWork += delegate
                    {
                        DeviceFunc.GetIns.DeviceResponse(SystemClass.SystemSetting.Key, SystemClass.SystemSetting.TagID);
                        string[] strbegin = { "P_RunBegin_" + strScale };
                        Dictionary<string, byte> dicbegin = ServiceHub.Instance.GetDeviceByte(strbegin);
                        if (dicbegin[strbegin[0]] == 1)
                        {
                            WeighFunc.GetIns.DicMeasureValue.TryGetValue(strScale, out MeasureValue workOrderScale);
                            currentWorkOrderScale = workOrderScale;
                            if (workOrderScale == null)
                            {
                                return;
                            }
                            int WorkOrderIndex = TaskEating(workOrderScale.listScaleFormulaScale.listSectionFormulas, strScale);//获取工单工艺段数
                            if (workOrderScale.listScaleFormulaScale.listSectionFormulas.Count > WorkOrderIndex)
                            {
                                string[] strtable = { "P_Content_" + strScale,
                                                    "P_Speed_" + strScale,
                                                    "P_StopValue_" + strScale,
                                                    "P_Forward_" + strScale,
                                                    "P_Counter_" + strScale,
                                                    "P_OverproofUp_"+strScale,
                                                    "P_OverproofDown_"+strScale,
                                                    "P_BigDrop_" + strScale,
                                                    "P_SmallDrop_"+strScale,
                                                    "P_RunMode_"+strScale,
                                                    "P_RetryCounter_"+strScale,
                                                    "P_OverhaulTime_"+ strScale,
                                                    "P_Delay_"+strScale,
                                                    "P_BatchFormulaNumber_"+ strScale,
                                                    "P_BatchFormulaMax_"+ strScale,
                                                    "P_FormulaNumber_"+strScale,
                                                    "P_FormulaMax_"+ strScale,
                                                    "P_MaterialQty_"+ strScale };
                                Dictionary<string, int> dic = ServiceHub.Instance.GetDeviceReal(strtable);

                                int InitNum = 0;
                                for (int i = dic.Count() - 1; i >= 0; i--)
                                {
                                    if (dic[strtable[i]] == 9999)
                                        InitNum++;
                                }

                                if (SystemClass.SystemSetting.DebitMode == "1")
                                {
                                    if (InitNum > 8)
                                    {
                                        ScaleManager(strScale);
                                    }
                                    else
                                    {
                                        if (workOrderScale.listScaleFormulaScale.FormulaType == "Rubber")
                                            Spalling(strScale);
                                        else
                                            WeighAgent.GetIns().DebitMode(strScale);
                                    }
                                }
                                else
                                {
                                    if (InitNum > 8)
                                    {
                                        ScaleManager(strScale);
                                    }
                                    else
                                    {
                                        if (workOrderScale.listScaleFormulaScale.FormulaType == "Rubber")
                                            Spalling(strScale);
                                        else
                                            WeighAgent.GetIns().DebitMode(strScale);
                                    }

                                    AutoScale.Model.AWS.BucketsModel bucketsModel = new AutoScale.Model.AWS.BucketsModel();
                                    bucketsModel.BucketGroupNo = dic[strtable[17]];
                                    bucketsModel.IsCover = "1";
                                    GetMaterialQty(strScale, bucketsModel);
                                }
                                return;
                            }
                            arrLog.Clear();
                            arrLog.Add("计量顺序不正确");
                            arrLog.Add("磅秤：" + strScale);
                            arrLog.Add("计量顺序：" + MeasurementIndex);
                            arrLog.Add("顺序应为：" + workOrderScale.listScaleFormulaScale.listSectionFormulas.Count);
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                        }
                    };
                    updateWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
            }
        }
        /// <summary>
        /// 计量完成OFF
        /// </summary>
        private void oldMeasurementOFF(string strScale, int MeasurementIndex)
        {
            try
            {
                using (BackgroundWorker updateWorker = new BackgroundWorker())
                {
                    updateWorker.DoWork += delegate
                    {
                        string[] strEnd = { "P_RunEnd_" + strScale };
                        Dictionary<string, byte> dicEnd = ServiceHub.Instance.GetDeviceByte(strEnd);
                        if (dicEnd[strEnd[0]] == 1)//计量执行完成
                        {
                            using (BackgroundWorker updateWorker_1 = new BackgroundWorker())
                            {
                                updateWorker_1.DoWork += delegate
                                {
                                    WeighFunc.GetIns.DicMeasureValue.TryGetValue(strScale, out MeasureValue workOrderScale);
                                    currentWorkOrderScale = workOrderScale;
                                    if (workOrderScale == null)
                                    {
                                        arrLog = new ArrayList();
                                        arrLog.Add("计量列表DicMeasureValue内没有该磅秤，计量完成OFF失败");
                                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DataError, "磅秤");
                                        return;
                                    }
                                    int WorkOrderIndex = TaskEating(workOrderScale.listScaleFormulaScale.listSectionFormulas, strScale); //获取工单工艺段数
                                    arrLog = new ArrayList();
                                    if (workOrderScale.listScaleFormulaScale.listSectionFormulas.Count > WorkOrderIndex)
                                    {
                                        string[] strtable = { "P_Content_" + strScale,
                                                            "P_Speed_" + strScale,
                                                            "P_StopValue_" + strScale,
                                                            "P_Target_" + strScale,
                                                            "P_Forward_" + strScale,
                                                            "P_Counter_" + strScale,
                                                            "P_OverproofUp_"+strScale,
                                                            "P_OverproofDown_"+strScale,
                                                            "P_BigDrop_" + strScale,
                                                            "P_SmallDrop_"+strScale,
                                                            "P_RunMode_"+strScale,
                                                            "P_RetryCounter_"+strScale,
                                                            "P_OverhaulTime_"+ strScale,
                                                            "P_Delay_"+strScale,
                                                            "P_BatchMode_"+ strScale,
                                                            "P_BatchFormulaNumber_"+ strScale,
                                                            "P_BatchFormulaMax_"+ strScale,
                                                            "P_FormulaNumber_"+strScale,
                                                            "P_FormulaMax_"+ strScale,
                                                            "P_MaterialQty_"+ strScale,
                                                            "P_UnKnownInt_"+ strScale,
                                                            "P_CarryModel_"+ strScale};
                                        Dictionary<string, int> dic = ServiceHub.Instance.GetDeviceReal(strtable);
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Content = dic[strtable[0]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Speed = dic[strtable[1]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].StopValue = dic[strtable[2]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].OverproofUp = dic[strtable[6]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].OverproofDown = dic[strtable[7]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Drop = dic[strtable[8]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].ScaleWeighingNo = dic[strtable[18]];

                                        if (dic[strtable[3]] != 0)
                                            workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Weight = dic[strtable[0]] * 1.0M / dic[strtable[3]] * 1.0M;
                                        else
                                            workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Weight = dic[strtable[0]];

                                        string[] By = { "P_ScaleParameterIsWrite_" + strScale };
                                        byte[] By_1 = { 1 };
                                        ServiceHub.Instance.SetDevice(By, By_1);
                                        Thread.Sleep(200);
                                        By_1[0] = 0;
                                        ServiceHub.Instance.SetDevice(By, By_1);
                                        if (SystemClass.SystemSetting.DebitMode == "1")
                                        {
                                            if (workOrderScale.listScaleFormulaScale.FormulaType == "Rubber")
                                                Spalling(strScale);
                                            else
                                                WeighAgent.GetIns().DebitMode(strScale);
                                        }
                                        WeighFunc.GetIns.GetDischarge(new DischargeValue
                                        {
                                            listScaleFormulaScale = workOrderScale.listScaleFormulaScale,
                                            DeviceName = strScale
                                        });
                                        InsertResult(strScale, WorkOrderIndex, workOrderScale, workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Scale, workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].MaterialNo, dic);

                                        string[] strData_0 = { "P_Init_" + strScale, "P_Interval_" + strScale, "P_MaterialInit_" + strScale };
                                        byte[] strData_1 = { 0, 0, 0 };
                                        ServiceHub.Instance.SetDevice(strData_0, strData_1);
                                        return;
                                    }
                                    arrLog.Add("计量顺序不正确");
                                    arrLog.Add("磅秤：" + strScale);
                                    arrLog.Add("计量顺序：" + MeasurementIndex);
                                    arrLog.Add("顺序应为：" + workOrderScale.listScaleFormulaScale.listSectionFormulas.Count);
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                                };
                                updateWorker_1.RunWorkerAsync();
                            }
                            return;
                        }
                    };
                    updateWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
            }
        }
        /// <summary>
        /// 计量完成OFF
        /// </summary>
        private void MeasurementOFF(string strScale, int MeasurementIndex)
        {
            try
            {
                using (BackgroundWorker updateWorker = new BackgroundWorker())
                {
                    updateWorker.DoWork += delegate
                    {
                        string[] strEnd = { "P_RunEnd_" + strScale };
                        Dictionary<string, byte> dicEnd = ServiceHub.Instance.GetDeviceByte(strEnd);
                        if (dicEnd[strEnd[0]] == 1)//计量执行完成
                        {
                            using (BackgroundWorker updateWorker_1 = new BackgroundWorker())
                            {
                                updateWorker_1.DoWork += delegate
                                {
                                    WeighFunc.GetIns.DicMeasureValue.TryGetValue(strScale, out MeasureValue workOrderScale);
                                    currentWorkOrderScale = workOrderScale;
                                    if (workOrderScale == null)
                                    {
                                        arrLog = new ArrayList();
                                        arrLog.Add("计量列表DicMeasureValue内没有该磅秤，计量完成OFF失败，计量列表未就绪");
                                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DataError, "磅秤");
                                        return;
                                    }
                                    int WorkOrderIndex = TaskEating(workOrderScale.listScaleFormulaScale.listSectionFormulas, strScale); //获取工单工艺段数
                                    arrLog = new ArrayList();

                                    if (workOrderScale.listScaleFormulaScale.listSectionFormulas.Count > WorkOrderIndex)
                                    {
                                        string[] strtable = { "P_Content_" + strScale,
                                                            "P_Speed_" + strScale,
                                                            "P_StopValue_" + strScale,
                                                            "P_Target_" + strScale,
                                                            "P_Forward_" + strScale,
                                                            "P_Counter_" + strScale,
                                                            "P_OverproofUp_"+strScale,
                                                            "P_OverproofDown_"+strScale,
                                                            "P_BigDrop_" + strScale,
                                                            "P_SmallDrop_"+strScale,
                                                            "P_RunMode_"+strScale,
                                                            "P_RetryCounter_"+strScale,
                                                            "P_OverhaulTime_"+ strScale,
                                                            "P_Delay_"+strScale,
                                                            "P_BatchMode_"+ strScale,
                                                            "P_BatchFormulaNumber_"+ strScale,
                                                            "P_BatchFormulaMax_"+ strScale,
                                                            "P_FormulaNumber_"+strScale,
                                                            "P_FormulaMax_"+ strScale,
                                                            "P_MaterialQty_"+ strScale,
                                                            "P_UnKnownInt_"+ strScale,
                                                            "P_CarryModel_"+ strScale};
                                        Dictionary<string, int> dic = ServiceHub.Instance.GetDeviceReal(strtable);

                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Content = dic[strtable[0]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Speed = dic[strtable[1]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].StopValue = dic[strtable[2]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].OverproofUp = dic[strtable[6]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].OverproofDown = dic[strtable[7]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Drop = dic[strtable[8]];
                                        workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].ScaleWeighingNo = dic[strtable[18]];

                                        if (dic[strtable[3]] != 0)
                                            workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Weight = dic[strtable[0]] * 1.0M / dic[strtable[3]] * 1.0M;
                                        else
                                            workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Weight = dic[strtable[0]];

                                        WeighFunc.GetIns.GetDischarge(new DischargeValue { listScaleFormulaScale = workOrderScale.listScaleFormulaScale, DeviceName = strScale });
                                        InsertResult(strScale, WorkOrderIndex, workOrderScale, workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].Scale, workOrderScale.listScaleFormulaScale.listSectionFormulas[WorkOrderIndex].listFormulaDetails[dic[strtable[9]] - 1].MaterialNo, dic);

                                        string[] strData_0 = { "P_Init_" + strScale, "P_Interval_" + strScale, "P_MaterialInit_" + strScale };
                                        byte[] strData_1 = { 0, 0, 0 };
                                        ServiceHub.Instance.SetDevice(strData_0, strData_1);
                                        return;
                                    }
                                    arrLog.Add("计量顺序不正确");
                                    arrLog.Add("磅秤：" + strScale);
                                    arrLog.Add("计量顺序：" + MeasurementIndex);
                                    arrLog.Add("顺序应为：" + workOrderScale.listScaleFormulaScale.listSectionFormulas.Count);
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                                };
                                updateWorker_1.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
                                {
                                    if (e.Error != null)
                                        Log.GetIns().WriteErrorLog(e.Error, Log.LogType.WriteFile);
                                };
                                updateWorker_1.RunWorkerAsync();
                            }
                            return;
                        }
                    };
                    updateWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
            }
        }
        #endregion

        #region 工艺
        /// <summary>
        /// 第一工艺确认
        /// </summary>
        private bool FirstProcessConfirmation(int Step, string ConfigCode)
        {
            try
            {
                if (SystemClass.RealTimeValue.processNotify.FirstProcess.ConfigCode == ConfigCode && SystemClass.RealTimeValue.processNotify.FirstProcess.StepNo == Step)
                {
                    if (SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
                        SystemClass.RealTimeValue.processNotify.isProcessEnd = true;
                    SystemClass.RealTimeValue.processNotify.isLastProcess = false;
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
                    SystemClass.RealTimeValue.processNotify.CurrentBatch = CurrentWorkOrder.CurrentBatch;
                    SystemClass.RealTimeValue.processNotify.Batch = CurrentWorkOrder.FinishBatch;


                    if (SystemClass.SystemSetting.DataCollection)
                    {
                        b_WeighingRecord.AddManHours(new ManHours()
                        {
                            Batch = CurrentWorkOrder.CurrentBatch,
                            Corp = CurrentWorkOrder.BU_Code,
                            MachineID = SystemClass.SystemSetting.MachineID,
                            WorkOrderNo = CurrentWorkOrder.WorkOrderNo
                        });

                        if (SystemClass.RealTimeValue.processNotify.isSectionProcesRun)
                            return true;
                        SystemClass.RealTimeValue.processNotify.isSectionProcesRun = true;
                        if (masterDc != null)
                            masterDc.mixerReadValueRun();
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
                return false;
            }
        }
        /// <summary>
        /// 最后工艺确认
        /// </summary>
        private bool LastProcessConfirmation(int Step, string ConfigCode)
        {
            try
            {
                if (SystemClass.RealTimeValue.processNotify.LastProcess.ConfigCode == ConfigCode && SystemClass.RealTimeValue.processNotify.LastProcess.StepNo == Step)
                {
                    SystemClass.RealTimeValue.processNotify.isLastProcess = true;
                    SystemClass.RealTimeValue.processNotify.BU_Code = CurrentWorkOrder.BU_Code;
                    SystemClass.RealTimeValue.processNotify.ClearProcess();
                    if (SystemClass.SystemSetting.DataCollection)
                    {
                        if (masterDc != null)
                        {
                            SystemClass.RealTimeValue.processNotify.isDischargeProcessEnd = false;
                            arrLog = new ArrayList();
                            arrLog.Add("main开始获取排料到位");
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.RunState, "Mixer");
                            masterDc.DischargeOkRun();
                        }
                    }
                    ProcessNotify process = new ProcessNotify();
                    process.WorkOrderNo = SystemClass.RealTimeValue.processNotify.WorkOrderNo;
                    process.Batch = SystemClass.RealTimeValue.processNotify.Batch;
                    process.CurrentBatch = SystemClass.RealTimeValue.processNotify.CurrentBatch;
                    process.BU_Code = SystemClass.RealTimeValue.processNotify.BU_Code;
                    ProcessCountdown(process);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
                return false;
            }
        }
        /// <summary>
        /// 工艺确认
        /// </summary>
        private bool ProcessConfirmation(int Step, string ConfigCode)
        {
            try
            {
                if (CurrentWorkOrder.WorkOrderNo != null && CurrentWorkOrder.WorkOrderNo != "")
                {
                    if (SystemClass.RealTimeValue.processNotify.ProcessRun)
                    {
                        if (SystemClass.RealTimeValue.processNotify.WorkOrderNo != CurrentWorkOrder.WorkOrderNo)
                        {
                            return false;
                        }
                    }
                }
                WorkOrderProcessNotify process = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => (configcode.ConfigCode == "IN1" || configcode.ConfigCode == "IN0") && configcode.ProcessState == 0).FirstOrDefault();
                if (process != null)
                {
                    if (process.ConfigCode == ConfigCode && process.StepNo == Step)
                        return true;
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
                return false;
            }
        }
        /// <summary>
        /// 工艺确认
        /// </summary>
        private bool ProcessConfirmation(string ConfigCode)
        {
            try
            {
                WorkOrderProcessNotify process = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => configcode.ConfigCode == "IN0" && configcode.ProcessState == 0).FirstOrDefault();
                if (process != null)
                {
                    if (process.ConfigCode == ConfigCode)
                    {
                        FirstProcessConfirmation(process.StepNo, "IN0");
                        Thread.Sleep(1000);
                        process.ProcessState = 1;
                        LastProcessConfirmation(process.StepNo, "IN0");
                        SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
                return false;
            }
        }
        /// <summary>
        /// 获取段数
        /// </summary>
        private int RubberProcessStep()
        {
            try
            {
                WorkOrderProcessNotify process = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => configcode.ConfigCode == "IN0" && configcode.ProcessState == 0).FirstOrDefault();
                if (process != null)
                    return process.StepNo;
                else if (SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => configcode.ConfigCode == "IN1" && configcode.ProcessState == 0).Count() > 0)
                    return -1;
                else
                    return 0;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
                return 0;
            }
        }

        /// <summary>
        /// 更新工艺状态
        /// </summary>
        private bool UpdateProcessState(int Step, string ConfigCode)
        {
            try
            {
                WorkOrderProcessNotify process = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => configcode.ConfigCode == ConfigCode && configcode.StepNo == Step).FirstOrDefault();
                if (process != null)
                {
                    process.ProcessState = 1;
                    SystemClass.RealTimeValue.processNotify.UpdateShowProcess();
                    arrLog = new ArrayList();
                    arrLog.Add(string.Format("批次 {0}", SystemClass.RealTimeValue.processNotify.CurrentBatch));
                    arrLog.Add(string.Format("工艺歩序 {0} 段数 {1}", ConfigCode, Step));
                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.OPC);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
                return false;
            }
        }
        /// <summary>
        /// 工艺倒计时
        /// </summary>
        private void ProcessCountdown(ProcessNotify process)
        {
            try
            {
                if (SystemClass.SystemSetting.DataCollection)
                {
                }
                else
                {
                    SystemClass.RealTimeValue.processNotify.isProcessEnd = true;
                }
                using (BackgroundWorker updateWorker = new BackgroundWorker())
                {
                    updateWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                    {
                        int i = 0;
                        for (; i * 100 < SystemClass.RealTimeValue.processNotify.LastProcess.MixingTime * 1000; i++)
                        {
                            if (SystemClass.RealTimeValue.processNotify.isProcessEnd || SystemClass.RealTimeValue.processNotify.isDischargeProcessEnd)
                                return;
                            Thread.Sleep(100);


                        }
                        if (i * 100 >= SystemClass.RealTimeValue.processNotify.LastProcess.MixingTime * 1000 || SystemClass.RealTimeValue.processNotify.isDischargeProcessEnd)
                        {
                            SystemClass.RealTimeValue.processNotify.isProcessEnd = false;
                            SystemClass.RealTimeValue.processNotify.isSectionProcesRun = false;
                        }
                    }
                    );
                    updateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
                    {
                        if (SystemClass.SystemSetting.DataCollection)
                        {
#if DEBUG
                            ScaleParameter parameter = B_WeighingRecord.GetIns().abc(process.WorkOrderNo, process.BU_Code, process.CurrentBatch);
                            //strInternalMixer软件，KeyId Medium号 BatchNumber Batch_Number strAddTime StartMixTime strEndTime EndMixTime

                            if (parameter != null)
                            {
                                XmlDocument xmldoc = new XmlDocument();
                                XmlElement xmlelem;
                                XmlNode root = xmldoc.CreateNode(XmlNodeType.Element, "Root", "");
                                xmldoc.AppendChild(root);
                                xmlelem = xmldoc.CreateElement("", "strInternalMixer", "");
                                XmlNode mixer = xmldoc.CreateNode(XmlNodeType.Element, "mixer", "");
                                mixer.InnerText = parameter.EquipNo;
                                xmlelem.AppendChild(mixer);

                                xmlelem = xmldoc.CreateElement("", "KeyId", "");
                                XmlNode KeyID = xmldoc.CreateNode(XmlNodeType.Element, "KeyID", "");
                                KeyID.InnerText = process.WorkOrderNo;
                                xmlelem.AppendChild(KeyID);

                                xmlelem = xmldoc.CreateElement("", "Medium", "");
                                XmlNode BucketNo = xmldoc.CreateNode(XmlNodeType.Element, "BucketNo", "");
                                BucketNo.InnerText = parameter.FormulaNo;
                                xmlelem.AppendChild(BucketNo);

                                xmlelem = xmldoc.CreateElement("", "BatchNumber", "");
                                XmlNode BatchNumber = xmldoc.CreateNode(XmlNodeType.Element, "BatchNumber", "");
                                BatchNumber.InnerText = parameter.Batch.ToString();
                                xmlelem.AppendChild(BatchNumber);

                                xmlelem = xmldoc.CreateElement("", "strAddTime", "");
                                XmlNode StartMixTime = xmldoc.CreateNode(XmlNodeType.Element, "StartMixTime", "");
                                StartMixTime.InnerText = Convert.ToDateTime(parameter.AddTime).ToString("yyyyMMddHHmmss");
                                xmlelem.AppendChild(StartMixTime);

                                xmlelem = xmldoc.CreateElement("", "strEndTime", "");
                                XmlNode EndMixTime = xmldoc.CreateNode(XmlNodeType.Element, "EndMixTime", "");
                                EndMixTime.InnerText = SystemClass.ServerTime.Now.ToString("yyyyMMddHHmmss");
                                xmlelem.AppendChild(EndMixTime);

                                xmlelem = xmldoc.CreateElement("", "Grade", "");
                                XmlNode Grade = xmldoc.CreateNode(XmlNodeType.Element, "Grade", "");
                                Grade.InnerText = parameter.SpecCode;
                                xmlelem.AppendChild(Grade);

                                xmlelem = xmldoc.CreateElement("", "Data", "");
                                xmlelem.AppendChild(mixer);
                                xmlelem.AppendChild(KeyID);
                                xmlelem.AppendChild(BucketNo);
                                xmlelem.AppendChild(BatchNumber);
                                xmlelem.AppendChild(StartMixTime);
                                xmlelem.AppendChild(EndMixTime);
                                xmlelem.AppendChild(Grade);
                                root.AppendChild(xmlelem);


                                string strdata = "战役号：" + parameter.InternalMixerNO + "  设备号：" + parameter.EquipNo + "  批次：" + process.CurrentBatch + "  ";
                                strdata += "工单：" + process.WorkOrderNo + "  配方号：" + parameter.FormulaNo + "  配方名称：" + parameter.FormulaName + "  物料编码：" + parameter.SpecCode + "  ";
                                strdata += "开始时间：" + parameter.AddTime + "  结束时间：" + SystemClass.ServerTime.Now + "  消息：" + global::Common.Encryption.ConvertHelper.ConvertXmlToString(xmldoc);
                                SystemClass.DataInfo.RecordInfo(strdata);
                                Log.GetIns().WriteReadmeLog(strdata, Log.LogType.Debug);
                            }
#endif
                        }
                    });
                    updateWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
            }
        }
        #endregion

        #region 工单下发
        /// <summary>
        /// 获取工单
        /// </summary>
        private void GetWorkOrder(string[] strLineNo)
        {
            try
            {
                DataSet ds = b_WorkOrder.GetWorkOrder(strLineNo);
                if (ds != null && ds.Tables.Count > 0)
                {
                    List<FormulaDetail> list = chFormulaModel.ConvertToList(ds.Tables[0]);
                    var result = list.GroupBy(lw => new { lw.LineNo, lw.BU_Code, lw.WorkOrderNo, lw.Batch, lw.CurrentBatch, lw.StartBatch, lw.FormulaNo });
                    foreach (var item in result)
                    {
                        WorkOrder workOrder = new WorkOrder();
                        workOrder.listScaleFormulas = new List<ScaleFormulaType>();
                        workOrder.BU_Code = item.Key.BU_Code;
                        workOrder.LineNo = item.Key.LineNo;
                        workOrder.WorkOrderNo = item.Key.WorkOrderNo;
                        workOrder.FormulaNo = item.Key.FormulaNo;
                        workOrder.Batch = item.Key.Batch;
                        workOrder.FinishBatch = item.Key.Batch;
                        workOrder.isComplete = true;
                        workOrder.CurrentBatch = item.Key.CurrentBatch;

                        workOrder.RubberCurrentBatch = item.Key.CurrentBatch;
                        workOrder.StartBatch = item.Key.StartBatch;
                        workOrder.FormulaNo = item.Key.FormulaNo;

                        SystemClass.RealTimeValue.currentRubberNotify.CurrentRubberBatch = item.Key.CurrentBatch;
                        SystemClass.RealTimeValue.currentRubberNotify.FinishBatch = item.Key.Batch;

                        var formulaTypes = item.ToList().GroupBy(ft => new { ft.FormulaType });
                        foreach (var ft in formulaTypes)
                        {
                            ScaleFormulaType scaleFormulaType = new ScaleFormulaType();
                            scaleFormulaType.FormulaType = ft.Key.FormulaType;
                            scaleFormulaType.listSectionFormulas = new List<SectionFormula>();

                            var sectionFormulas = ft.ToList().GroupBy(se => new { se.Section, se.Interval });
                            foreach (var se in sectionFormulas)
                            {
                                SectionFormula sectionFormula = new SectionFormula();
                                sectionFormula.Section = se.Key.Section;
                                sectionFormula.Interval = se.Key.Interval;
                                sectionFormula.listFormulaDetails = new List<FormulaDetail>();
                                foreach (FormulaDetail fd in se.ToList())
                                {
                                    FormulaDetail f = new FormulaDetail();
                                    f.MaterialNo = fd.MaterialNo;
                                    f.MaterialType = fd.MaterialType;
                                    f.Weight = fd.Weight;
                                    f.AreaNo = fd.AreaNo;
                                    f.BarrelNo = fd.BarrelNo;
                                    f.Batch = fd.Batch;
                                    f.ConduitNo = fd.ConduitNo;
                                    f.ConduitNoSort = fd.ConduitNoSort;
                                    f.CurrentBatch = fd.CurrentBatch;
                                    f.Drop = fd.Drop;
                                    f.FormulaType = fd.FormulaType;
                                    f.LineNo = fd.LineNo;
                                    f.OverproofDown = fd.OverproofDown;
                                    f.OverproofUp = fd.OverproofUp;
                                    f.Section = fd.Section;
                                    f.Speed = fd.Speed;
                                    f.StopValue = fd.StopValue;
                                    f.WorkOrderNo = fd.WorkOrderNo;
                                    f.Sequence = fd.Sequence;
                                    f.BucketNo = fd.BucketNo;
                                    f.BucketGroupNo = fd.BucketGroupNo;
                                    sectionFormula.listFormulaDetails.Add(f);
                                }
                                scaleFormulaType.listSectionFormulas.Add(sectionFormula);

                            }

                            workOrder.listScaleFormulas.Add(scaleFormulaType);
                        }
                        listWorkOrders.Add(workOrder);
                    }

                    if (listWorkOrders.Count > 0)
                    {
                        DataSet dsProcess = b_Process.GetWorkOrderProcess(listWorkOrders.Select(wop => wop.WorkOrderNo).ToArray(), "zh-CN");
                        if (dsProcess.Tables.Count > 0)
                        {
                            List<WorkOrderProcess> wopList = chWorkOrderProcess.ConvertToList(dsProcess.Tables[0]);
                            var processResult = wopList.GroupBy(lw => new { lw.WorkOrderNo });

                            foreach (var item in processResult)
                            {
                                WorkOrder workOrder = listWorkOrders.Where(item_add => item_add.WorkOrderNo == item.Key.WorkOrderNo).FirstOrDefault();
                                if (workOrder != null)
                                {
                                    workOrder.listWorkOrderProcess = new List<WorkOrderProcess>();
                                    foreach (WorkOrderProcess item_add in item.ToList())
                                    {
                                        WorkOrderProcess process = new WorkOrderProcess();
                                        process.WorkOrderNo = item_add.WorkOrderNo;
                                        process.SN = item_add.SN;
                                        process.StepNo = item_add.StepNo;
                                        process.ConfigCode = item_add.ConfigCode;
                                        process.MixingTime = item_add.MixingTime;
                                        process.ProcessMassage = item_add.ProcessMassage;
                                        workOrder.listWorkOrderProcess.Add(process);
                                    }
                                }
                            }
                        }
                        else
                            listWorkOrders.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataError);
            }
        }
        #endregion

        #region 物料单种查询
        /// <summary>
        /// 物料单种查询
        /// </summary>
        private void GetMaterialQty(string strScale, AutoScale.Model.AWS.BucketsModel bucketsModel)
        {
            try
            {
                using (BackgroundWorker updateWorker = new BackgroundWorker())
                {
                    updateWorker.DoWork += delegate
                    {

                        if (bucketsModel.IsCover == "0")
                        {
                            string strSetValue = "P_MaterialQty_" + strScale;
                            ServiceHub.Instance.GetDeviceReal(strSetValue);
                            int materialQty = ServiceHub.Instance.GetDeviceReal(strSetValue);
                            if (materialQty == 32767)
                            {
                                DebitExitAgent.GetIns().DebitProject(strScale);
                                return;
                            }
                            bucketsModel.MaterialQty = materialQty;
                        }

                        arrLog = new ArrayList();
                        arrLog.Add("开始计算物料单种PLC");
                        arrLog.Add("磅秤：" + strScale);
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                        List<int> List_i = new List<int>();
                        List_i.Add(bucketsModel.BucketGroupNo);
                        List_i.Add(Convert.ToInt32(bucketsModel.IsCover));
                        List_i.Add(bucketsModel.MaterialQty);
                        List_i.Add(Convert.ToInt32(bucketsModel.Type));
                        List_i.Add(Convert.ToInt32(bucketsModel.WeighingControl));
                        VerBuckets vf = WeighFuncTalneRelCG.GetIns.WriteControlVerBucket(strScale, Convert.ToInt32(bucketsModel.IsCover), bucketsModel.MaterialQty, Convert.ToInt32(bucketsModel.Type), Convert.ToInt32(bucketsModel.WeighingControl));
                        AutoScaleModel Model = ScaleMaterialBusiness.GetIns().GetINBucket(List_i.ToArray(), vf);

                        arrLog = new ArrayList();
                        arrLog.Add("物料单种PLC结束");
                        arrLog.Add("磅秤：" + strScale);
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);


                        if (ScaleMaterialBusiness.GetIns().WeighingIndex(Model))
                        {
                            string[] InitList = { "P_InitDebitMode_" + strScale, "P_Init_" + strScale, "P_BucketGroupNo_" + strScale, "P_IsCover_" + strScale };
                            byte[] InitList_1 = { 0, 0, 0, (byte)bucketsModel.IsCover[0] };
                            ServiceHub.Instance.SetDevice(InitList, InitList_1);
                            WeighFunc.GetIns.SetDischargeOver(strScale);
                            return;
                        }

                        string WeighingIndex_H = (Model.ScaleWeighingNo / 65536).ToString();
                        string WeighingIndex_L = (Model.ScaleWeighingNo % 65536).ToString();

                        arrLog = new ArrayList();
                        arrLog.Add("物料单种称量");
                        arrLog.Add("磅秤：" + strScale);
                        arrLog.Add("称量号：" + Model.ScaleWeighingNo);
                        arrLog.Add("计量值：" + Model.Weight);
                        arrLog.Add("物料编码：" + Model.MaterialNo);
                        Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC, "磅秤");

                        if (currentWorkOrderScale.listScaleFormulaScale.FormulaType == "Rubber")
                        {
                            if (DebitModeBusiness.GetDebitMode(Model.MaterialNo) == "1")
                            {
                                if (SystemClass.SystemSetting.AgingTime == "2")
                                    Thread.Sleep(1000);
                                else
                                    Thread.Sleep(500);
                                string[] strSetValue = { "P_CycleNumber_" + strScale,
                                                                 "P_ScaleWeighingIndex_H_" + strScale,
                                                                 "P_ScaleWeighingIndex_L_" + strScale,
                                                                 "P_DebitMode_" + strScale,
                                                                 "P_CodeNumber_"+strScale,
                                                                 "P_BatchFormulaNumber_"+strScale,
                                                                 "P_RepetitionMode_"+strScale,
                                                                 "P_DischargeMode_"+Model.Scale,
                                                                 "P_CleaningMode_"+strScale};
                                ServiceHub.Instance.SetDevice(strSetValue, new byte[] { 1, Convert.ToByte(WeighingIndex_H), Convert.ToByte(WeighingIndex_L), 0, 10, 4, 0, 0, 0 });
                                arrLog.Clear();
                                arrLog.Add("梯形散落物料称量");
                                arrLog.Add("磅秤名称：" + strScale);
                                arrLog.Add("数量：" + Model.Weight);
                                arrLog.Add("称量号：" + Model.ScaleWeighingNo);
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC, "磅秤");
                            }
                            else
                            {
                                if (SystemClass.SystemSetting.AgingTime == "2")
                                    Thread.Sleep(1000);
                                else
                                    Thread.Sleep(500);
                                string[] strSetValue = { "P_CycleNumber_" + strScale,
                                                                 "P_ScaleWeighingIndex_H_" + strScale,
                                                                 "P_ScaleWeighingIndex_L_" + strScale,
                                                                 "P_DebitMode_" + strScale,
                                                                 "P_CodeNumber_"+strScale,
                                                                 "P_BatchFormulaNumber_"+strScale,
                                                                 "P_RepetitionMode_"+strScale,
                                                                 "P_DischargeMode_"+Model.Scale,
                                                                 "P_CleaningMode_"+strScale};
                                ServiceHub.Instance.SetDevice(strSetValue, new byte[] { 1, Convert.ToByte(WeighingIndex_H), Convert.ToByte(WeighingIndex_L), 0, 10, 4, 0, 0, 0 });
                                arrLog.Clear();
                                arrLog.Add("梯形久料物料称量");
                                arrLog.Add("磅秤名称：" + strScale);
                                arrLog.Add("数量：" + Model.Weight);
                                arrLog.Add("称量号：" + Model.ScaleWeighingNo);
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC, "磅秤");
                            }
                        }
                        else
                        {

                            if (SystemClass.SystemSetting.AgingTime == "2")
                                Thread.Sleep(1000);
                            else
                                Thread.Sleep(500);
                            string[] strSetValue = { "P_CycleNumber_" + strScale,
                                                             "P_ScaleWeighingIndex_H_" + strScale,
                                                             "P_ScaleWeighingIndex_L_" + strScale,
                                                             "P_DebitMode_" + strScale,
                                                             "P_CodeNumber_"+strScale,
                                                             "P_BatchFormulaNumber_"+strScale,
                                                             "P_RepetitionMode_"+strScale,
                                                             "P_DischargeMode_"+Model.Scale,
                                                             "P_CleaningMode_"+strScale};
                            ServiceHub.Instance.SetDevice(strSetValue, new byte[] { 1, Convert.ToByte(WeighingIndex_H), Convert.ToByte(WeighingIndex_L), 0, 10, 4, 0, 0, 0 });
                            arrLog.Clear();
                            arrLog.Add("小料物料称量");
                            arrLog.Add("磅秤名称：" + strScale);
                            arrLog.Add("数量：" + Model.Weight);
                            arrLog.Add("称量号：" + Model.ScaleWeighingNo);
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC, "磅秤");
                        }
                    };
                    updateWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
            }
        }
        /// <summary>
        /// 物料单种查询
        /// </summary>
        private void GetOldMaterialQty(string strScale, AutoScale.Model.AWS.BucketsModel bucketsModel)
        {
            try
            {
                using (BackgroundWorker updateWorker = new BackgroundWorker())
                {
                    updateWorker.DoWork += delegate
                    {

                        if (bucketsModel.IsCover == "0")
                        {
                            string strSetValue = "P_MaterialQty_" + strScale;
                            int materialQty = ServiceHub.Instance.GetDeviceReal(strSetValue);
                            if (materialQty == 32767)
                            {
                                DebitExitAgent.GetIns().DebitProject(strScale);
                                return;
                            }
                            bucketsModel.MaterialQty = materialQty;
                        }

                        if (List.Contains(strScale))
                        {
                            string[] strSetValue = { "P_RunEnd_" + strScale, "P_Init_" + strScale, "P_InitDebitMode_" + strScale, "P_DischargeMode_" + strScale, "P_DischargeMaterial_" + strScale, "P_EventFlag_" + strScale };
                            byte[] strGetValue = { 0, 0, 0, 0, 0, 0 };
                            ServiceHub.Instance.SetDevice(strSetValue, strGetValue);
                            WeighFunc.GetIns.SetDischargeOver(strScale);
                            return;
                        }

                        if (bucketsModel.IsCover == "1")
                        {
                            if (currentWorkOrderScale == null || SystemClass.RealTimeValue.processNotify == null)
                                return;

                            arrLog = new ArrayList();
                            arrLog.Add("散料强制开始称量");
                            arrLog.Add("磅秤：" + strScale);
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC, "散料称量");

                            if (SystemClass.RealTimeValue.processNotify.isAutoRun)
                                List.Add(strScale);
                        }
                        else
                        {
                            if ((bucketsModel.Status == "1" || bucketsModel.Status == "2" || bucketsModel.Status == "3" || bucketsModel.Status == "4"))
                            {
                                arrLog = new ArrayList();
                                arrLog.Add("物料单种带出散料，设置强制称量");
                                arrLog.Add("磅秤：" + strScale);
                                arrLog.Add("物料单种状态：" + bucketsModel.Status);
                                Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.DataError, "散料称量");
                                ServiceHub.Instance.SetDevice("P_IsCover_" + strScale, 0x31);
                                WeighFunc.GetIns.SetDischargeOver(strScale);
                                return;
                            }
                            arrLog = new ArrayList();
                            arrLog.Add("开始计算物料单种PLC");
                            arrLog.Add("磅秤：" + strScale);
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                        }

                        WeightArray item = new WeightArray();

                        if (SystemClass.SystemSetting.SS == "2")
                        {
                            item.WI.Add(124);
                            item.Num = 1;
                            item.FormulaDescribe = "not formula";
                            WorkOrderProcessNotify notify_a = new WorkOrderProcessNotify();
                            notify_a.ProcessMassage = "";
                            notify_a.StepNo = 1;
                            notify_a.MixingTime = 60;
                            item.ProcessNotify = notify_a;
                        }
                        else if (SystemClass.RealTimeValue.processNotify.MacStatus != MacStatus.InRoll || currentWorkOrderScale == null)
                        {
                            item = new WeightArray();
                            item.WI.Add(0);
                            item.WorkOrderNo = "";
                            item.Num = 0;
                        }
                        else if (currentWorkOrderScale.listScaleFormulaScale.FormulaType == "Rubber")
                        {
                            var rubbers = SystemClass.RealTimeValue.currentRubberNotify.weightsDC.Where(rs => rs.WorkOrderNo == currentWorkOrderScale.WorkOrderNo && rs.DataType == "1");
                            if (rubbers.Count() == 2 && currentWorkOrderScale.listScaleFormulaScale.listSectionFormulas.Where(alScale => alScale.Section == 0).Count() == 1 && strScale == "Scale_A_02")
                            {
                                item.WI = new List<int>();
                                item.WorkOrderNo = "";
                                item.Num = 0;
                            }
                            else
                            {
                                int processStep = 0;
                                var processStepNotify = SystemClass.RealTimeValue.processNotify.listWorkOrderProcessDetails.Where(configcode => configcode.ConfigCode == "IN0" && configcode.ProcessState == 0).FirstOrDefault();
                                if (processStepNotify != null)
                                    processStep = processStepNotify.StepNo;

                                var list = from rs in SystemClass.RealTimeValue.currentRubberNotify.weightsDC
                                           where rs.WorkOrderNo == currentWorkOrderScale.WorkOrderNo
                                           orderby int.Parse(rs.Sequence) * 2 - (int.Parse(rs.DataType) - 1) descending
                                           orderby rs.Section descending
                                           select rs;

                                if (list != null && list.Count() > 0)
                                {
                                    if (processStep != 0)
                                        item = list.Where(rs_first => rs_first.Section == processStep && rs_first.ScaleNo == "Scale_A_04").FirstOrDefault();
                                    else
                                        item = list.FirstOrDefault();

                                    if (item != null)
                                    {
                                        item.WorkOrderNo = currentWorkOrderScale.WorkOrderNo;
                                        if (list.Where(rs_num => rs_num.ScaleNo == item.ScaleNo && rs_num.Section == item.Section).Count() == 1)
                                        {
                                            item.Num = 1;
                                        }
                                        else
                                        {
                                            item.Num = 2;
                                        }
                                    }
                                    else
                                    {
                                        item = new WeightArray();
                                        item.WorkOrderNo = currentWorkOrderScale.WorkOrderNo;
                                        item.Num = 0;
                                    }
                                }
                                else
                                {
                                    item = new WeightArray();
                                    item.WorkOrderNo = currentWorkOrderScale.WorkOrderNo;
                                    item.Num = 0;
                                }
                            }
                        }
                        else
                        {
                            var weightDC = SystemClass.RealTimeValue.currentRubberNotify.weightsDC.Where(rs => rs.ScaleNo == strScale &&
                             rs.WorkOrderNo == currentWorkOrderScale.WorkOrderNo &&
                             rs.DataType == "1" && rs.Section == processStep_Scale()).OrderBy(rs => rs.Sequence);

                            if (weightDC != null && weightDC.Count() > 0)
                            {
                                bool isSubFormula = false;
                                if (weightDC.Count() > 1 && strScale == "Scale_A_01")
                                {
                                    int count = SystemClass.RealTimeValue.currentRubberNotify.weightsDC.Where(rs => rs.WorkOrderNo == currentWorkOrderScale.WorkOrderNo &&
                                rs.DataType == "1" && rs.Section == MAC_Int() + 1).Count();
                                    if (count > 0)
                                    {
                                        WorkOrderProcessNotify notify = new WorkOrderProcessNotify();
                                        notify.ProcessMassage = "";
                                        notify.StepNo = 1;
                                        notify.MixingTime = 60;
                                        item.ProcessNotify = notify;
                                        item.WI.Add(124);
                                        item.Num = 1;
                                        item.FormulaDescribe = "子段";
                                        isSubFormula = true;
                                    }
                                }
                                if (!isSubFormula)
                                {
                                    item = weightDC.FirstOrDefault();
                                    if (item != null)
                                    {
                                        if (weightDC.Count() > 1)
                                            item.Num = 2;
                                        else
                                            item.Num = 1;
                                    }
                                    item.WorkOrderNo = currentWorkOrderScale.WorkOrderNo;
                                }
                            }
                            else
                            {
                                item = new WeightArray();
                                item.Num = 0;
                                item.WorkOrderNo = currentWorkOrderScale.WorkOrderNo;
                            }
                        }

                        if (item.Num != 0)
                        {
                            if (!SpecialFormula(item.FormulaDescribe, strScale))
                            {
                                var weight = item;
                                if (item.FormulaDescribe == "子段")
                                {
                                    arrLog = new ArrayList();
                                    arrLog.Add("子配方开启称量");
                                    arrLog.Add("磅秤：" + strScale);
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                                }
                                NormalFormula(weight, strScale);
                                if (item.FormulaDescribe == "子段")
                                {
                                    arrLog = new ArrayList();
                                    arrLog.Add("子配方结束称量");
                                    arrLog.Add("磅秤：" + strScale);
                                    Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                                }
                                return;
                            }
                            arrLog = new ArrayList();
                            arrLog.Add("特殊配置处理完成 或 数据采集到配置应称物料");
                            arrLog.Add("磅秤：" + strScale);
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                        }
                        else
                        {
                            arrLog = new ArrayList();
                            arrLog.Add("物料单种PLC结束");
                            arrLog.Add("磅秤：" + strScale);
                            Log.GetIns().WriteReadmeLog(arrLog, Log.LogType.PLC);
                        }
                    };
                    updateWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteFile);
            }
        }
        #endregion
    }
}
