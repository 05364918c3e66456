/*
 * Names the point title for each signal role of one scale: download and upload handshakes,
 * metering, discharge, middle-scale value and tolerance, laser and barcode scanning. MasterMonitor
 * resolves titles like these to PLC addresses in a station's device groups.
 */
namespace AutoWeighingSystem.Business.Common.Device
{
    /// <summary>
    /// 一台秤所用讯号的点位名称（Title）；ScaleType 0 橡胶备料站、1 大秤、2 小秤、3 油料秤，
    /// Formula_Type 为配方下载区的组名
    /// </summary>
    public class DeviceParam
    {
        public string DischargeFlag { get; set; }
        public string DownLoadComplete { get; set; }
        public string DownloadSignal { get; set; }
        public string DischargeStart { get; set; }
        public string DownloadHandshake { get; set; }
        public string Formula_Type { get; set; }
        public string GetWeighing { get; set; }
        public string INDownLoad { get; set; }
        public string INUpLoad { get; set; }
        public string MeteringFlag { get; set; }
        public string MeteringStart { get; set; }
        public string MiddleDischargeStart { get; set; }
        public string MiddleScaleValue { get; set; }
        public string MiddleTolerance { get; set; }
        /// <summary>
        /// Kept as text, so a large scale is "1" rather than 1.
        /// </summary>
        public string ScaleType { get; set; }
        public string StationName { get; set; }
        public string UpLoadComplete { get; set; }
        public string UploadHandshake { get; set; }
        public string UploadSignal { get; set; }
        public string Laser { get; set; }
        public string DeliverLaser { get; set; }
        public string RubberScanBarcodeFlag { get; set; }
        public string RubberScanBarcodeStart { get; set; }
    }
}
