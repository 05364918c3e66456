/*
 * Sets up buckets and the channels that feed from them. A channel points at a bucket through
 * BucketID, with 0 meaning none. A bucket should be deleted only when no channel references it,
 * and DeleteBucketNo does not check this itself, so BucketNoCanBeDelete is to be called first.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.DAL;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 料桶与管道设定
    /// </summary>
    public class B_TanksConfig
    {
        /// <summary>
        /// 全部料桶：id, AreaNo, BucketGroup, BucketNo, PlcBucketNo, EditTime
        /// </summary>
        public DataTable GetTanks()
        {
            // PlcBucketNo orders buckets within an area.
            return DbHelper.Query("SELECT id, AreaNo, BucketGroup, BucketNo, PlcBucketNo, EditTime FROM Buckets ORDER BY AreaNo, PlcBucketNo");
        }

        /// <summary>
        /// 管道可选的料桶：id, BucketNo；首行 id 0 = 不接料桶
        /// </summary>
        public DataTable GetTanksForChannels()
        {
            // The UNION adds a synthetic row with id 0 and an empty number, so a channel can be
            // set to no bucket.
            return DbHelper.Query("SELECT 0 AS id, '' AS BucketNo UNION ALL SELECT id, BucketNo FROM Buckets ORDER BY id");
        }

        /// <summary>
        /// 全部管道：id, ChannelType, ChannelNo, BucketID, EditTime
        /// </summary>
        public DataTable GetChannels()
        {
            return DbHelper.Query("SELECT id, ChannelType, ChannelNo, BucketID, EditTime FROM Channels ORDER BY ChannelType, ChannelNo");
        }

        /// <summary>
        /// 没有管道接着这个料桶时才可删除
        /// </summary>
        public bool BucketNoCanBeDelete(string id)
        {
            // COUNT(*) comes back as an object, and Convert.ToInt32 handles whichever integer type
            // the driver returns.
            return Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM Channels WHERE BucketID=@id", new { id = int.Parse(id) })) == 0;
        }

        public void DeleteBucketNo(string id)
        {
            DbHelper.Execute("DELETE FROM Buckets WHERE id=@id", new { id = int.Parse(id) });
        }

        /// <summary>
        /// 存回改过的管道行（BucketID, EditTime）
        /// </summary>
        public void SaveChannels(DataTable dt, DataGridView dgv)
        {
            // 结束表格正在编辑的行，改动才进到 dt
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            // GetChanges is null when no row was modified, and the method then returns without
            // touching the database.
            DataTable changes = dt.GetChanges(DataRowState.Modified);
            if (changes == null) return;
            // EditTime is taken from the row as the grid holds it, not from the database clock.
            DbHelper.ExecuteEach("UPDATE Channels SET BucketID=@BucketID, EditTime=@EditTime WHERE id=@id",
                changes.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], BucketID = r["BucketID"], EditTime = r["EditTime"] }));
            dt.AcceptChanges();
        }

        /// <summary>
        /// true = 同组里已有别的料桶放着不同的物料（不同料应属于不同组）
        /// </summary>
        public bool IsBucketGroupExist(string id, string group, string partNo)
        {
            // Example: bucket 3 is in group A with P1. Another bucket in A holding P2 gives true;
            // one holding P1, or nothing, gives false.
            return Convert.ToInt32(DbHelper.Scalar(
                "SELECT COUNT(*) FROM Buckets WHERE BucketGroup=@BucketGroup AND id<>@id AND IFNULL(PartNo,'')<>'' AND PartNo<>@PartNo",
                new { id = int.Parse(id), BucketGroup = group, PartNo = partNo })) > 0;
        }

        /// <summary>
        /// 新增料桶；料桶组号可空
        /// </summary>
        public void AddBucket(int areaNo, string bucketGroup, string bucketNo, int plcBucketNo)
        {
            // A blank group is stored as NULL, and EditTime is set to the database's NOW().
            DbHelper.Execute("INSERT INTO Buckets (AreaNo, BucketGroup, BucketNo, PlcBucketNo, EditTime) VALUES (@AreaNo, NULLIF(@BucketGroup,''), @BucketNo, @PlcBucketNo, NOW())",
                new { AreaNo = areaNo, BucketGroup = bucketGroup, BucketNo = bucketNo, PlcBucketNo = plcBucketNo });
        }
    }
}
