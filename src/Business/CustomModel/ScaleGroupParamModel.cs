/*
 * Carries the settings of one weighing port as plain strings, from the scale type code to the
 * request signals for weighing, discharge, barcode scanning and formula transfer. Each property
 * reads and writes only its own private field, with no validation, defaults or conversion, so a
 * field is null until set and any text, including null, is stored as given.
 */
namespace AutoWeighingSystem.Business.CustomModel
{
    /// <summary>
    /// 计量口参数模型
    /// </summary>
    public class ScaleGroupParamModel
    {
        /// <summary>
        ///  EV=实时,MV=计量,HV=高速
        /// </summary>
        private string _scaleType;
        /// <summary>
        ///  需要参配方
        /// </summary>
        private string _fromula;
        /// <summary>
        ///  请求称量（需要HMI提供称量进程）
        /// </summary>
        private string _getWeighings;
        /// <summary>
        ///  管路号
        /// </summary>
        private string _conduitNo;
        /// <summary>
        /// 计量值
        /// </summary>
        private string _measurement;
        /// <summary>
        /// 计量管路号
        /// </summary>
        private string _measurementConduitNo;
        /// <summary>
        /// 实时称量进程号
        /// </summary>
        private string _realTime;
        /// <summary>
        /// 功能号
        /// </summary>
        private string _functionFlag;
        /// <summary>
        /// 胶料中涵检测
        /// </summary>
        private string _middleCheck;
        /// <summary>
        /// 请求启动称量
        /// </summary>
        private string _meteringStart;
        /// <summary>
        /// 请求启动放料
        /// </summary>
        private string _dischargeStart;
        /// <summary>
        /// 中涵放料
        /// </summary>
        private string _middleDischargeStart;
        /// <summary>
        /// 扫描胶料条码
        /// </summary>
        private string _scanBarcodeStart;
        /// <summary>
        /// 请求PLC下载配方
        /// </summary>
        private string _downLoadFormula;
        /// <summary>
        /// 请求上传称量数据
        /// </summary>
        private string _uploadWeighings;

        /// <summary>
        /// Expected to hold one of the codes EV, MV or HV, but nothing here checks the value.
        /// </summary>
        public string ScaleType { get => _scaleType; set => _scaleType = value; }

        /// <summary>
        /// Spelled Fromula like its field, so name-based mapping sees it under that spelling.
        /// </summary>
        public string Fromula { get => _fromula; set => _fromula = value; }

        public string GetWeighings { get => _getWeighings; set => _getWeighings = value; }

        public string ConduitNo { get => _conduitNo; set => _conduitNo = value; }

        public string Measurement { get => _measurement; set => _measurement = value; }

        /// <summary>
        /// Kept separate from ConduitNo; setting one never changes the other.
        /// </summary>
        public string MeasurementConduitNo { get => _measurementConduitNo; set => _measurementConduitNo = value; }

        public string RealTime { get => _realTime; set => _realTime = value; }

        public string FunctionFlag { get => _functionFlag; set => _functionFlag = value; }

        public string MiddleCheck { get => _middleCheck; set => _middleCheck = value; }

        /// <summary>
        /// The request properties from here down are strings too; this class does not interpret
        /// them, so whatever marks a request as raised is decided by the code that reads them.
        /// </summary>
        public string MeteringStart { get => _meteringStart; set => _meteringStart = value; }

        public string DischargeStart { get => _dischargeStart; set => _dischargeStart = value; }

        public string MiddleDischargeStart { get => _middleDischargeStart; set => _middleDischargeStart = value; }

        public string ScanBarcodeStart { get => _scanBarcodeStart; set => _scanBarcodeStart = value; }

        public string DownLoadFormula { get => _downLoadFormula; set => _downLoadFormula = value; }

        /// <summary>
        /// Like the other requests, setting it has no side effect on any other property.
        /// </summary>
        public string UploadWeighings { get => _uploadWeighings; set => _uploadWeighings = value; }
    }
}
