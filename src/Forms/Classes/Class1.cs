/*
 * Two methods send a material change to B_PackingScale.UpdateWorkOrderInfoForMES on a
 * BackgroundWorker, so the caller returns at once. They differ only in the logged text and in the
 * last argument, "M1" or "M3". Failures inside the work are logged under one category and failures
 * while setting up the worker under another, so no exception reaches the caller.
 */
namespace AutoWeighingSystem.Forms.Classes
{
    using AutoScale.BLL.AWS;
    using Common;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class Class1
    {
        public void ms_HostMaterialChange(string MaterialNo, decimal MaterialWeight,int Batch)
        {
            try
            {
                // Each call gets a new worker, so overlapping calls run independently and finish
                // in no guaranteed order.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate(object send, DoWorkEventArgs args)
                {
                    try
                    {
                        List<string> logList = new List<string>();
                        logList.Add(@"更新上辅机内容:" + MaterialNo);
                        Log.GetIns().WriteReadmeLog(logList, Log.LogType.转换相关);
                        B_PackingScale bps = new B_PackingScale();
                        // Weight and batch are turned into strings with the current culture, so a
                        // weight of 12.5 can become "12,5" under some cultures.
                        bps.UpdateWorkOrderInfoForMES(MaterialNo, MaterialWeight.ToString(), Batch.ToString(),"M1");
                    }
                    catch (Exception ee)
                    {
                        // Catching inside DoWork means the failure is only logged and does not
                        // appear as an error in RunWorkerCompleted.
                        Log.GetIns().WriteErrorLog(ee, Log.LogType.硬件通信操作错误);
                    }
                };
                bw.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                {
                    // Disposing in the completion handler releases each worker once its work has
                    // finished, whether or not it failed.
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, Log.LogType.系统操作错误);
            }
        }

        public void ms_RubberMaterialChange(string MaterialNo, decimal MaterialWeight,int Batch)
        {
            try
            {
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate(object send, DoWorkEventArgs args)
                {
                    try
                    {
                        List<string> logList = new List<string>();
                        logList.Add(@"更新胶料秤内容:" + MaterialNo);
                        Log.GetIns().WriteReadmeLog(logList, Log.LogType.转换相关);
                        B_PackingScale bps = new B_PackingScale();
                        // This is the same path as the first method but tagged "M3", with its own
                        // log text.
                        bps.UpdateWorkOrderInfoForMES(MaterialNo, MaterialWeight.ToString(), Batch.ToString(), "M3");
                    }
                    catch (Exception ee)
                    {
                        Log.GetIns().WriteErrorLog(ee, Log.LogType.硬件通信操作错误);
                    }
                };
                bw.RunWorkerCompleted += delegate(object send, RunWorkerCompletedEventArgs args)
                {
                    bw.Dispose();
                };
                bw.RunWorkerAsync();
            }
            catch (Exception ee)
            {
                Log.GetIns().WriteErrorLog(ee, Log.LogType.系统操作错误);
            }
        }
    }
}
