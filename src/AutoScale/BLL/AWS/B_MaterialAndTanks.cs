/*
 * Manages what each bucket holds (its material, group, service flag and stock), plus the Materials
 * list and feed barcodes. A bucket is found by id, by ScaleNo, or by area and PLC bucket number.
 * Grid saves commit pending edits and write Added rows before Modified ones. They then call
 * AcceptChanges, so a later save sends only new edits.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AutoScale.DAL;
using AutoScale.Model.AWS;

namespace AutoScale.BLL.AWS
{
    /// <summary>
    /// 料桶的物料、组号与存量
    /// </summary>
    public class B_MaterialAndTanks
    {
        /// <summary>
        /// 全部料桶：id, AreaNo, BucketGroup, BucketNo, PartNo（桶内物料）
        /// </summary>
        public DataTable GetBuckets()
        {
            // Sorted by PlcBucketNo within an area, even though that column is not returned.
            return DbHelper.Query("SELECT id, AreaNo, BucketGroup, BucketNo, PartNo FROM Buckets ORDER BY AreaNo, PlcBucketNo");
        }

        /// <summary>
        /// 设定料桶物料；"" 为清空
        /// </summary>
        public void UpdateTanksMaterial(string id, string partNo)
        {
            // int.Parse throws FormatException for a non-numeric id, and NULLIF stores an empty
            // part number as NULL.
            DbHelper.Execute("UPDATE Buckets SET PartNo=NULLIF(@PartNo,''), EditTime=NOW() WHERE id=@id", new { id = int.Parse(id), PartNo = partNo });
        }

        /// <summary>
        /// Sets a bucket's group exactly as given; conflicts are checked by IsBucketGroupExist in
        /// B_TanksConfig.
        /// </summary>
        public void UpdateBucketGroup(string id, string group)
        {
            DbHelper.Execute("UPDATE Buckets SET BucketGroup=@BucketGroup, EditTime=NOW() WHERE id=@id", new { id = int.Parse(id), BucketGroup = group });
        }

        /// <summary>
        /// 料桶余量 Tables[0].MaterialQty 与最近投料条码 Tables[1].Barcode。
        /// 有 ScaleNo 时取供料给该秤的料罐，否则按区号（从 1 起）与 PLC 桶号
        /// </summary>
        public DataSet GetMaterialQty(BucketsModel key)
        {
            // Both queries reuse this filter, and a non-empty ScaleNo ignores area and bucket
            // number. key.AreaNo counts from 1 while the column counts from 0: AreaNo 2 with
            // PlcBucketNo 5 selects the row stored with AreaNo 1 and PlcBucketNo 5.
            const string where = " WHERE (IFNULL(@ScaleNo,'')<>'' AND ScaleNo=@ScaleNo) OR (IFNULL(@ScaleNo,'')='' AND AreaNo=@AreaNo-1 AND PlcBucketNo=@PlcBucketNo)";
            // Tables[1] is empty when the bucket has no barcode; ties on InTime go to the higher
            // id.
            return DbHelper.QuerySet(
                "SELECT Qty AS MaterialQty FROM Buckets" + where + ";" +
                "SELECT Barcode FROM MaterialBarcode WHERE BucketID IN (SELECT id FROM Buckets" + where + ") ORDER BY InTime DESC, id DESC LIMIT 1",
                new { key.ScaleNo, key.AreaNo, key.PlcBucketNo });
        }

        /// <summary>
        /// 各秤料罐的存量：BucketNo, MaterialStock（按秤号）
        /// </summary>
        public DataSet GetMaterialStock()
        {
            // Buckets with a NULL or empty ScaleNo are left out.
            return DbHelper.QuerySet("SELECT BucketNo, Qty AS MaterialStock FROM Buckets WHERE IFNULL(ScaleNo,'')<>'' ORDER BY ScaleNo");
        }

        /// <summary>
        /// 从该秤的料罐扣除本次用量
        /// </summary>
        public void UpdateBuckets(BucketsModel model)
        {
            // Subtracts from every bucket on that scale; e.g. Qty 50 minus weight 2.5 leaves 47.5.
            // EditTime takes the model's date, not the database clock.
            DbHelper.Execute("UPDATE Buckets SET Qty=Qty-@MaterialWeight, EditTime=@LastUpdateCorrectionDate WHERE ScaleNo=@ScaleNo",
                new { model.MaterialWeight, model.LastUpdateCorrectionDate, model.ScaleNo });
        }

        /// <summary>
        /// 同一原料放在两个以上料槽时的这些料槽：id, PartNo, AreaNo, BucketGroup, BucketNo, Qty, InService
        /// </summary>
        public DataTable GetMultiTanks()
        {
            // PartNo <> '' is also false for NULL, so empty buckets never form a group. A part
            // found in two or more buckets returns all of its buckets.
            return DbHelper.Query(@"SELECT b.id, b.PartNo, b.AreaNo, b.BucketGroup, b.BucketNo, b.Qty, b.InService FROM Buckets b
WHERE b.PartNo IN (SELECT PartNo FROM Buckets WHERE PartNo <> '' GROUP BY PartNo HAVING COUNT(*) > 1)
ORDER BY b.PartNo, b.AreaNo, b.BucketNo");
        }

        /// <summary>
        /// 存档改动过的料槽服务状态
        /// </summary>
        public void SaveMultiTankChoice(DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            DataTable changes = dt.GetChanges(DataRowState.Modified);
            if (changes == null) return;
            // Only InService is written back, keyed by id.
            DbHelper.ExecuteEach("UPDATE Buckets SET InService=@InService, EditTime=NOW() WHERE id=@id",
                changes.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], InService = r["InService"] }));
            dt.AcceptChanges();
        }

        /// <summary>
        /// 物料资料：MaterialNo, PartName, MaterialType
        /// </summary>
        public DataTable GetMaterials()
        {
            return DbHelper.Query("SELECT MaterialNo, PartName, MaterialType FROM Materials ORDER BY MaterialNo");
        }

        /// <summary>
        /// 存回新增与改过的物料；改过编号的行按原编号更新
        /// </summary>
        public void SaveMaterials(DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            DataTable added = dt.GetChanges(DataRowState.Added);
            if (added != null)
                DbHelper.ExecuteEach("INSERT INTO Materials (MaterialNo, PartName, MaterialType) VALUES (@MaterialNo, @PartName, @MaterialType)",
                    added.Rows.Cast<DataRow>().Select(r => (object)new { MaterialNo = r["MaterialNo"], PartName = r["PartName"], MaterialType = r["MaterialType"] }));
            DataTable modified = dt.GetChanges(DataRowState.Modified);
            if (modified != null)
                DbHelper.ExecuteEach("UPDATE Materials SET MaterialNo=@MaterialNo, PartName=@PartName, MaterialType=@MaterialType WHERE MaterialNo=@OldMaterialNo",
                    modified.Rows.Cast<DataRow>().Select(r => (object)new { MaterialNo = r["MaterialNo"], PartName = r["PartName"], MaterialType = r["MaterialType"], OldMaterialNo = r["MaterialNo", DataRowVersion.Original] }));
            dt.AcceptChanges();
        }

        /// <summary>
        /// Deletes only the Materials row; buckets and formula entries that refer to it are not
        /// touched here.
        /// </summary>
        public void DeleteMaterial(string materialNo)
        {
            DbHelper.Execute("DELETE FROM Materials WHERE MaterialNo=@MaterialNo", new { MaterialNo = materialNo });
        }

        /// <summary>
        /// 料桶投料条码：id, BucketID, PartNo（桶内物料）, Barcode, InTime
        /// </summary>
        public DataTable GetMaterialBarcodes()
        {
            // The LEFT JOIN keeps barcodes whose bucket no longer exists, with PartNo null, and
            // lists the newest first.
            return DbHelper.Query("SELECT mb.id, mb.BucketID, b.PartNo, mb.Barcode, mb.InTime FROM MaterialBarcode mb LEFT JOIN Buckets b ON b.id=mb.BucketID ORDER BY mb.InTime DESC, mb.id DESC");
        }

        /// <summary>
        /// 存回新增（投料时间 = 现在）与改过的条码
        /// </summary>
        public void SaveMaterialBarcodes(DataTable dt, DataGridView dgv)
        {
            dgv.EndEdit();
            dgv.BindingContext[dt].EndCurrentEdit();
            DataTable added = dt.GetChanges(DataRowState.Added);
            if (added != null)
                DbHelper.ExecuteEach("INSERT INTO MaterialBarcode (BucketID, Barcode, InTime) VALUES (@BucketID, @Barcode, NOW())",
                    added.Rows.Cast<DataRow>().Select(r => (object)new { BucketID = r["BucketID"], Barcode = r["Barcode"] }));
            DataTable modified = dt.GetChanges(DataRowState.Modified);
            if (modified != null)
                DbHelper.ExecuteEach("UPDATE MaterialBarcode SET BucketID=@BucketID, Barcode=@Barcode WHERE id=@id",
                    modified.Rows.Cast<DataRow>().Select(r => (object)new { id = r["id"], BucketID = r["BucketID"], Barcode = r["Barcode"] }));
            dt.AcceptChanges();
        }

        public void DeleteMaterialBarcode(string id)
        {
            // int.Parse throws on a non-numeric id before any SQL runs.
            DbHelper.Execute("DELETE FROM MaterialBarcode WHERE id=@id", new { id = int.Parse(id) });
        }
    }
}
