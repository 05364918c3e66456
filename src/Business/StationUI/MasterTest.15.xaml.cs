/*
 * Code-behind for a station control panel that builds a two-button layout in code and maps the
 * current running state to start, ready, pause, resume and reset actions. Batch results, recheck
 * records and live collection values are handed to short-lived BackgroundWorker instances, so
 * database writes and shared-value updates run off the UI thread. Material stock for up to three
 * buckets is read the same way into the shared RealTimeValue.materialStockNotify object. Button
 * clicks and public methods read runningState to decide what to do, and the MState dependency
 * property carries the state that bindings can observe.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.IO.Ports;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Threading;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.ReminderManage;
using AutoWeighingSystem.Business.Alarm;
using AutoScale.BLL.AWS;
using System.Collections.Generic;
using AutoScale.Model.AWS;
using AutoScale.Common;
using Common;
using AutoWeighingSystem.Business.FormulaManage;
using DeviceService;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest.xaml 的交互逻辑
    /// </summary>
    public partial class MasterTest : UserControl
    {
        /// <summary>
        /// Registered under the name "MState" with IDLE as the default; the change callback copies
        /// each new value into the control's MState member, so a value set through the property
        /// system also lands on that member.
        /// </summary>
        public static readonly DependencyProperty xStateMachine =
             DependencyProperty.Register("MState", typeof(RunningState),
             typeof(MasterTest), new PropertyMetadata(RunningState.IDLE, (p, args) =>
             {
                 MasterTest source = (MasterTest)p;
                 source.MState = (RunningState)args.NewValue;
             }));

        #region 界面布局
        /// <summary>
        /// 创建界面元素
        /// </summary>
        public void InitializeComponent()
        {
            SizeChanged += new SizeChangedEventHandler(UserControl_SizeChanged);
            Unloaded += new RoutedEventHandler(UserControl_Unloaded);

            LayoutBody = new Grid();
            LayoutBody.ColumnDefinitions.Add(new ColumnDefinition());
            LayoutBody.ColumnDefinitions.Add(new ColumnDefinition());

            btnStart = new Button();
            btnStart.Click += new RoutedEventHandler(btnStart_Click);
            Grid.SetColumn(btnStart, 0);
            LayoutBody.Children.Add(btnStart);

            btnManual = new Button();
            btnManual.Content = "AUTO/MANUAL";
            btnManual.Click += new RoutedEventHandler(btnManual_Click);
            Grid.SetColumn(btnManual, 1);
            LayoutBody.Children.Add(btnManual);

            Content = LayoutBody;
        }
        #endregion

        #region 数据采集
        #region 数据采集完成后触发事件，采集数据入库
        /// <summary>
        /// 数据采集完成后，向数据库写入：状态、料斗系列号、物料编码、用户名、班组号、工单号等
        /// </summary>
        /// <param name="listDataCollectionModels"></param>
        private void masterDc_DataCollectionComplete(List<DataCollectionModel> listDataCollectionModels)
        {
            try
            {
                // Same guard as the recheck save: no worker for an empty batch.
                if (listDataCollectionModels.Count > 0)
                {
                    using (BackgroundWorker bkMasterDataCollection = new BackgroundWorker())
                    {
                        bkMasterDataCollection.DoWork += new DoWorkEventHandler((send, args) =>
                            {
                                // Runs on a background thread, so the UI stays responsive while
                                // the batch is written to the database.
                                b_WeighingRecord.AddDataCollection(listDataCollectionModels);
                            });
                        bkMasterDataCollection.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            if (args.Error != null)
                            {
                                Log.GetIns().WriteErrorLog(args.Error, Log.LogType.Log_ThreadException);
                            }
                            bkMasterDataCollection.Dispose();
                        });
                        bkMasterDataCollection.RunWorkerAsync();
                    }
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Log_StationException);
            }
        }
        #endregion
        #region 保存结束状态时的数据
        /// <summary>
        /// 保存数据采集的模型
        /// </summary>
        /// <param name="listDataCollectionModels">数据列表</param>
        private void RealTimeDataCollection(List<DataCollectionModel> listDataCollectionModels)
        {
            try
            {
                // The Count check also guarantees that index 0 exists for the assignment below.
                if (listDataCollectionModels.Count > 0)
                {
                    using (BackgroundWorker bkRealTimeDataCollection = new BackgroundWorker())
                    {
                        bkRealTimeDataCollection.DoWork += new DoWorkEventHandler((send, args) =>
                            {
                                // The whole list and its first entry are published together;
                                // readers of RealTimeValue take the first record as the current
                                // one.
                                RealTimeValue.DataCollectionList = listDataCollectionModels;
                                // Both assignments run on the worker thread, not the UI thread.
                                RealTimeValue.DataCollection = listDataCollectionModels[0];
                            });
                        bkRealTimeDataCollection.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                        {
                            bkRealTimeDataCollection.Dispose();
                        });
                        bkRealTimeDataCollection.RunWorkerAsync();
                    }
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Log_StationException);
            }
        }

        /// <summary>
        /// 保存数据采集的模型
        /// </summary>
        /// <param name="dataCollectionModel">数据</param>
        private void RealTimeDataCollection(DataCollectionModel dataCollectionModel)
        {
            try
            {
                // Unlike the list overload there is no guard, so a null model is stored as the
                // current value.
                using (BackgroundWorker bkRealTimeDataCollection = new BackgroundWorker())
                {
                    bkRealTimeDataCollection.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            RealTimeValue.DataCollection = dataCollectionModel;
                        });
                    bkRealTimeDataCollection.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                    {
                        bkRealTimeDataCollection.Dispose();
                    });
                    bkRealTimeDataCollection.RunWorkerAsync();
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Log_StationException);
            }
        }

        #endregion
        #endregion
        #region 物料库存
        /// <summary>
        /// 读取料桶库存
        /// </summary>
        private void GetMaterialStock()
        {
            try
            {
                using (BackgroundWorker bkGetMaterialStock = new BackgroundWorker())
                {
                    bkGetMaterialStock.DoWork += new DoWorkEventHandler((send, args) =>
                        {
                            try
                            {
                                // The shared notify object is disposed before it is filled again
                                // on this background thread.
                                RealTimeValue.materialStockNotify.Dispose();
                                DataSet dsMaterialStock = b_MaterialAndTanks.GetMaterialStock();
                                // Rows map by position to bucket slots 1 to 3; rows past the third
                                // are ignored, and with fewer rows the later slots are not
                                // assigned.
                                for (int n = 0; n < dsMaterialStock.Tables[0].Rows.Count; n++)
                                {
                                    switch (n)
                                    {
                                        case 0:
                                            RealTimeValue.materialStockNotify.BucketNo1 = dsMaterialStock.Tables[0].Rows[n]["BucketNo"].ToString();
                                            // Parsing and reformatting normalises the text, for
                                            // example "12.50" becomes "12.5"; non-numeric text
                                            // throws FormatException, which the inner catch logs,
                                            // and slots filled before that row keep their new
                                            // values.
                                            RealTimeValue.materialStockNotify.MaterialStock1 = double.Parse(dsMaterialStock.Tables[0].Rows[n]["MaterialStock"].ToString()).ToString();
                                            break;
                                        case 1:
                                            RealTimeValue.materialStockNotify.BucketNo2 = dsMaterialStock.Tables[0].Rows[n]["BucketNo"].ToString();
                                            RealTimeValue.materialStockNotify.MaterialStock2 = double.Parse(dsMaterialStock.Tables[0].Rows[n]["MaterialStock"].ToString()).ToString();
                                            break;
                                        case 2:
                                            RealTimeValue.materialStockNotify.BucketNo3 = dsMaterialStock.Tables[0].Rows[n]["BucketNo"].ToString();
                                            RealTimeValue.materialStockNotify.MaterialStock3 = double.Parse(dsMaterialStock.Tables[0].Rows[n]["MaterialStock"].ToString()).ToString();
                                            break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors on the worker thread are logged as thread exceptions,
                                // apart from station exceptions raised on the UI side.
                                Log.GetIns().WriteErrorLog(ex, Log.LogType.Log_ThreadException);
                            }
                        });
                    bkGetMaterialStock.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                    {
                        bkGetMaterialStock.Dispose();
                    });
                    bkGetMaterialStock.RunWorkerAsync();
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Log_StationException);
            }
        }
        #endregion
        #region 系统就绪
        /// <summary>
        /// 系统就绪
        /// </summary>
        public void SystemRun()
        {
            ///自动系统就绪打开,一直到执行计划之前循环执行，等待合成系统通知
            SystemReadyON();
        }
        #endregion
        #region 系统复位
        /// <summary>
        /// 系统复位
        /// </summary>
        public void SystemReset()
        {
            //当系统出错时，不能按复位按钮进行复位
            if (runningState == RunningState.Error)
            {
                // An Error state blocks reset, so the station has to leave Error some other way
                // before this method does anything.
                return;
            }
            
            try
            {
                using (BackgroundWorker bkSystemReset = new BackgroundWorker())
                {
                    bkSystemReset.DoWork += new DoWorkEventHandler((send, args) =>
                    {
                        // ResetBool runs before SystemResetOFF, both on the worker thread, so
                        // neither call blocks the UI.
                        ResetBool();
                        SystemResetOFF();
                    });
                    bkSystemReset.RunWorkerCompleted += new RunWorkerCompletedEventHandler((send, args) =>
                    {
                        bkSystemReset.Dispose();
                    });
                    bkSystemReset.RunWorkerAsync();
                }
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Log_StationException);
            }
        }
        #endregion
        #region 自动手动切换
        /// <summary>
        /// 手动自动切换 
        /// </summary>
        public void AutoManual()
        {
            try
            {
                // Only IDLE and MANUAL lead to a write; in any other state the call does nothing.
                if (runningState == RunningState.IDLE)
                {
                    // The two arrays mirror each other, so each of the two states writes the
                    // reverse pair.
                    AutoManualWrite(new string[] { "0", "1" });
                }
                else if (runningState == RunningState.MANUAL)
                {
                    AutoManualWrite(new string[] { "1", "0" });
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Log_StationException);
            }
        }
        #endregion
        #region 操作区变化事件
        #region 窗口大小变化
        /// <summary>
        /// 窗体大小变化时，改变界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every resize rescales the button fonts from the new height.
            initUI(e.NewSize);
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="s"></param>
        private void initUI(Size s)
        {
            try
            {
                double width = s.Width;
                double height = s.Height;

                // A zero or negative size, which a control can report before layout or while
                // collapsed, leaves the fonts unchanged.
                if (width <= 0 || height <= 0)
                    return;
                // The font size follows the control height, for example a height of 100 gives a
                // font size of 40.
                btnStart.FontSize = height / (double)2.5;
                btnManual.FontSize = height / (double)2.5;
            }
            catch (Exception exs)
            {
                Log.GetIns().WriteErrorLog(exs, Log.LogType.Log_StationException);
            }
        }
        #endregion

        #region 窗口销毁
        /// <summary>
        /// 窗口销毁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 按下启动按钮
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // One button drives the whole cycle, and the current runningState decides whether it
            // starts, cancels, pauses or resumes.
            switch (runningState)
            {
                case RunningState.IDLE:
                    // The list is cleared first so that only orders just fetched for strLineNo
                    // decide whether the line may start.
                    listWorkOrders.Clear();
                    GetWorkOrder(strLineNo); 
                    // With no work order the click does nothing and the state stays IDLE.
                    if (listWorkOrders.Count > 0)
                    {
                        SystemRun();
                    }

                    break;
                case RunningState.Ready:
                    // Invoke runs synchronously, so MState is already IDLE before the reset
                    // starts.
                    btnStart.Dispatcher.Invoke(new Action(() =>
                    {
                        MState = RunningState.IDLE;
                    }));
                    // The reset itself runs in the background and returns at once.
                    SystemReset();
                    break;
                case RunningState.RUNNING:
                    // Pressing the button while running pauses the line, and pressing it again
                    // while paused resumes it.
                    PauseON();
                    break;
                case RunningState.Pause:
                    PauseOFF();
                    break;
                // Clicks are ignored in Error, which matches SystemReset refusing to run in that
                // state.
                case RunningState.Error:
                    break;
            }
        }
        #endregion

        #region 按下自动/手动切换
        private void btnManual_Click(object sender, RoutedEventArgs e)
        {
            AutoManual();
        }
        #endregion
        #endregion
    }
}
