/*
 * Queries used by the main form: the bucket behind a manual-mode valve, menu levels, a work
 * order's weighing parameters, and user login and password change.
 */
using System.Collections.Generic;
using System.Data;
using AutoScale.DAL;
using AutoScale.Model.AWS;

namespace AutoScale.BLL.AWS
{
    public class B_MainForm
    {
        /// <summary>
        /// 手动模式：秤 scaleNo 的进料阀 valveNo 所接的料桶（AreaNo, PlcBucketNo）
        /// </summary>
        public DataTable GetBucketNoForManualMode(int scaleNo, int valveNo)
        {
            // ChannelType holds the scale number as text. Because the join is inner, a channel
            // whose BucketID matches no bucket returns an empty table.
            return DbHelper.Query("SELECT b.AreaNo, b.PlcBucketNo FROM Channels c JOIN Buckets b ON b.id=c.BucketID WHERE c.ChannelType=@ScaleNo AND c.ChannelNo=@ChannelNo",
                new { ScaleNo = scaleNo.ToString(), ChannelNo = valveNo });
        }

        /// <summary>
        /// 菜单权限：MenuName, LevelID
        /// </summary>
        public DataTable GetMenuLevel()
        {
            return DbHelper.Query("SELECT MenuName, LevelID FROM MenuLevels");
        }

        /// <summary>
        /// 工单的配方明细与称量参数
        /// </summary>
        public DataTable GetWorkingParameter(string workOrderNo)
        {
            // The LEFT JOIN keeps entries whose material is missing from Materials, with PartName
            // null. Sequence orders rows within a step but is not returned.
            return DbHelper.Query(
                "SELECT wf.id, wf.FormulaGUID, wf.WorkOrderNo, wf.ScaleNo, wf.StepNo, wf.MaterialNo, m.PartName, wf.MaterialWeight, wf.Speed1, wf.DropDiff, wf.Tolerance " +
                "FROM WorkOrderFormula wf LEFT JOIN Materials m ON m.MaterialNo=wf.MaterialNo WHERE wf.WorkOrderNo=@WorkOrderNo ORDER BY wf.ScaleNo, wf.StepNo, wf.Sequence",
                new { WorkOrderNo = workOrderNo });
        }

        /// <summary>
        /// 存回一段速、落差、超差
        /// </summary>
        public void UpdateWorkingParameter(List<FormulaEntryModel> rows)
        {
            // Each model becomes one update matched by its id, and only these three parameters
            // change.
            DbHelper.ExecuteEach("UPDATE WorkOrderFormula SET Speed1=@Speed1, DropDiff=@DropDiff, Tolerance=@Tolerance WHERE id=@id", rows);
        }

        /// <summary>
        /// 登入：用户名与密码相符时返回 UserName, LevelID，否则为空表
        /// </summary>
        public DataTable UserLogin(string userName, string password)
        {
            // Both values are matched in SQL; no row returned means no matching user.
            return DbHelper.Query("SELECT UserName, LevelID FROM Users WHERE UserName=@UserName AND Password=@Password",
                new { UserName = userName, Password = password });
        }

        /// <summary>
        /// 旧密码相符才改为新密码；true = 已更新
        /// </summary>
        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            // Execute's result is the affected row count, so a wrong old password or an unknown
            // user updates nothing and gives false.
            return DbHelper.Execute("UPDATE Users SET Password=@NewPassword WHERE UserName=@UserName AND Password=@OldPassword",
                new { UserName = userName, OldPassword = oldPassword, NewPassword = newPassword }) > 0;
        }
    }
}
