/*
 * Sets up the master weighing station screen: the constructor finds this station's device entries
 * by name, creates one protocol, monitor or notifier object per controller signal, and hooks each
 * completion or change event to a handler in this class. The main, minor and liquid scales are
 * three MainScale objects built from DeviceParam sets that differ only in their signal-name prefix
 * and ScaleType. All three are given the same empty formula list, device service and current work
 * order. The rubber station gets its own RubberStation with extra laser and barcode signals. The
 * order of setup matters: the start button is locked into the red ERROR state before a background
 * task starts the alarm, weighing and measurement reads, the reset write and the connection test.
 * Data collection is built only when its device entry exists, and the stock read runs last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.StationUI.ScaleStation;
using DeviceService;
using DeviceService.DataConvert;
using DeviceService.NetWork;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Common.DAL;
using AutoWeighingSystem.Common.Excel;
using AutoWeighingSystem.Common;
using AutoWeighingSystem.Business.Common.SystemClass;
using PLCRespondHandler = DeviceService.NetWork.ReceiveEvent.PLCRespondHandler;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的互動邏輯
    /// </summary>
    public partial class MasterTest : UserControl
    {

        #region 讀取跟傳遞監控數值之對應動作標記 

        //一號大稱
        private bool _HostMeasurement_NO_1 = false;
        //二號大稱
        private bool _HostMeasurement_NO_2 = false;
        //三號大稱
        private bool _HostMeasurement_NO_3 = false;
        //四號大稱
        private bool _HostMeasurement_NO_4 = false;
        //五號大稱
        private bool _HostMeasurement_NO_5 = false;
        //六號大稱
        private bool _HostMeasurement_NO_6 = false;
        //七號大稱
        private bool _HostMeasurement_NO_7 = false;
        //八號大稱
        private bool _HostMeasurement_NO_8 = false;
        //九號大稱
        private bool _HostMeasurement_NO_9 = false;
        //十號大稱
        private bool _HostMeasurement_NO_10 = false;
        //十一號大稱
        private bool _HostMeasurement_NO_11 = false;
        //十二號大稱
        private bool _HostMeasurement_NO_12 = false;

        //一號小稱
        private bool _DeputyMeasurement_NO_1 = false;
        //二號小稱
        private bool _DeputyMeasurement_NO_2 = false;
        //三號小稱
        private bool _DeputyMeasurement_NO_3 = false;
        //四號小稱
        private bool _DeputyMeasurement_NO_4 = false;
        //五號小稱
        private bool _DeputyMeasurement_NO_5 = false;
        //六號小稱
        private bool _DeputyMeasurement_NO_6 = false;
        //七號小稱
        private bool _DeputyMeasurement_NO_7 = false;
        //八號小稱
        private bool _DeputyMeasurement_NO_8 = false;
        //九號小稱
        private bool _DeputyMeasurement_NO_9 = false;
        //十號小稱
        private bool _DeputyMeasurement_NO_10 = false;
        //十一號小稱
        private bool _DeputyMeasurement_NO_11 = false;
        //十二號小稱
        private bool _DeputyMeasurement_NO_12 = false;

        //一號油料
        private bool _LiquidMeasurement_NO_1 = false;
        //二號油料
        private bool _LiquidMeasurement_NO_2 = false;
        //三號油料
        private bool _LiquidMeasurement_NO_3 = false;
        //四號油料
        private bool _LiquidMeasurement_NO_4 = false;
        //五號油料
        private bool _LiquidMeasurement_NO_5 = false;
        //六號油料
        private bool _LiquidMeasurement_NO_6 = false;
        //七號油料
        private bool _LiquidMeasurement_NO_7 = false;
        //八號油料
        private bool _LiquidMeasurement_NO_8 = false;
        //九號油料
        private bool _LiquidMeasurement_NO_9 = false;
        //十號油料
        private bool _LiquidMeasurement_NO_10 = false;
        //十一號油料
        private bool _LiquidMeasurement_NO_11 = false;
        //十二號油料
        private bool _LiquidMeasurement_NO_12 = false;

        #endregion

        #region 流程控制變數
        /// <summary>
        /// Public so that other classes can read the station's run state. It starts at Error, which
        /// matches the red, disabled ERROR button the constructor shows, and the constructor sets
        /// it to Error again inside that same block.
        /// </summary>
        public RunningState runningState = RunningState.Error;
        /// <summary>
        /// 站別名稱
        /// </summary>
        string StationName = "";
        /// <summary>
        /// 橡膠備料站別名稱
        /// </summary>
        string RubberName = "";
        /// <summary>
        /// 數據採集名稱
        /// </summary>
        string DataCollectionName = "";
        /// <summary>
        /// 系統空白配方組合
        /// </summary>
        List<FormulaDetail> listEmptyFormulaDetails = new List<FormulaDetail>();
        /// <summary>
        /// 管線號碼
        /// </summary>      
        string[] strConduitNo = new string[12];
        /// <summary>
        /// 當前工單
        /// </summary>
        WorkOrder CurrentWorkOrder = new WorkOrder();
        /// <summary>
        /// 橡膠段配方
        /// </summary>
        List<SectionFormula> listRubberSectionFormulaModels = new List<SectionFormula>();
        /// <summary>
        /// 排隊中工單
        /// </summary>
        List<WorkOrder> listWorkOrders = new List<WorkOrder>();
        /// <summary>
        /// 最後的一段號
        /// </summary>
        int MinSection = 0;
        /// <summary>
        /// 主程式AUTO控制步驟
        /// </summary>
        int AutoScaleStep = 0;
        /// <summary>
        /// 出庫叫料佇列
        /// </summary>
        List<CallSelect> CallSelectQueue = new List<CallSelect>();
        /// <summary>
        /// 供料叫料佇列
        /// </summary>
        List<CallSelect> FeedingSelectQueue = new List<CallSelect>();
        /// <summary>
        /// 工單資料邏輯類別
        /// </summary>
        AutoScale.BLL.AWS.B_WorkOrder b_WorkOrder = new AutoScale.BLL.AWS.B_WorkOrder();
        /// <summary>
        /// 工單流程資料邏輯類別
        /// </summary>
        AutoScale.BLL.AWS.B_Process b_Process = new AutoScale.BLL.AWS.B_Process();
        /// <summary>
        /// 配方轉換
        /// </summary>
        global::Common.ConvertHelper<FormulaDetail> chFormulaModel = new global::Common.ConvertHelper<FormulaDetail>();
        /// <summary>
        /// 進度轉換
        /// </summary>
        global::Common.ConvertHelper<WorkOrderProcess> chWorkOrderProcess = new global::Common.ConvertHelper<WorkOrderProcess>();
        /// <summary>
        /// 物料狀態資料邏輯類別
        /// </summary>
        AutoScale.BLL.AWS.B_MaterialAndTanks b_MaterialAndTanks = new AutoScale.BLL.AWS.B_MaterialAndTanks();
        /// <summary>
        /// 秤量紀錄資料邏輯類別
        /// </summary>
        AutoScale.BLL.AWS.B_WeighingRecord b_WeighingRecord = new AutoScale.BLL.AWS.B_WeighingRecord();
        /// <summary>
        /// 秤量紀錄歸檔暫存佇列(大稱)
        /// </summary>
        Queue<AutoScale.Model.AWS.WeighingRecordModel> listHostWeighingRecordModels = new Queue<AutoScale.Model.AWS.WeighingRecordModel>();
        /// <summary>
        /// 秤量紀錄歸檔暫存佇列(小稱)
        /// </summary>
        Queue<AutoScale.Model.AWS.WeighingRecordModel> listDeputyWeighingRecordModels = new Queue<AutoScale.Model.AWS.WeighingRecordModel>();
        /// <summary>
        /// 秤量紀錄歸檔暫存佇列(油料)
        /// </summary>
        Queue<AutoScale.Model.AWS.WeighingRecordModel> listLiquidWeighingRecordModels = new Queue<AutoScale.Model.AWS.WeighingRecordModel>();
        /// <summary>
        /// 現場進出料可進行
        /// </summary>
        bool isState = false;
        /// <summary>
        /// Starts at zero, and nothing in the constructor changes it.
        /// </summary>
        int sleepTime = 0;
        #endregion
        #region 系統訊號
        /// <summary>
        /// 手動自動狀態
        /// </summary>
        private bool isAutoManual = true;
        /// <summary>
        /// 暫停送料ON、OFF
        /// </summary>
        private bool isPauseON = true;
        /// <summary>
        /// Paired with isPauseON: pausing is driven by two separate writers, FpPauseON and
        /// FpPauseOFF, each with its own completion handler, so each direction keeps its own flag.
        /// </summary>
        private bool isPauseOFF = true;
        /// <summary>
        /// 系統重置狀態
        /// </summary>
        private bool isSystemReset = true;
        /// <summary>
        /// 系統準備
        /// </summary>
        private bool isReadyON = true;
        /// <summary>
        /// Pairs with isReadyON and matches the FpSystemReadyON / FpSystemReadyOFF writers.
        /// </summary>
        private bool isReadyOFF = true;
        /// <summary>
        /// 出庫站叫料請求<APLC>
        /// </summary>
        private bool isCall_AON = true;
        /// <summary>
        /// Pairs with isCall_AON for the FpCall_AON / FpCall_AOFF writers. These use mixed-data
        /// writes, while the MC501 call flags further down go with series-data writers.
        /// </summary>
        private bool isCall_AOFF = true;
        /// <summary>
        /// 進料站叫料請求<BPLC>
        /// </summary>
        private bool isCall_BON = true;
        /// <summary>
        /// Pairs with isCall_BON for the FpCall_BON / FpCall_BOFF mixed-data writers.
        /// </summary>
        private bool isCall_BOFF = true;
        /// <summary>
        /// 出庫站叫料<MC501A>
        /// </summary>
        private bool isACallON = true;
        /// <summary>
        /// Pairs with isACallON for the FpACallON / FpACallOFF series-data writers.
        /// </summary>
        private bool isACallOFF = true;
        /// <summary>
        /// 進料站叫料<MC501B>
        /// </summary>
        private bool isBCallON = true;
        /// <summary>
        /// Pairs with isBCallON for the FpBCallON / FpBCallOFF writers.
        /// </summary>
        private bool isBCallOFF = true;
        /// <summary>
        /// 出庫站秤量中
        /// </summary>
        private bool isAMeteringON = true;
        /// <summary>
        /// Pairs with isAMeteringON for the FpAMeteringON / FpAMeteringOFF writers.
        /// </summary>
        private bool isAMeteringOFF = true;
        /// <summary>
        /// 進料站秤量中
        /// </summary>
        private bool isBMeteringON = true;
        /// <summary>
        /// Pairs with isBMeteringON for the FpBMeteringON / FpBMeteringOFF writers.
        /// </summary>
        private bool isBMeteringOFF = true;
        /// <summary>
        /// 出庫站放料中
        /// </summary>
        private bool isADischargeON = true;
        /// <summary>
        /// Pairs with isADischargeON for the FpADischargeON / FpADischargeOFF writers.
        /// </summary>
        private bool isADischargeOFF = true;
        /// <summary>
        /// 進料站放料中
        /// </summary>
        private bool isBDischargeON = true;
        /// <summary>
        /// Pairs with isBDischargeON for the FpBDischargeON / FpBDischargeOFF writers.
        /// </summary>
        private bool isBDischargeOFF = true;
        /// <summary>
        /// 出庫站放料準備完成
        /// </summary>
        private bool isDischargeReadyON = true;
        /// <summary>
        /// Pairs with isDischargeReadyON for the FpDischargeReadyON / FpDischargeReadyOFF writers.
        /// </summary>
        private bool isDischargeReadyOFF = true;
        /// <summary>
        /// 進料站放料準備完成
        /// </summary>
        private bool isDischargeBReadyON = true;
        /// <summary>
        /// Pairs with isDischargeBReadyON for the FpDischargeBReadyON / FpDischargeBReadyOFF
        /// writers. Like every flag in this region, both halves start as true.
        /// </summary>
        private bool isDischargeBReadyOFF = true;
        #endregion

        /// <summary>
        /// Does all of its wiring in one pass and has two early exits. If the station's device
        /// entry is missing, or InitFunction fails, it returns before any controller object, scale
        /// or background task is created. The button is then never set to ERROR, and the stock read
        /// never runs.
        /// </summary>
        public MasterTest()
        {
            // Must come first, because btnStart is used further down and exists only after the
            // XAML is loaded.
            InitializeComponent();
            // This name is the key for the device lookup and for every ReadMonitor,
            // ReadMoreMonitor, RequestNotify and DeviceParam below. Changing it moves the whole
            // screen onto a different device entry.
            StationName = "MasterScale01";
            // Goes only into RubberDeviceParm.StationName. Here it holds the same value as
            // StationName.
            RubberName = "MasterScale01";
            // Used only to look up DataCollectiondeviceService.
            DataCollectionName = "DataCollection01";
            //載入設備資料
            deviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();
            // The key is StationName, the same as for deviceService, so both fields receive the
            // first entry named MasterScale01. RubberName plays no part in this lookup.
            RubberdeviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == StationName).FirstOrDefault();
            // FirstOrDefault gives null when there is no DataCollection01 entry. The check before
            // MasterDataCollection is created handles that case, so data collection is simply
            // skipped.
            DataCollectiondeviceService = LoadDeviceXml.listDeviceServices.Where(N => N.Name == DataCollectionName).FirstOrDefault();

            // With no device entry, none of the controller objects are created, so every Fp, RM
            // and MN field stays null.
            if (deviceService == null)
                return;
            //區域變數初始化
            bool bInit = false;
            // A false result aborts the constructor just like a missing device entry: no scales,
            // no background task, no stock read.
            bInit = InitFunction();

            if (!bInit)
                return;

            #region PLC手動自動控制
            //建立MasterMonitor實體
            MMReadPLC = new MasterMonitor(StationName);
            //建立通訊實體
            FpConnectionStatus = new FatekProtocol();
            // Completion of a loop-back exchange on the connection-status channel, which has its
            // own protocol object so it does not share callbacks with the other reads and writes.
            FpConnectionStatus.LoopBackComplete += new PLCRespondHandler(FpConnectionStatus_LoopBackComplete);
            //建立讀取PLC截頭IO實體
            RMPLCAuto = new ReadMonitor(StationName, "PLCAUTO");
            // Watches the controller's PLCAUTO point for this station and raises DeviceChange when
            // it changes.
            RMPLCAuto.DeviceChange += new ReadMonitor.DeviceChangeEventArgs(RMPLCAuto_DeviceChange);
            RMPLCManual = new ReadMonitor(StationName, "PLCMANUAL");
            // The manual counterpart, read through its own ReadMonitor, so auto and manual changes
            // arrive at separate handlers.
            RMPLCManual.DeviceChange += new ReadMonitor.DeviceChangeEventArgs(RMPLCManual_DeviceChange);
            //建立寫入PLC模式實體
            FpAutoManual = new FatekProtocol();
            // Writing the auto/manual mode uses its own protocol object, so its completion is
            // never confused with the reads above.
            FpAutoManual.WriteSeriesDataComplete += new PLCRespondHandler(FpAutoManual_WriteSeriesDataComplete);
            #endregion

            #region PLC暫停送料控制
            //建立寫入PLC暫停送料實體
            FpPauseON = new FatekProtocol();
            // Pause ON and pause OFF are written by separate objects, so each write completes into
            // its own handler.
            FpPauseON.WriteSeriesDataComplete += new PLCRespondHandler(FpPauseON_WriteSeriesDataComplete);
            FpPauseOFF = new FatekProtocol();
            FpPauseOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpPauseOFF_WriteSeriesDataComplete);
            #endregion

            #region 與PLC通訊實體(PLC的R緩衝區)
            // Series read for live alarms. GetRealTimeAlarm in the background task starts it.
            FpAlarm = new FatekProtocol();
            FpAlarm.ReadSeriesDataComplete += new PLCRespondHandler(FpAlarm_ReadSeriesDataComplete);

            // Mixed read for the live scale values, started by GetRealTimeWeighing; its short
            // reads use the station's endpoint given here.
            FpRealTimeWeighing = new FatekProtocol(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
            FpRealTimeWeighing.ReadMixedDataComplete += new PLCRespondHandler(FpRealTimeWeighing_ReadMixedDataComplete);

            // A separate mixed reader for the rubber station's live values, started by
            // GetRubberRealTimeWeighing.
            FpRubberRealTimeWeighing = new FatekProtocol();
            FpRubberRealTimeWeighing.ReadMixedDataComplete += new PLCRespondHandler(FpRubberRealTimeWeighing_ReadMixedDataComplete);

            // Series read for the main, minor and liquid scale measurements, started by
            // GetRealTimeMeasurement, on the station's endpoint like the weighing read.
            FpRealTimeMeasurement = new FatekProtocol(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo);
            FpRealTimeMeasurement.ReadSeriesDataComplete += new PLCRespondHandler(FpRealTimeMeasurement_ReadSeriesDataComplete);
            #endregion
            //重啟
            RestartGroup = deviceService.listGroups.Where(g => g.Name == "Restart").FirstOrDefault();
            // FirstOrDefault yields null if the device has no group named Restart. The result is
            // passed on as it is, together with the device's IP, Port and StationNo.
            MNRestart = new MasterNotify(RestartGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
            MNRestart.DeviceActionComplete += new MasterNotify.DeviceActionEventArgs(MNRestart_DeviceActionComplete);
            // Reset writes complete here. SystemResetOFF in the background task is the first
            // caller after setup.
            FpSystemReset = new FatekProtocol();
            FpSystemReset.WriteMixedDataComplete += new PLCRespondHandler(FpSystemReset_WriteMixedDataComplete);

            //停止秤量
            MeteringStopGroup = deviceService.listGroups.Where(g => g.Name == "MeteringStop").FirstOrDefault();
            // Same group lookup and notifier pattern as Restart, here for the MeteringStop group.
            MNMeteringStop = new MasterNotify(MeteringStopGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
            MNMeteringStop.DeviceActionComplete += new MasterNotify.DeviceActionEventArgs(MNMeteringStop_DeviceActionComplete);
            //系統準備
            FpSystemReadyON = new FatekProtocol();
            // System-ready ON and OFF each get their own series writer and completion handler.
            FpSystemReadyON.WriteSeriesDataComplete += new PLCRespondHandler(FpSystemReadyON_WriteSeriesDataComplete);

            // The OFF half of the system-ready pair.
            FpSystemReadyOFF = new FatekProtocol();
            FpSystemReadyOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpSystemReadyOFF_WriteSeriesDataComplete);

            //建立讀取PLC截頭IO實體
            RMPLCRUNNING = new ReadMonitor(StationName, "Running");
            // Watches the controller's Running point for this station.
            RMPLCRUNNING.DeviceChange += new ReadMonitor.DeviceChangeEventArgs(RMPLCRUNNING_DeviceChange);

            #region 大稱站控制

            // Every name here is a Host-prefixed signal name. The minor and liquid sets below are
            // identical except for the prefix and ScaleType. As the rubber set notes, ScaleType
            // means 0 rubber, 1 main, 2 minor, 3 liquid, so this one is the main scale.
            HostDeviceParm = new DeviceParam
            {
                DischargeFlag = "HostDischargeFlag",
                DownLoadComplete = "HostDownLoadComplete",
                DownloadSignal = "HostDownloadSignal",
                DischargeStart = "HostDischargeStart",
                DownloadHandshake = "HostDownloadHandshake",
                Formula_Type = "Formula_Host",
                GetWeighing = "GetHostWeighing",
                INDownLoad = "HostINDownLoad",
                INUpLoad = "HostINUpLoad",
                MeteringFlag = "HostMeteringFlag",
                MeteringStart = "HostMeteringStart",
                MiddleDischargeStart = "HostMiddleDischargeStart",
                MiddleScaleValue = "HostMiddleScaleValue",
                MiddleTolerance = "HostTolerance",
                ScaleType = "1",
                StationName = StationName,
                UpLoadComplete = "HostUpLoadComplete",
                UploadHandshake = "HostUploadHandshake",
                UploadSignal = "HostUploadSignal"
            };
            // All three MainScale instances receive the same listEmptyFormulaDetails,
            // deviceService and CurrentWorkOrder references.
            HostScale = new ScaleStation.MainScale(HostDeviceParm, listEmptyFormulaDetails, deviceService, CurrentWorkOrder);
            // The five discharge-stage events go to handlers specific to the main scale.
            HostScale.DischargeCheck += new ScaleStation.MainScale.DischargeCheckEventArgs(HostScale_DischargeCheck);
            HostScale.DischargeComplete += new ScaleStation.MainScale.DischargeCompleteEventArgs(HostScale_DischargeComplete);
            HostScale.DischargeStart += new ScaleStation.MainScale.DischargeStartEventArgs(HostScale_DischargeStart);
            HostScale.DischargeFlagComplete += new ScaleStation.MainScale.DischargeFlagCompleteEventArgs(HostScale_DischargeFlagComplete);
            HostScale.DischargeRunComplete += new ScaleStation.MainScale.DischargeRunCompleteEventArgs(HostScale_DischargeRunComplete);
            // The three middle-discharge events also go to main-scale handlers.
            HostScale.MiddleDischargeCheck += new ScaleStation.MainScale.MiddleDischargeCheckEventArgs(HostScale_MiddleDischargeCheck);
            HostScale.MiddleDischargeStart += new ScaleStation.MainScale.MiddleDischargeStartEventArgs(HostScale_MiddleDischargeStart);
            HostScale.MiddleDischargeComplete += new ScaleStation.MainScale.MiddleDischargeCompleteEventArgs(HostScale_MiddleDischargeComplete);
            // Metering flag and run completion, main scale only.
            HostScale.MeteringFlagComplete += new ScaleStation.MainScale.MeteringFlagCompleteEventArgs(HostScale_MeteringFlagComplete);
            HostScale.MeteringRunComplete += new ScaleStation.MainScale.MeteringRunCompleteEventArgs(HostScale_MeteringRunComplete);
            // This event and the next three go to Scale_ handlers that every MainScale shares.
            // Records and barcodes also come from the rubber station, so one handler serves
            // several stations.
            HostScale.ScaleWeighingRecord += new ScaleStation.MainScale.WeighingRecordEventArgs(Scale_ScaleWeighingRecord);
            HostScale.DataUploadRun += new ScaleStation.MainScale.DataUploadRunEventArgs(Scale_DataUploadRun);
            HostScale.ScaleWeighingRecordBarcode += new ScaleStation.MainScale.WeighingRecordBarcodeEventArgs(Scale_ScaleWeighingRecordBarcode);
            HostScale.MiddleCheckComplete += new MainScale.MiddleCheckEventArgs(Scale_MiddleCheckComplete);

            #endregion

            #region 小稱站控制

            // Same layout as the main-scale set, with the Deputy prefix and ScaleType 2.
            DeputyDeviceParm = new DeviceParam
            {
                DischargeFlag = "DeputyDischargeFlag",
                DownLoadComplete = "DeputyDownLoadComplete",
                DownloadSignal = "DeputyDownloadSignal",
                DischargeStart = "DeputyDischargeStart",
                DownloadHandshake = "DeputyDownloadHandshake",
                Formula_Type = "Formula_Deputy",
                GetWeighing = "GetDeputyWeighing",
                INDownLoad = "DeputyINDownLoad",
                INUpLoad = "DeputyINUpLoad",
                MeteringFlag = "DeputyMeteringFlag",
                MeteringStart = "DeputyMeteringStart",
                MiddleDischargeStart = "DeputyMiddleDischargeStart",
                MiddleScaleValue = "DeputyMiddleScaleValue",
                MiddleTolerance = "DeputyTolerance",
                ScaleType = "2",
                StationName = StationName,
                UpLoadComplete = "DeputyUpLoadComplete",
                UploadHandshake = "DeputyUploadHandshake",
                UploadSignal = "DeputyUploadSignal"
            };
            // Built from the same shared list, device service and work order as the main scale.
            DeputyScale = new ScaleStation.MainScale(DeputyDeviceParm, listEmptyFormulaDetails, deviceService, CurrentWorkOrder);
            // Discharge and middle-discharge events go to handlers specific to the minor scale.
            DeputyScale.DischargeCheck += new ScaleStation.MainScale.DischargeCheckEventArgs(DeputyScale_DischargeCheck);
            DeputyScale.DischargeComplete += new ScaleStation.MainScale.DischargeCompleteEventArgs(DeputyScale_DischargeComplete);
            DeputyScale.DischargeStart += new ScaleStation.MainScale.DischargeStartEventArgs(DeputyScale_DischargeStart);
            DeputyScale.DischargeFlagComplete += new ScaleStation.MainScale.DischargeFlagCompleteEventArgs(DeputyScale_DischargeFlagComplete);
            DeputyScale.DischargeRunComplete += new ScaleStation.MainScale.DischargeRunCompleteEventArgs(DeputyScale_DischargeRunComplete);
            DeputyScale.MiddleDischargeCheck += new ScaleStation.MainScale.MiddleDischargeCheckEventArgs(DeputyScale_MiddleDischargeCheck);
            DeputyScale.MiddleDischargeStart += new ScaleStation.MainScale.MiddleDischargeStartEventArgs(DeputyScale_MiddleDischargeStart);
            DeputyScale.MiddleDischargeComplete += new ScaleStation.MainScale.MiddleDischargeCompleteEventArgs(DeputyScale_MiddleDischargeComplete);
            // Metering events, minor scale only.
            DeputyScale.MeteringFlagComplete += new ScaleStation.MainScale.MeteringFlagCompleteEventArgs(DeputyScale_MeteringFlagComplete);
            DeputyScale.MeteringRunComplete += new ScaleStation.MainScale.MeteringRunCompleteEventArgs(DeputyScale_MeteringRunComplete);
            // Shared record, upload, barcode and middle-check handlers, the same four the main
            // scale uses.
            DeputyScale.ScaleWeighingRecord += new ScaleStation.MainScale.WeighingRecordEventArgs(Scale_ScaleWeighingRecord);
            DeputyScale.DataUploadRun += new ScaleStation.MainScale.DataUploadRunEventArgs(Scale_DataUploadRun);
            DeputyScale.ScaleWeighingRecordBarcode += new ScaleStation.MainScale.WeighingRecordBarcodeEventArgs(Scale_ScaleWeighingRecordBarcode);
            DeputyScale.MiddleCheckComplete += new MainScale.MiddleCheckEventArgs(Scale_MiddleCheckComplete);
            #endregion

            #region 油料站控制

            // Liquid prefix with ScaleType 3; otherwise the same keys as the main and minor sets.
            LiquidDeviceParm = new DeviceParam
            {
                DischargeFlag = "LiquidDischargeFlag",
                DownLoadComplete = "LiquidDownLoadComplete",
                DownloadSignal = "LiquidDownloadSignal",
                DischargeStart = "LiquidDischargeStart",
                DownloadHandshake = "LiquidDownloadHandshake",
                Formula_Type = "Formula_Liquid",
                GetWeighing = "GetLiquidWeighing",
                INDownLoad = "LiquidINDownLoad",
                INUpLoad = "LiquidINUpLoad",
                MeteringFlag = "LiquidMeteringFlag",
                MeteringStart = "LiquidMeteringStart",
                MiddleDischargeStart = "LiquidMiddleDischargeStart",
                MiddleScaleValue = "LiquidMiddleScaleValue",
                MiddleTolerance = "LiquidTolerance",
                ScaleType = "3",
                StationName = StationName,
                UpLoadComplete = "LiquidUpLoadComplete",
                UploadHandshake = "LiquidUploadHandshake",
                UploadSignal = "LiquidUploadSignal"
            };

            // The third MainScale, sharing the same list, device service and work order.
            LiquidScale = new ScaleStation.MainScale(LiquidDeviceParm, listEmptyFormulaDetails, deviceService, CurrentWorkOrder);
            // Discharge and middle-discharge events go to handlers specific to the liquid scale.
            LiquidScale.DischargeCheck += new ScaleStation.MainScale.DischargeCheckEventArgs(LiquidScale_DischargeCheck);
            LiquidScale.DischargeComplete += new ScaleStation.MainScale.DischargeCompleteEventArgs(LiquidScale_DischargeComplete);
            LiquidScale.DischargeStart += new ScaleStation.MainScale.DischargeStartEventArgs(LiquidScale_DischargeStart);
            LiquidScale.DischargeFlagComplete += new ScaleStation.MainScale.DischargeFlagCompleteEventArgs(LiquidScale_DischargeFlagComplete);
            LiquidScale.DischargeRunComplete += new ScaleStation.MainScale.DischargeRunCompleteEventArgs(LiquidScale_DischargeRunComplete);
            LiquidScale.MiddleDischargeCheck += new ScaleStation.MainScale.MiddleDischargeCheckEventArgs(LiquidScale_MiddleDischargeCheck);
            LiquidScale.MiddleDischargeStart += new ScaleStation.MainScale.MiddleDischargeStartEventArgs(LiquidScale_MiddleDischargeStart);
            LiquidScale.MiddleDischargeComplete += new ScaleStation.MainScale.MiddleDischargeCompleteEventArgs(LiquidScale_MiddleDischargeComplete);
            // Metering events, liquid scale only.
            LiquidScale.MeteringFlagComplete += new ScaleStation.MainScale.MeteringFlagCompleteEventArgs(LiquidScale_MeteringFlagComplete);
            LiquidScale.MeteringRunComplete += new ScaleStation.MainScale.MeteringRunCompleteEventArgs(LiquidScale_MeteringRunComplete);
            // The same four shared handlers as the other two scales.
            LiquidScale.ScaleWeighingRecord += new ScaleStation.MainScale.WeighingRecordEventArgs(Scale_ScaleWeighingRecord);
            LiquidScale.DataUploadRun += new ScaleStation.MainScale.DataUploadRunEventArgs(Scale_DataUploadRun);
            LiquidScale.ScaleWeighingRecordBarcode += new ScaleStation.MainScale.WeighingRecordBarcodeEventArgs(Scale_ScaleWeighingRecordBarcode);
            LiquidScale.MiddleCheckComplete += new MainScale.MiddleCheckEventArgs(Scale_MiddleCheckComplete);

            #endregion

            #region 橡膠備料站控制

            // Differs from the scale sets: three signals are left empty, as the inline notes say,
            // and it adds laser, deliver-laser and barcode-scan signal names. Its StationName
            // comes from RubberName rather than StationName.
            RubberDeviceParm = new DeviceParam
            {
                DischargeFlag = "",//物料站不需要放料中訊號
                DownLoadComplete = "RubberDownLoadComplete",
                DownloadSignal = "RubberDownloadSignal",
                DischargeStart = "RubberDischargeStart",
                DownloadHandshake = "RubberDownloadHandshake",
                Formula_Type = "Formula_Rubber",//物料站配方數據向量
                GetWeighing = "GetRubberWeighing",
                INDownLoad = "RubberINDownLoad",
                INUpLoad = "RubberINUpLoad",
                MeteringFlag = "RubberMeteringFlag",
                MeteringStart = "RubberMeteringStart",
                MiddleDischargeStart = "RubberMiddleDischargeStart",
                MiddleScaleValue = "",//物料站不需要用到點動秤量功能
                MiddleTolerance = "",//物料站不需要用到點動秤量功能
                ScaleType = "0",//0:物料站,1:大稱,2:小稱,3:油料
                StationName = RubberName,
                UpLoadComplete = "RubberUpLoadComplete",
                UploadHandshake = "RubberUploadHandshake",
                UploadSignal = "RubberUploadSignal",
                Laser = "RubberLaser",
                DeliverLaser = "DeliverRubberLaser",
                RubberScanBarcodeFlag = "RubberScanBarcodeFlag",
                RubberScanBarcodeStart = "RubberScanBarcodeStart"
            };

            //物料站控制初始化
            Rubber_Station = new RubberStation(RubberDeviceParm, RubberdeviceService, CurrentWorkOrder, listRubberSectionFormulaModels);
            // Weighing records from the rubber station go through the same handler as the three
            // scales.
            Rubber_Station.WeighingRecord += new ScaleStation.RubberStation.WeighingRecordEventArgs(Scale_ScaleWeighingRecord);
            // The remaining rubber events (metering, middle discharge, call, discharge, manual,
            // auto, material change) each go to their own Rubber_Station handler. Only barcodes
            // share Scale_ScaleWeighingRecordBarcode.
            Rubber_Station.MeteringComplete += new RubberStation.MeteringCompleteEventArgs(Rubber_Station_MeteringComplete);
            Rubber_Station.MiddleDischargeStart += new RubberStation.MiddleDischargeStartEventArgs(Rubber_Station_MiddleDischargeStart);
            Rubber_Station.MiddleDischargeComplete += new RubberStation.MiddleDischargeCompleteEventArgs(Rubber_Station_MiddleDischargeComplete);
            Rubber_Station.CallComplete += new RubberStation.CallCompleteEventArgs(Rubber_Station_CallComplete);
            Rubber_Station.DischargeComplete += new RubberStation.DischargeCompleteEventArgs(Rubber_Station_DischargeComplete);
            Rubber_Station.ScaleWeighingRecordBarcode += new ScaleStation.RubberStation.WeighingRecordBarcodeEventArgs(Scale_ScaleWeighingRecordBarcode);
            Rubber_Station.ManualComplete += new RubberStation.ManualEventArgs(Rubber_Station_ManualComplete);
            Rubber_Station.AutoComplete += new RubberStation.AutoEventArgs(Rubber_Station_AutoComplete);
            Rubber_Station.RubberMaterialChange += new RubberStation.MaterialMeterChangeEventArgs(Rubber_Station_RubberMaterialChange);
            //橡膠備料站叫料請求監控實體
            RMMCall_A = new ReadMoreMonitor(StationName, new string[2] { "CallSignal_A", "CallHandshake_A" });
            // Reads CallSignal_A and CallHandshake_A together through one monitor, so a change to
            // either raises the same DeviceChange handler.
            RMMCall_A.DeviceChange += new ReadMoreMonitor.DeviceChangeEventArgs(RMMCall_A_DeviceChange);
            //寫入出庫站通知PLC叫料請求實體
            FpCall_AON = new FatekProtocol();
            // Outbound-station call request ON uses a mixed-data write.
            FpCall_AON.WriteMixedDataComplete += new PLCRespondHandler(FpCall_AON_WriteMixedDataComplete);

            // The matching OFF write, on its own protocol object so ON and OFF completions stay
            // apart.
            FpCall_AOFF = new FatekProtocol();
            FpCall_AOFF.WriteMixedDataComplete += new PLCRespondHandler(FpCall_AOFF_WriteMixedDataComplete);
            //橡膠備料站叫料請求監控實體
            RNCall_ADevice = new RequestNotify(StationName, "CallHandshake_A", "0");
            // Notifier on CallHandshake_A built with "0". Its completion arrives at the handler
            // for call A.
            RNCall_ADevice.DeviceActionComplete += new RequestNotify.DeviceActionEventArgs(RNCall_ADevice_DeviceActionComplete);

            //橡膠備料站叫料請求監控實體
            RMMCall_B = new ReadMoreMonitor(StationName, new string[2] { "CallSignal_B", "CallHandshake_B" });
            // Same two-signal monitor as call A, for the feeding side.
            RMMCall_B.DeviceChange += new ReadMoreMonitor.DeviceChangeEventArgs(RMMCall_B_DeviceChange);
            //寫入進料站通知PLC叫料請求實體
            FpCall_BON = new FatekProtocol();
            // Feeding-station call request ON, mixed-data write.
            FpCall_BON.WriteMixedDataComplete += new PLCRespondHandler(FpCall_BON_WriteMixedDataComplete);

            // Matching OFF write.
            FpCall_BOFF = new FatekProtocol();
            FpCall_BOFF.WriteMixedDataComplete += new PLCRespondHandler(FpCall_BOFF_WriteMixedDataComplete);
            //橡膠備料站叫料請求監控實體
            RNCall_BDevice = new RequestNotify(StationName, "CallHandshake_B", "0");
            // Handshake notifier for call B, built like the call A one.
            RNCall_BDevice.DeviceActionComplete += new RequestNotify.DeviceActionEventArgs(RNCall_BDevice_DeviceActionComplete);

            // From here to the end of the region, each signal gets an ON writer and an OFF writer,
            // all series-data writes, each with its own completion handler. This set is the MC501A
            // call.
            FpACallON = new FatekProtocol();
            FpACallON.WriteSeriesDataComplete += new PLCRespondHandler(FpACallON_WriteSeriesDataComplete);

            FpACallOFF = new FatekProtocol();
            FpACallOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpACallOFF_WriteSeriesDataComplete);

            // MC501B call ON and OFF.
            FpBCallON = new FatekProtocol();
            FpBCallON.WriteSeriesDataComplete += new PLCRespondHandler(FpBCallON_WriteSeriesDataComplete);

            FpBCallOFF = new FatekProtocol();
            FpBCallOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpBCallOFF_WriteSeriesDataComplete);

            // Outbound-station metering ON and OFF.
            FpAMeteringON = new FatekProtocol();
            FpAMeteringON.WriteSeriesDataComplete += new PLCRespondHandler(FpAMeteringON_WriteSeriesDataComplete);

            FpAMeteringOFF = new FatekProtocol();
            FpAMeteringOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpAMeteringOFF_WriteSeriesDataComplete);

            // Feeding-station metering ON and OFF.
            FpBMeteringON = new FatekProtocol();
            FpBMeteringON.WriteSeriesDataComplete += new PLCRespondHandler(FpBMeteringON_WriteSeriesDataComplete);

            FpBMeteringOFF = new FatekProtocol();
            FpBMeteringOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpBMeteringOFF_WriteSeriesDataComplete);

            // Outbound-station discharging ON and OFF.
            FpADischargeON = new FatekProtocol();
            FpADischargeON.WriteSeriesDataComplete += new PLCRespondHandler(FpADischargeON_WriteSeriesDataComplete);

            FpADischargeOFF = new FatekProtocol();
            FpADischargeOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpADischargeOFF_WriteSeriesDataComplete);

            // Feeding-station discharging ON and OFF.
            FpBDischargeON = new FatekProtocol();
            FpBDischargeON.WriteSeriesDataComplete += new PLCRespondHandler(FpBDischargeON_WriteSeriesDataComplete);

            FpBDischargeOFF = new FatekProtocol();
            FpBDischargeOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpBDischargeOFF_WriteSeriesDataComplete);

            // Outbound-station discharge-ready ON and OFF.
            FpDischargeReadyON = new FatekProtocol();
            FpDischargeReadyON.WriteSeriesDataComplete += new PLCRespondHandler(FpDischargeReadyON_WriteSeriesDataComplete);

            FpDischargeReadyOFF = new FatekProtocol();
            FpDischargeReadyOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpDischargeReadyOFF_WriteSeriesDataComplete);

            // Feeding-station discharge-ready ON and OFF, the last pair.
            FpDischargeBReadyON = new FatekProtocol();
            FpDischargeBReadyON.WriteSeriesDataComplete += new PLCRespondHandler(FpDischargeBReadyON_WriteSeriesDataComplete);

            FpDischargeBReadyOFF = new FatekProtocol();
            FpDischargeBReadyOFF.WriteSeriesDataComplete += new PLCRespondHandler(FpDischargeBReadyOFF_WriteSeriesDataComplete);

            #endregion
            #region 放料完成
            // Looked up the same way as Restart, so it is null when the device has no
            // DischargeComplete group.
            DischargeCompleteGroup = deviceService.listGroups.Where(g => g.Name == "DischargeComplete").FirstOrDefault();
            MNDischargeComplete = new MasterNotify(DischargeCompleteGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
            MNDischargeComplete.DeviceActionComplete += new MasterNotify.DeviceActionEventArgs(MNDischargeComplete_DeviceActionComplete);

            // A second, separate notifier for the RemoteDischargeComplete group, with its own
            // completion handler.
            RemoteDischargeCompleteGroup = deviceService.listGroups.Where(g => g.Name == "RemoteDischargeComplete").FirstOrDefault();
            MNRemoteDischargeComplete = new MasterNotify(RemoteDischargeCompleteGroup, deviceService.IP, deviceService.Port, deviceService.StationNo);
            MNRemoteDischargeComplete.DeviceActionComplete += new MasterNotify.DeviceActionEventArgs(MNRemoteDischargeComplete_DeviceActionComplete);

            #endregion

            // The constructor runs on the UI thread, so Invoke runs this block right away, before
            // the background task exists. The button is therefore locked before any read result
            // can arrive.
            btnStart.Dispatcher.Invoke(new Action(() =>
            {
                // Text, disabled state and the red background (255,0,0) together mark the error
                // state.
                btnStart.Content = "ERROR";
                btnStart.IsEnabled = false;
                // Set here alongside the button, so the field and what the screen shows agree.
                runningState = RunningState.Error;
                btnStart.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0));
            }));
            // Created here and started only by the Start call below. It runs on a thread-pool
            // thread, so the constructor does not wait for any of these calls.
            var taskV2 = new Task(() =>
            {
                /*讀取PLC即時警報*/
                GetRealTimeAlarm();
                /*讀取PLC即時參數值*/
                GetRealTimeWeighing();
                // Rubber live values are read separately from the scale values just before.
                GetRubberRealTimeWeighing();
                /*讀取大小油秤量測*/
                GetRealTimeMeasurement();

                #region 重啟

                // Runs after the three reads have been started, as the first write of the
                // background task.
                SystemResetOFF();

                #endregion
                #region 通訊連線測試(取得最新IO狀態，當PLC關機之後，CPU通訊仍持續4秒，故採用長輪詢確認連線正常)

                // Runs last in the task, after the reads and the reset write have been issued.
                TestPLCState();
                #endregion
            });
            // The work above begins only from this point on.
            taskV2.Start();

            #region 主控台配方作業使用 DataCollection.cs

            #region 演算法程式實例
            // Data collection is optional: with no DataCollection01 entry, masterDc is never
            // created and its event is never hooked.
            if (DataCollectiondeviceService != null)
            {
                // Built from the data-collection device entry, not the station's, and its
                // completion goes to masterDc_DataCollectionComplete.
                masterDc = new MasterDataCollection(DataCollectiondeviceService);
                masterDc.DataCollectionComplete += new MasterDataCollection.DataCollectionEventArgs(masterDc_DataCollectionComplete);
            }
            #endregion

            #endregion

            #region 原料量庫存讀取
            // Runs on the UI thread right after the background task starts, and only when both
            // early exits were passed.
            GetMaterialStock();
            #endregion
        }
    }
}
