/*
 * Holds one scale group's settings as plain settable string properties, with no logic, validation
 * or defaults, so each value stays null until assigned.
 */
namespace AutoWeighingSystem.Business.Scales
{
    /// <summary>
    /// Every property is a string, including those that look like numbers or flags, so callers must
    /// parse and check the values themselves.
    /// </summary>
    public class ScaleGroupParam
    {
        public string ScaleType { get; set; }

        public string Fromula { get; set; }

        public string GetWeighings { get; set; }

        public string ConduitNo { get; set; }        

        public string Measurement { get; set; }

        public string MeasurementConduitNo { get; set; }

        public string RealTime { get; set; }

        public string FunctionFlag { get; set; }

        public string MiddleCheck { get; set; }

        public string MeteringStart { get; set; }

        public string DischargeStart { get; set; }

        public string MiddleDischargeStart { get; set; }

        public string ScanBarcodeStart { get; set; }

        public string DownLoadFormula { get; set; }

        public string UploadWeighings { get; set; }
    }
}
