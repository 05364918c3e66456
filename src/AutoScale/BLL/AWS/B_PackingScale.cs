/*
 * Records material-change notices for MES as rows in the MesOutbox table.
 */
using AutoScale.DAL;

namespace AutoScale.BLL.AWS
{
    public class B_PackingScale
    {
        /// <summary>
        /// 物料变更通知 MES（flag "M1" 上辅机，"M3" 胶料秤）。MES 服务器的替身：记入同库的 MesOutbox 表
        /// </summary>
        public void UpdateWorkOrderInfoForMES(string materialNo, string weight, string batch, string flag)
        {
            // Weight and batch are stored as the strings given, and CreateTime comes from the
            // database clock.
            DbHelper.Execute("INSERT INTO MesOutbox (MaterialNo, Weight, Batch, Flag, CreateTime) VALUES (@MaterialNo, @Weight, @Batch, @Flag, NOW())",
                new { MaterialNo = materialNo, Weight = weight, Batch = batch, Flag = flag });
        }
    }
}
