using System;
using System.Data;
using AutoScale.DAL;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 报表查询
    /// </summary>
    public class B_Reports
    {
        /// <summary>
        /// 分次称量记录；工单号、配方编号为空时不限，notShowRubber 时不含胶料秤（ScaleNo "0"）
        /// </summary>
        public DataTable GetFractionalWeighingRecord(string workOrderNo, DateTime? from, DateTime? to, string formulaCode, bool notShowRubber)
        {
            return DbHelper.Query(
                "SELECT r.WorkOrderNo, f.FormulaNo AS FormulaCode, r.Batch, r.ScaleNo, r.StepNo, r.MaterialNo, r.WeighingValue, r.MeasurementIndex, r.WeighingTime " +
                "FROM WeighingRecords r LEFT JOIN WorkOrders w ON w.WorkOrderNo=r.WorkOrderNo LEFT JOIN Formulas f ON f.FormulaGUID=w.FormulaGUID " +
                "WHERE (@WorkOrderNo='' OR r.WorkOrderNo=@WorkOrderNo) AND (@FormulaCode='' OR f.FormulaNo=@FormulaCode) " +
                "AND (@From IS NULL OR r.WeighingTime>=@From) AND (@To IS NULL OR r.WeighingTime<=@To) AND (@NotShowRubber=0 OR IFNULL(r.ScaleNo,'')<>'0') " +
                "ORDER BY r.WeighingTime, r.id",
                new
                {
                    WorkOrderNo = workOrderNo ?? "",
                    FormulaCode = formulaCode ?? "",
                    From = (object)from ?? DBNull.Value,
                    To = (object)to ?? DBNull.Value,
                    NotShowRubber = notShowRubber
                });
        }

        /// <summary>
        /// 异常类别：AlarmGroup, GroupDescription（含 'ALL' 全部）
        /// </summary>
        public DataTable GetAlarmGroup()
        {
            return DbHelper.Query("SELECT AlarmGroup, GroupDescription FROM AlarmGroups ORDER BY AlarmGroup<>'ALL', AlarmGroup");
        }

        public DataTable GetAlarmLog(DateTime from, DateTime to, string alarmGroup)
        {
            return DbHelper.Query(
                "SELECT AlarmGroup, AlarmTime, AlarmCode, AlarmMsg, Notes FROM AlarmLog WHERE AlarmTime>=@From AND AlarmTime<=@To AND (@AlarmGroup='ALL' OR AlarmGroup=@AlarmGroup) ORDER BY AlarmTime",
                new { From = from, To = to, AlarmGroup = alarmGroup });
        }
    }
}
