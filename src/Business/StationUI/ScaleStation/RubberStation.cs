/*
 * Wraps the rubber scale of the test station: the constructor builds a Scales.RubberStation with
 * the caller's rubber section list and re-raises its callbacks as this class's events, dropping
 * the inner scale argument. It also watches the handshake, auto/manual and laser points on the
 * device. These values are written into the inner scale, or, for the lasers, into the shared
 * real-time rubber notifier. Callers then step the process through MeteringRun,
 * DischargeLaserDeviceRun and MiddleDischargeLaserDeviceRun.
 */
using System.Collections.Generic;
using System.Linq;
using AutoScale.Model.AWS;
using AutoWeighingSystem.Business.Common.Device;
using AutoWeighingSystem.Business.Scales;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI.ScaleStation
{
    /// <summary>
    /// 测试工作站（MasterTest）的胶料备料站：以设备参数为胶料磅建立磅秤控制（Scales.RubberStation，胶料段队列与
    /// 工作站共用），本站监视胶料的叫料、上传、自动/手动与雷射讯号，把回报转成本站的事件。
    /// </summary>
    public class RubberStation
    {
        public delegate void AutoEventArgs();
        public delegate void CallCompleteEventArgs();
        public delegate void DischargeCompleteEventArgs();
        public delegate void ManualEventArgs();
        public delegate void MaterialMeterChangeEventArgs(string MaterialNo, decimal MaterialWeight, int Batch);
        public delegate void MeteringCompleteEventArgs();
        public delegate void MiddleDischargeCompleteEventArgs(string ScaleType);
        public delegate void MiddleDischargeStartEventArgs(string ScaleType);
        public delegate void WeighingRecordBarcodeEventArgs(WeighingRecordModel weighingRecordModel);
        public delegate void WeighingRecordEventArgs(List<WeighingRecordModel> listWeighingRecordModels);

        public event AutoEventArgs AutoComplete;
        public event CallCompleteEventArgs CallComplete;
        public event DischargeCompleteEventArgs DischargeComplete;
        public event ManualEventArgs ManualComplete;
        /// <summary>胶料计量的物料（每笔称量记录）</summary>
        public event MaterialMeterChangeEventArgs RubberMaterialChange;
        public event MeteringCompleteEventArgs MeteringComplete;
        public event MiddleDischargeCompleteEventArgs MiddleDischargeComplete;
        public event MiddleDischargeStartEventArgs MiddleDischargeStart;
        public event WeighingRecordBarcodeEventArgs ScaleWeighingRecordBarcode;
        public event WeighingRecordEventArgs WeighingRecord;

        private readonly string ScaleType;
        private readonly Scales.RubberStation scale;

        public RubberStation(DeviceParam param, SystemClass.DeviceService deviceService, WorkOrder currentWorkOrder, List<SectionFormula> listRubberSectionFormulaModels)
        {
            ScaleType = param.ScaleType;
            // The prefix is taken from MeteringStart here. For example, "R1MeteringStart" gives
            // "R1", and the middle-check, function and measurement points are built from it.
            string prefix = param.MeteringStart.Replace("MeteringStart", "");
            // The device service is looked up by name in listDeviceServices_1, and FirstOrDefault
            // passes null when no entry matches.
            scale = new Scales.RubberStation(new ScaleGroupParam
            {
                ScaleType = param.ScaleType,
                Fromula = param.Formula_Type,
                MeteringStart = param.MeteringStart,
                DischargeStart = param.DischargeStart,
                MiddleCheck = prefix + "MiddleCheck",
                MiddleDischargeStart = param.MiddleDischargeStart,
                FunctionFlag = prefix + "FunctionFlag",
                Measurement = prefix + "Measurement"
            }, SystemClass.LoadDeviceXml.listDeviceServices_1.Where(n => n.Name == deviceService.Name).FirstOrDefault(), currentWorkOrder, listRubberSectionFormulaModels);
            // These forwards drop the inner argument; only MiddleDischargeComplete adds this
            // ScaleType back.
            scale.AutoComplete += s => AutoComplete?.Invoke();
            scale.ManualComplete += s => ManualComplete?.Invoke();
            scale.CallComplete += s => CallComplete?.Invoke();
            scale.MeteringComplete += s => MeteringComplete?.Invoke();
            scale.DischargeComplete += s => DischargeComplete?.Invoke();
            scale.MiddleDischargeComplete += s => MiddleDischargeComplete?.Invoke(ScaleType);
            // WeighingRecord receives the whole list first. RubberMaterialChange then fires once
            // per record, in list order, with its material, weight and batch, so an empty list
            // raises only WeighingRecord.
            scale.WeighingRecord += (s, records) =>
            {
                WeighingRecord?.Invoke(records);
                foreach (WeighingRecordModel record in records)
                {
                    RubberMaterialChange?.Invoke(record.MaterialNo, record.WeighingValue, record.Batch);
                }
            };
            // Only the first record is forwarded, and an empty list forwards null.
            scale.ScaleWeighingRecordBarcode += (s, records) => ScaleWeighingRecordBarcode?.Invoke(records.FirstOrDefault());

            // Each watch maps the value "1" to true and any other value to false.
            ScaleHandshake station = new ScaleHandshake(deviceService.Name, null);
            // The call and upload handshake signals set the Start and Request flags of the inner
            // scale's handshakes.
            station.Watch("RubberCallStart", v => scale.H_RubberCall.Start = v == "1");
            station.Watch("RubberCallRequest", v => scale.H_RubberCall.Request = v == "1");
            station.Watch("RubberUploadStart", v => scale.H_RubberUpLoad.Start = v == "1");
            station.Watch("RubberUploadRequest", v => scale.H_RubberUpLoad.Request = v == "1");
            // The auto and manual mode points set the device values on the inner scale's mode
            // objects.
            station.Watch("Rubber_AUTO", v => scale.rubberAuto.DeviceValue = v == "1");
            station.Watch("Rubber_MANUAL", v => scale.rubberManual.DeviceValue = v == "1");
            // The laser point names come from the device parameters, and their states go to the
            // shared rubber notifier rather than to the scale.
            station.Watch(param.Laser, v => SystemClass.RealTimeValue.currentRubberNotify.RubberLaser = v == "1");
            station.Watch(param.DeliverLaser, v => SystemClass.RealTimeValue.currentRubberNotify.DeliverRubberLaser = v == "1");
        }

        /// <summary>
        /// 计量下一段（计量中的段，没有时取第一个待下载的段）
        /// </summary>
        public void MeteringRun()
        {
            scale.MeteringRun();
        }

        /// <summary>
        /// 送胶：磅秤排入中间桶
        /// </summary>
        public void DischargeLaserDeviceRun()
        {
            scale.DischargeRun();
        }

        /// <summary>
        /// 中间桶排入密炼机
        /// </summary>
        public void MiddleDischargeLaserDeviceRun()
        {
            // MiddleDischargeStart is raised only when the inner start reports true.
            if (scale.MiddleDischargeStartRun())
            {
                MiddleDischargeStart?.Invoke(ScaleType);
            }
        }

        /// <summary>
        /// 复位
        /// </summary>
        public void Dispose()
        {
            scale.Dispose();
        }
    }
}
