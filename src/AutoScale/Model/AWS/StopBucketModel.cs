/*
 * Pairs a barrel number with a retry count.
 */
namespace AutoScale.Model.AWS
{
    /// <summary>
    /// 停用料桶（重试次数）
    /// </summary>
    public class StopBucketModel
    {
        public int BarrelNo { get; set; }
        public int RetryNumber { get; set; }
    }
}
