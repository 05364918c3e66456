/*
 * Builds one single-material weighing job from PLC values. The bucket group is matched against the
 * buckets table to find the material, and a rolling weighing number is assigned. WeighingIndex
 * then decides whether the job needs weighing. WeighFuncTalneRelCG writes the cover flag for a
 * scale and returns the scale's VerBuckets, which GetINBucket takes as input.
 */
using System;
using System.Data;
using System.Linq;
using AutoScale.BLL.AWS;
using Common.Service;

namespace DevStation.Common
{
    /// <summary>
    /// 物料单种：按料桶组取出要称的物料（料桶表 Buckets），编出称量号；无物料或无量时不必称量。
    /// </summary>
    public class ScaleMaterialBusiness
    {
        private static readonly ScaleMaterialBusiness ins = new ScaleMaterialBusiness();
        /// <summary>
        /// The counter is shared by all calls and increased with Interlocked, so concurrent calls
        /// get distinct numbers.
        /// </summary>
        private int weighingNo;

        public static ScaleMaterialBusiness GetIns()
        {
            return ins;
        }

        /// <summary>
        /// values：料桶组、是否散料、数量、类型、称量控制。散料（是否散料 = 1）时调用方只递来第一位
        /// （计量开始读到的 P_MaterialQty 点位），它即料桶组也是数量。称量号 1–255 循环：调用方拆成高低两个字节写给 PLC
        /// </summary>
        public AutoScaleModel GetINBucket(int[] values, VerBuckets verBuckets)
        {
            // The buckets table is queried on every call. Rows with a null BucketGroup are
            // skipped, and the first matching row is used.
            DataRow bucket = new B_MaterialAndTanks().GetBuckets().Rows.Cast<DataRow>()
                .Where(r => r["BucketGroup"] != DBNull.Value && Convert.ToInt32(r["BucketGroup"]) == values[0]).FirstOrDefault();
            // Example: the 1st call gives number 1, the 255th gives 255 and the 256th gives 1
            // again. values {5,0,12} gives bucket group 5 and weight 12, while {5,1,…} gives
            // weight 5. values needs at least two entries, and three when values[1] is not 1.
            return new AutoScaleModel
            {
                ScaleWeighingNo = (System.Threading.Interlocked.Increment(ref weighingNo) - 1) % 255 + 1,
                Weight = values[1] == 1 ? values[0] : values[2],
                MaterialNo = bucket == null ? "" : bucket["PartNo"].ToString(),
                Scale = verBuckets.Scale
            };
        }

        /// <summary>
        /// 是否不必称量（无物料或数量为 0）
        /// </summary>
        public bool WeighingIndex(AutoScaleModel model)
        {
            // A bucket group with no matching row leaves MaterialNo empty, so the job counts as
            // not needing weighing. A negative weight counts the same way.
            return string.IsNullOrEmpty(model.MaterialNo) || model.Weight <= 0;
        }
    }

    /// <summary>
    /// 一次物料单种称量：称量号、数量、物料、秤
    /// </summary>
    public class AutoScaleModel
    {
        public int ScaleWeighingNo { get; set; }
        public decimal Weight { get; set; }
        public string MaterialNo { get; set; }
        public string Scale { get; set; }
    }

    /// <summary>
    /// 写入料桶控制（是否散料 P_IsCover_秤），传回本秤的料桶控制
    /// </summary>
    public class WeighFuncTalneRelCG
    {
        private static readonly WeighFuncTalneRelCG ins = new WeighFuncTalneRelCG();

        public static WeighFuncTalneRelCG GetIns
        {
            get { return ins; }
        }

        public VerBuckets WriteControlVerBucket(string strScale, int isCover, int materialQty, int type, int weighingControl)
        {
            // The byte cast keeps the low byte of isCover. ServiceHub then writes any non-zero
            // value to a bit point as 1.
            ServiceHub.Instance.SetDevice("P_IsCover_" + strScale, (byte)isCover);
            return new VerBuckets { Scale = strScale };
        }
    }

    /// <summary>
    /// 一台秤的料桶控制（秤号）
    /// </summary>
    public class VerBuckets
    {
        public string Scale { get; set; }
    }
}
