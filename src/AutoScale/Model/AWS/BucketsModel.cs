/*
 * Holds one bucket: its location (area, PLC number, group), loaded material and quantity, scale,
 * scrap settings and calibration dates.
 */
using System;

namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 料桶（料罐）
    /// </summary>
    public class BucketsModel
    {
        public int AreaNo { get; set; }
        public int PlcBucketNo { get; set; }
        public string MaterialNo { get; set; }
        public int BucketGroupNo { get; set; }
        /// <summary>
        /// "0"/"1"
        /// </summary>
        public string IsCover { get; set; }
        public string Type { get; set; }
        public string WeighingControl { get; set; }
        public string Status { get; set; }
        public int MaterialQty { get; set; }
        public string ScaleNo { get; set; }
        public decimal MaterialWeight { get; set; }
        public string MaterialUnit { get; set; }
        public int ScrapType { get; set; }
        public decimal ScrapAceWeight { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime CalibratedDate { get; set; }
        public DateTime LastUpdateCorrectionDate { get; set; }
        public string ModifyUser { get; set; }
        public int BatchIndex { get; set; }
    }
}
