/*
 * Drives single switch outputs on the lower controller for the test screen. Each routine looks up
 * one device by title in the "Interaction" group and forces its IO address to "1" or "0" through
 * its own FatekProtocolYH object. It first clears a per-command bool, then writes, then blocks
 * while a task polls that bool every 100 ms for up to 5 s. The matching
 * ..._WriteSeriesDataComplete handler is the only code here that sets the bool true, so success
 * means that handler ran, not that the write call returned. On timeout the routine starts itself
 * again on a BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AutoWeighingSystem.Business.Common.SystemClass;
using DeviceService;
using Common.ControlHelper;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Threading;
using Common;
using AutoScale.BLL;
using AutoScale.Model;
using AutoWeighingSystem.Business.Common.TLC2_10A;
using AutoWeighingSystem.Business.Common.CommHelper;
using AutoWeighingSystem.Business.Common.TaiKai868Command;
using AutoWeighingSystem.Business.UC;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : UserControl
    {
        #region 下位机调试

        /// <summary>
        /// A计量斗关闭
        /// </summary>
        private void AMeteringOFF()
        {
            try
            {
                // Cleared before the write so that an acknowledgement left over from an earlier
                // call is not taken as this one's; clearing it after the write could wipe out an
                // acknowledgement that arrives in between.
                isAMeteringOFF = false;
                // Takes the first group named "Interaction" and its first device titled
                // "MeteringA". If either is missing, FirstOrDefault yields null and the next
                // member access throws into the catch. The write then forces that device's
                // IO_Address to "0"; Port goes through int.Parse, so a non-numeric port also ends
                // up in the catch.
                Device deviceAMeteringOFF = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "MeteringA").FirstOrDefault();

                // 关A计量斗(开关量)
                ((FatekProtocolYH)FpAMeteringOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceAMeteringOFF.IO_Address, new string[] { "0" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    // Counts 100 ms sleeps. The loop runs while timeOut*100 < 5000, that is for
                    // timeOut 0 to 49, so there are at most 50 checks and about 5 s of waiting. An
                    // acknowledgement at 1.23 s is seen on the check after the 13th sleep, about
                    // 1.3 s.
                    int timeOut = 0;
                    while ((timeOut * 100) < 5000)
                    {
                        // Becomes true only when FpAMeteringOFF_WriteSeriesDataComplete runs;
                        // returning here ends the task early and releases the caller.
                        if (isAMeteringOFF)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    // Wait holds the calling thread until the polling task ends, so this method
                    // does not go on before the acknowledgement or the end of the roughly 5 s
                    // window.
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isAMeteringOFF)
                {
                    // No acknowledgement within the window, so the whole routine runs again on a
                    // thread-pool thread: flag reset, lookup and write. No attempt counter exists,
                    // so this repeats every 5 s or so until the handler sets the flag or an
                    // exception stops the chain.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            // Recursive retry; a retry that times out starts the next one the same
                            // way.
                            AMeteringOFF();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        // RunWorkerAsync returns at once, so this call finishes while the retry
                        // proceeds in the background.
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    // Acknowledged in time; nothing further to send.
                    return;
                }
            }
            catch (Exception ex)
            {
                // Covers the lookup, the port parse, the write and the wait. A failure is logged
                // at ERROR level and ends this attempt without scheduling a retry, so an exception
                // inside a background retry also ends the retry chain.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// A计量斗关闭下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpAMeteringOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The only place isAMeteringOFF becomes true. Sender and pointValue are not read, so
            // any call of this handler counts as the acknowledgement for the command in flight.
            isAMeteringOFF = true;
        }

        /// <summary>
        /// B计量斗开
        /// </summary>
        private void BMeteringON()
        {
            try
            {
                // Same clear-then-write order as AMeteringOFF, here for the acknowledgement of
                // switching metering hopper B on.
                isBMeteringON = false;
                // Looks up "MeteringB" and, through FpBMeteringON, forces its IO_Address to "1".
                // BMeteringOFF writes "0" to this same address, and a missing group or device
                // throws into the catch.
                Device deviceBMeteringON = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "MeteringB").FirstOrDefault();

                // 开B计量斗(开关量)
                ((FatekProtocolYH)FpBMeteringON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceBMeteringON.IO_Address, new string[] { "1" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0;
                    // 50 checks at 100 ms each, as in AMeteringOFF; the loop leaves early once the
                    // B-on acknowledgement is seen.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isBMeteringON)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    // The caller is held until isBMeteringON is set or about 5 s have passed.
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isBMeteringON)
                {
                    // Still unacknowledged, so BMeteringON is queued again in the background;
                    // repeats have no limit.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            // Runs on a thread-pool thread, so the retry's wait blocks that thread
                            // rather than the caller of the first attempt.
                            BMeteringON();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logs and stops; no retry is scheduled after an exception.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// B计量斗开下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpBMeteringON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Sets the flag polled in BMeteringON; the reported point values are ignored.
            isBMeteringON = true;
        }

        /// <summary>
        /// B计量斗关闭
        /// </summary>
        private void BMeteringOFF()
        {
            try
            {
                // Has its own flag, separate from isBMeteringON, so an acknowledgement for
                // switching on cannot end this wait for switching off.
                isBMeteringOFF = false;
                // Uses the same "MeteringB" device as BMeteringON and writes "0" to its IO_Address
                // through the separate FpBMeteringOFF object.
                Device deviceBMeteringOFF = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "MeteringB").FirstOrDefault();

                // 关B计量斗(开关量)
                ((FatekProtocolYH)FpBMeteringOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceBMeteringOFF.IO_Address, new string[] { "0" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0; 
                    // Up to 50 checks spaced 100 ms apart, about 5 s in total.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isBMeteringOFF)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    // Start then Wait: the poll runs on another thread while this one blocks until
                    // it finishes.
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isBMeteringOFF)
                {
                    // Timed out, so the close command is sent again on a BackgroundWorker, again
                    // with no cap on attempts.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            BMeteringOFF();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception here, from the lookup, parse, write or wait, is logged and ends the
                // attempt.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// B计量斗关下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpBMeteringOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The only setter of isBMeteringOFF to true; it releases the wait in BMeteringOFF.
            isBMeteringOFF = true;
        }

        /// <summary>
        /// A出料门开
        /// </summary>
        private void ADischargeON()
        {
            try
            {
                // Reset first so that only an acknowledgement raised after this write counts for
                // opening discharge gate A.
                isADischargeON = false;
                // Looks up "DischargeA" and forces its IO_Address to "1" via FpADischargeON;
                // ADischargeOFF later writes "0" to this same address.
                Device deviceADischargeON = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeA").FirstOrDefault();

                // 开A出料门(开关量)
                ((FatekProtocolYH)FpADischargeON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceADischargeON.IO_Address, new string[] { "1" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0;
                    // The loop stops at timeOut 50, since 50*100 is not below 5000, after about 5
                    // s.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isADischargeON)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    // The caller is blocked for the length of the poll.
                    task.Start();
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isADischargeON)
                {
                    // Without an acknowledgement, ADischargeON starts again in the background and
                    // this call returns at once.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            ADischargeON();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged at ERROR level and the gate command is not resent.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// A出料门开下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpADischargeON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Marks the gate-A-open command as acknowledged for the polling loop in ADischargeON.
            isADischargeON = true;
        }

        /// <summary>
        /// A出料门关闭
        /// </summary>
        private void ADischargeOFF()
        {
            try
            {
                // Kept separate from isADischargeON, so acknowledgements for open and close are
                // told apart by which handler ran.
                isADischargeOFF = false;
                // The local is named deviceAMeteringOFF but holds the "DischargeA" device, the
                // same IO_Address ADischargeON writes "1" to; this routine writes "0" through
                // FpADischargeOFF.
                Device deviceAMeteringOFF = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeA").FirstOrDefault();

                // 关A出料门(开关量)
                ((FatekProtocolYH)FpADischargeOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceAMeteringOFF.IO_Address, new string[] { "0" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0;
                    // Same 5 s window of 50 checks at 100 ms each.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isADischargeOFF)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    task.Start();
                    // Blocks until the handler below sets isADischargeOFF or the window runs out.
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isADischargeOFF)
                {
                    // Unacknowledged: the close command is repeated in the background every 5 s or
                    // so until acknowledged or an exception occurs.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            ADischargeOFF();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logs and returns with no further attempt.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// A出料门关下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpADischargeOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Sets the flag that ends the wait in ADischargeOFF; the arguments are not read.
            isADischargeOFF = true;
        }

        /// <summary>
        /// B出料门开
        /// </summary>
        private void BDischargeON()
        {
            try
            {
                // Cleared before the write for the open-gate-B command, for the same reason as in
                // AMeteringOFF.
                isBDischargeON = false;
                // The local is named deviceBMeteringON but holds the "DischargeB" device; its
                // IO_Address is forced to "1" through FpBDischargeON.
                Device deviceBMeteringON = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeB").FirstOrDefault();

                // 开B出料门(开关量)
                ((FatekProtocolYH)FpBDischargeON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceBMeteringON.IO_Address, new string[] { "1" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0;
                    // Polls isBDischargeON 50 times, 100 ms apart.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isBDischargeON)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    task.Start();
                    // The caller waits here for at most about 5 s.
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isBDischargeON)
                {
                    // Timed out, so BDischargeON runs again on a worker thread with no retry
                    // limit.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            BDischargeON();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception from any step is logged, and this attempt ends without a retry.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// B出料门开下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpBDischargeON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Acknowledges the B-gate open command to the loop in BDischargeON.
            isBDischargeON = true;
        }

        /// <summary>
        /// B出料门关闭
        /// </summary>
        private void BDischargeOFF()
        {
            try
            {
                // A separate flag from the open command, so the two B-gate commands wait
                // independently.
                isBDischargeOFF = false;
                // The local deviceAMeteringOFF holds the "DischargeB" device, the same address
                // BDischargeON sets to "1"; here "0" is written through FpBDischargeOFF.
                Device deviceAMeteringOFF = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeB").FirstOrDefault();

                // 关B出料门(开关量)
                ((FatekProtocolYH)FpBDischargeOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceAMeteringOFF.IO_Address, new string[] { "0" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0;
                    // About 5 s of polling in 100 ms steps.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isBDischargeOFF)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    task.Start();
                    // Wait makes the whole routine synchronous for its caller until the poll ends.
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isBDischargeOFF)
                {
                    // No acknowledgement, so the B-gate close is resent in the background and
                    // keeps being resent while it times out.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            BDischargeOFF();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged at ERROR level; nothing is resent after an exception.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// B出料门关下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpBDischargeOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The only setter of isBDischargeOFF to true.
            isBDischargeOFF = true;
        }

        /// <summary>
        /// 出料准备就绪开
        /// </summary>
        private void DischargeReadyON()
        {
            try
            {
                // Reset so that only an acknowledgement for this write of the discharge-ready
                // signal counts.
                isDischargeReadyON = false;
                // Looks up the "DischargeReady" device and sets its IO_Address to "1" via
                // FpDischargeReadyON; a missing group or device throws into the catch.
                Device deviceDischargeReadyON = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeReady").FirstOrDefault();

                // 开出料准备就绪(开关量)
                ((FatekProtocolYH)FpDischargeReadyON).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceDischargeReadyON.IO_Address, new string[] { "1" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0;
                    // 50 checks at 100 ms each, the same 5 s window as the other routines.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isDischargeReadyON)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    task.Start();
                    // Blocks until isDischargeReadyON is set or the poll gives up.
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isDischargeReadyON)
                {
                    // Timed out: DischargeReadyON is run again on a BackgroundWorker, with no
                    // limit on repeats.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            DischargeReadyON();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logs the failure; the ready signal is not resent.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 出料准备就绪开下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDischargeReadyON_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Marks the discharge-ready-on write as acknowledged; the point values are not read.
            isDischargeReadyON = true;
        }

        /// <summary>
        /// 出料准备就绪关闭
        /// </summary>
        private void DischargeReadyOFF()
        {
            try
            {
                // Has its own flag, so a late acknowledgement of DischargeReadyON cannot end this
                // wait.
                isDischargeReadyOFF = false;
                // The local deviceAMeteringOFF holds the "DischargeReady" device; "0" is written
                // to the same address DischargeReadyON sets to "1".
                Device deviceAMeteringOFF = deviceService.listGroups.Where(g => g.Name == "Interaction").ToList().FirstOrDefault().listDevices.Where(t => t.Title == "DischargeReady").FirstOrDefault();

                // 关出料准备就绪(开关量)
                ((FatekProtocolYH)FpDischargeReadyOFF).WriteSeriesData(deviceService.IP, int.Parse(deviceService.Port), deviceService.StationNo, CommandCode.FORCE_REGISTER, deviceAMeteringOFF.IO_Address, new string[] { "0" });

                // 5s超时，验证通讯信号状态
                using (Task task = new Task(() =>
                {
                    int timeOut = 0;
                    // The poll gives up after timeOut reaches 50, about 5 s.
                    while ((timeOut * 100) < 5000)
                    {
                        if (isDischargeReadyOFF)
                        {
                            return;
                        }
                        else
                        {
                            Thread.Sleep(100);
                            timeOut = timeOut + 1;
                            continue;
                        }
                    }
                }))
                {
                    task.Start();
                    // The caller stays blocked until the poll task returns.
                    task.Wait();
                    task.Dispose();
                }

                // 通讯失败再进行一次通讯
                if (!isDischargeReadyOFF)
                {
                    // Resent in the background every 5 s or so until the handler below runs or an
                    // exception occurs.
                    using (BackgroundWorker bkWorker = new BackgroundWorker())
                    {
                        bkWorker.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
                        {
                            DischargeReadyOFF();

                        });
                        bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args)
                            =>
                        {
                        });
                        bkWorker.RunWorkerAsync();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logs at ERROR level and stops this attempt and any retry chain it belongs to.
                global::Common.Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }

        /// <summary>
        /// 出料准备就绪关下位机通讯命令发挥消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pointValue"></param>
        private void FpDischargeReadyOFF_WriteSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // Ends the wait in DischargeReadyOFF, whichever attempt is currently polling.
            isDischargeReadyOFF = true;
        }
        #endregion
    }
}
