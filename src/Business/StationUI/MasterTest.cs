/*
 * Part of the station screen control that declares the formula-type codes and the fields the rest
 * of the class shares: device services, device parameters, scale and station objects, and
 * controller handles. It also exposes eight write-only switches, one per measuring position. Each
 * switch caches the last state it applied. Only when a new value differs does it pass the code "1"
 * and its position number, 1 to 8, to MeasurementON or MeasurementOFF. The cache is updated only
 * after that call, so a call that throws leaves the switch ready to try the same value again.
 */
namespace AutoWeighingSystem.Business.StationUI
{
    using AutoWeighingSystem.Business.Common.Device;
    using AutoWeighingSystem.Business.Common.Language;
    using AutoWeighingSystem.Business.Common.SystemClass;
    using AutoWeighingSystem.Business.PropertyUI;
    using AutoWeighingSystem.Business.StationUI.ScaleStation;
    using AutoWeighingSystem.Common;
    using AutoWeighingSystem.Model;
    using DeviceService;
    using System.Collections;
    using System.IO.Ports;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;


    public partial class MasterTest : UserControl {
        /// <summary>
        /// Formula-type codes are kept as strings. hostFormulaType's value "1" is the same literal
        /// that every measurement setter below passes as its first argument, but the setters write
        /// it out rather than use this constant.
        /// </summary>
        private const string hostFormulaType = "1";
        private const string deputyFormulaType = "2";
        private const string liquidFormulaType = "3";
        private const string manualFormulaType = "0";
        private DeviceService deviceService;
        private DeviceService RubberdeviceService;
        private DeviceService DataCollectiondeviceService;
        private RefreshScheduleEventArgs dli;
        private WorkBatchEventArgs dlj;
        private MaterialMeterChangeEventArgs dlk;
        private MaterialMeterChangeEventArgs dll;
        private MasterMonitor MMReadPLC;
        private MasterMonitor MMRubberReadPLC;
        private FatekProtocol FpConnectionStatus;
        private ReadMonitor RMPLCManual;
        private ReadMonitor RMPLCAuto;
        private FatekProtocol FpAutoManual;
        private FatekProtocol FpPauseON;
        private FatekProtocol FpPauseOFF;
        private FatekProtocol FpAlarm;
        private FatekProtocol FpRealTimeWeighing;
        private FatekProtocol FpRubberRealTimeWeighing;
        private FatekProtocol FpRealTimeMeasurement;
        private Group RestartGroup;
        private MasterNotify MNRestart;
        private FatekProtocol FpSystemReset;
        private Group MeteringStopGroup;
        private MasterNotify MNMeteringStop;
        private FatekProtocol FpSystemReadyON;
        private FatekProtocol FpSystemReadyOFF;
        private ReadMonitor RMPLCRUNNING;
        private DeviceParam HostDeviceParm;
        private DeviceParam DeputyDeviceParm;
        private DeviceParam LiquidDeviceParm;
        private RubberStation Rubber_Station;
        private DeviceParam RubberDeviceParm;
        private ReadMoreMonitor RMMCall_A;
        private FatekProtocol FpCall_AON;
        private FatekProtocol FpCall_AOFF;
        private Device Call_ADevice;
        private RequestNotify RNCall_ADevice;
        private ReadMoreMonitor RMMCall_B;
        private FatekProtocol FpCall_BON;
        private FatekProtocol FpCall_BOFF;
        private Device Call_BDevice;
        private RequestNotify RNCall_BDevice;
        private FatekProtocol FpACallON;
        private FatekProtocol FpACallOFF;
        private FatekProtocol FpBCallON;
        private FatekProtocol FpBCallOFF;
        private FatekProtocol FpAMeteringON;
        private FatekProtocol FpAMeteringOFF;
        private FatekProtocol FpBMeteringON;
        private FatekProtocol FpBMeteringOFF;
        private FatekProtocol FpADischargeON;
        private FatekProtocol FpADischargeOFF;
        private FatekProtocol FpBDischargeON;
        private FatekProtocol FpBDischargeOFF;
        private FatekProtocol FpDischargeReadyON;
        private FatekProtocol FpDischargeReadyOFF;
        private FatekProtocol FpDischargeBReadyON;
        private FatekProtocol FpDischargeBReadyOFF;
        private Group DischargeCompleteGroup;
        private MasterNotify MNDischargeComplete;
        private Group RemoteDischargeCompleteGroup;
        private MasterNotify MNRemoteDischargeComplete;
        private MasterDataCollection masterDc;
        internal Grid LayoutBody;
        internal Button btnStart;
        internal Button btnManual;
        private bool _contentLoaded;

        /// <summary>
        /// Setter-only property, so callers can switch position 1 but cannot read its state back.
        /// For example, with the cache false, assigning true calls MeasurementON("1", 1), assigning
        /// true again does nothing, and assigning false then calls MeasurementOFF("1", 1).
        /// </summary>
        public bool HostMeasurement_NO_1 {
            set {
                // Equal values return at once, so repeating an assignment never repeats the ON or
                // OFF call.
                if (!(this._HostMeasurement_NO_1 == value)) {
                    if (value) {
                        this.MeasurementON("1", 1);
                    } else {
                        this.MeasurementOFF("1", 1);
                    }
                    // The cache is written after the call returns. If MeasurementON or
                    // MeasurementOFF throws, the old value stays, and the next assignment of the
                    // same value still makes the call.
                    this._HostMeasurement_NO_1 = value;
                }
            }
        }

        /// <summary>
        /// Same change-only pattern for position 2. True calls MeasurementON("1", 2), false calls
        /// MeasurementOFF("1", 2), and the cache is written only after the call.
        /// </summary>
        public bool HostMeasurement_NO_2 {
            set {
                if (!(this._HostMeasurement_NO_2 == value)) {
                    if (value) {
                        this.MeasurementON("1", 2);
                    } else {
                        this.MeasurementOFF("1", 2);
                    }
                    this._HostMeasurement_NO_2 = value;
                }
            }
        }

        /// <summary>
        /// Position 3 works the same way: a change to true calls MeasurementON("1", 3), and a
        /// change to false calls MeasurementOFF("1", 3).
        /// </summary>
        public bool HostMeasurement_NO_3 {
            set {
                if (!(this._HostMeasurement_NO_3 == value)) {
                    if (value) {
                        this.MeasurementON("1", 3);
                    } else {
                        this.MeasurementOFF("1", 3);
                    }
                    this._HostMeasurement_NO_3 = value;
                }
            }
        }

        /// <summary>
        /// Position 4 works the same way. Only a value that differs from _HostMeasurement_NO_4
        /// reaches MeasurementON or MeasurementOFF with 4.
        /// </summary>
        public bool HostMeasurement_NO_4 {
            set {
                if (!(this._HostMeasurement_NO_4 == value)) {
                    if (value) {
                        this.MeasurementON("1", 4);
                    } else {
                        this.MeasurementOFF("1", 4);
                    }
                    this._HostMeasurement_NO_4 = value;
                }
            }
        }

        /// <summary>
        /// Position 5 works the same way. The number passed is hard-coded in each setter, so the
        /// property name and the number must be kept in step when the properties are edited.
        /// </summary>
        public bool HostMeasurement_NO_5 {
            set {
                if (!(this._HostMeasurement_NO_5 == value)) {
                    if (value) {
                        this.MeasurementON("1", 5);
                    } else {
                        this.MeasurementOFF("1", 5);
                    }
                    this._HostMeasurement_NO_5 = value;
                }
            }
        }

        /// <summary>
        /// Position 6 works the same way and uses its own cache field, so switching one position
        /// never affects another position's cached state.
        /// </summary>
        public bool HostMeasurement_NO_6 {
            set {
                if (!(this._HostMeasurement_NO_6 == value)) {
                    if (value) {
                        this.MeasurementON("1", 6);
                    } else {
                        this.MeasurementOFF("1", 6);
                    }
                    this._HostMeasurement_NO_6 = value;
                }
            }
        }

        /// <summary>
        /// Position 7 works the same way: MeasurementON("1", 7) on a change to true,
        /// MeasurementOFF("1", 7) on a change to false.
        /// </summary>
        public bool HostMeasurement_NO_7 {
            set {
                if (!(this._HostMeasurement_NO_7 == value)) {
                    if (value) {
                        this.MeasurementON("1", 7);
                    } else {
                        this.MeasurementOFF("1", 7);
                    }
                    this._HostMeasurement_NO_7 = value;
                }
            }
        }

        /// <summary>
        /// Position 8 is the last switch. It also makes a call only on change and stores the new
        /// value after the call.
        /// </summary>
        public bool HostMeasurement_NO_8 {
            set {
                if (!(this._HostMeasurement_NO_8 == value)) {
                    if (value) {
                        this.MeasurementON("1", 8);
                    } else {
                        this.MeasurementOFF("1", 8);
                    }
                    this._HostMeasurement_NO_8 = value;
                }
            }
        }
    }
}
