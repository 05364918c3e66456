/*
 * Two process-wide static stopwatches time a batch and the mixing phase. Start restarts a timer
 * from zero, and Stop writes the elapsed seconds to the process log.
 */
using System.Diagnostics;

namespace AutoWeighingSystem.Business.PropertyUI
{
    /// <summary>
    /// 密炼计时：T1 批次时间（第一次投料到排胶完成），混炼总时间（第一次加压到排胶完成）；停止时记入工艺日志
    /// </summary>
    public static class ProcessTimersModel
    {
        private static readonly Stopwatch batchTimer = new Stopwatch();
        private static readonly Stopwatch mixedTimer = new Stopwatch();

        public static void BatchtimerStart()
        {
            batchTimer.Restart();
        }

        public static void BatchtimerStop()
        {
            Stop(batchTimer, "批次时间");
        }

        public static void MixedtimerStart()
        {
            mixedTimer.Restart();
        }

        public static void MixedtimerStop()
        {
            Stop(mixedTimer, "混炼总时间");
        }

        private static void Stop(Stopwatch timer, string name)
        {
            // A timer that is not running logs nothing, so a second Stop writes no line.
            if (!timer.IsRunning) return;
            timer.Stop();
            // Seconds are rounded to one decimal; e.g. 93.46 is logged as 93.5.
            global::Common.Log.GetIns().WriteReadmeLog(string.Format("{0} {1:F1} 秒", name, timer.Elapsed.TotalSeconds), global::Common.Log.LogType.Process);
        }
    }
}
