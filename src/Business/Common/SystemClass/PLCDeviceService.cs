/*
 * Carries a weighing-complete notice and records it. RegisterEventClient formats the line, scale,
 * work order, state and message into one entry of the PLC log.
 */
namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 称量完成通知（产线、秤、工单、讯息、工单状态）
    /// </summary>
    public class CompleteMeasurementModel
    {
        public string LineNO { get; set; }
        public string ScaleNO { get; set; }
        public string WorkOrderNO { get; set; }
        public string Msg { get; set; }
        public int WorkOrderState { get; set; }
    }

    /// <summary>
    /// 向现场看板/控制端报告称量完成。接收端不在本系统内：此处只记入日志（替身）。
    /// </summary>
    public static class PLCDeviceService
    {
        public static void RegisterEventClient(CompleteMeasurementModel model)
        {
            // string.Format prints null fields as empty text, so a partly filled model still logs.
            global::Common.Log.GetIns().WriteReadmeLog(string.Format("称量完成 产线:{0} 秤:{1} 工单:{2} 状态:{3} {4}", model.LineNO, model.ScaleNO, model.WorkOrderNO, model.WorkOrderState, model.Msg), global::Common.Log.LogType.PLC);
        }
    }
}
