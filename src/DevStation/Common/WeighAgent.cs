/*
 * Sets and clears debit-mode PLC points for one scale through ServiceHub, logging each action
 * first. The point names are built by appending the scale number, so an unconfigured name is
 * logged and skipped by ServiceHub. DebitModeBusiness returns the system-wide debit mode.
 */
using AutoWeighingSystem.Business.Common.SystemClass;
using Common.Service;

namespace DevStation.Common
{
    /// <summary>
    /// 扣料计量：通知 PLC 以扣料模式称本秤的物料（P_InitDebitMode_秤 = 1）
    /// </summary>
    public class WeighAgent
    {
        private static readonly WeighAgent ins = new WeighAgent();

        public static WeighAgent GetIns()
        {
            return ins;
        }

        public void DebitMode(string strScale)
        {
            global::Common.Log.GetIns().WriteReadmeLog("秤 " + strScale + " 扣料计量", global::Common.Log.LogType.PLC);
            ServiceHub.Instance.SetDevice("P_InitDebitMode_" + strScale, 1);
        }
    }

    /// <summary>
    /// 料罐缺料（PLC 回报 32767）：退出扣料计量（P_InitDebitMode_秤、P_RunBegin_秤 归 0）
    /// </summary>
    public class DebitExitAgent
    {
        private static readonly DebitExitAgent ins = new DebitExitAgent();

        public static DebitExitAgent GetIns()
        {
            return ins;
        }

        public void DebitProject(string strScale)
        {
            global::Common.Log.GetIns().WriteReadmeLog("秤 " + strScale + " 料罐缺料，退出扣料计量", global::Common.Log.LogType.PLC);
            // The two points are written as separate requests in this order. If the second write
            // fails, debit mode is already cleared.
            ServiceHub.Instance.SetDevice(new string[] { "P_InitDebitMode_" + strScale, "P_RunBegin_" + strScale }, new byte[] { 0, 0 });
        }
    }

    /// <summary>
    /// 物料的扣料模式：系统设定的扣料模式（SystemSetting.DebitMode）
    /// </summary>
    public class DebitModeBusiness
    {
        public static string GetDebitMode(string materialNo)
        {
            // materialNo is not consulted, so every material gets the same mode.
            return SystemSetting.DebitMode;
        }
    }
}
