/*
 * Runs the main menu bar of the weighing application. Each menu handler opens a modal form. For
 * forms that change the login, work order, tanks or parameters, the handler passes the change to
 * the host through AfterMenuClick, tagged with a string code. MenuLoad reads each item's access
 * level from the database into its Tag, enables items against Common.Mtd.UserLevel and removes
 * report items the machine setup does not use. Login and logout run the rights check again.
 * Choosing a language merges a resource dictionary and raises ChangeLang, while the Loaded handler
 * ticks the current language and shows the build version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// ucMenu.xaml 的互動邏輯
    /// </summary>
    public partial class ucMenu : UserControl
    {
        /// <summary>
        /// Signature shared by both events: MenuCode names what changed and obj carries the
        /// payload, which is a WorkOrderModel, a parameter string or null.
        /// </summary>
        public delegate void ParamEventArgs(string MenuCode, object obj);
        /// <summary>
        /// Raised with the codes UserLogin, WoBatchChanged, StartPacking, TankNoChanged and
        /// WorkingParameterChanged. Every raise checks for subscribers first, so the host may leave
        /// it unhandled.
        /// </summary>
        public event ParamEventArgs AfterMenuClick;
        /// <summary>
        /// Raised with an empty code and null after a language switch, so the host can reload its
        /// text from the new resources.
        /// </summary>
        public event ParamEventArgs ChangeLang;
        public ucMenu()
        {
            InitializeComponent();
        }

        #region ===選單按鈕事件處理===
        /// <summary>
        /// 物料資料開啟對話框
        /// </summary>
        private void mMaterials_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the form closes, and its result is not read here or in the
            // other handlers.
            Forms.frm_Materials frm = new Forms.frm_Materials();
            frm.ShowDialog();            
        }

        /// <summary>
        /// 物料與料槽開啟對話框
        /// </summary>
        private void mMaterialAndBucket_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_MaterialAndTanks frm = new Forms.frm_MaterialAndTanks();
            frm.ShowDialog();
        }

        /// <summary>
        /// 配方資料開啟對話框
        /// </summary>
        private void mFormula_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_Formula frm = new Forms.frm_Formula();
            frm.ShowDialog();
        }

        /// <summary>
        /// 登入對話框
        /// </summary>
        private void mLogin_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_UserLogin frm = new Forms.frm_UserLogin();
            // Rights are rebound before the host is notified, so the menus already match the new
            // UserLevel when the host reacts to UserLogin.
            frm.AfterLogin += delegate()
            {
                this.bindUserRights();
                if (this.AfterMenuClick != null) this.AfterMenuClick("UserLogin", null);
            };
            frm.ShowDialog();
        }

        /// <summary>
        /// 登出
        /// </summary>
        private void mLogout_Click(object sender, RoutedEventArgs e)
        {
            // At level 0, only items whose stored level is 0 stay enabled. This includes items
            // with no database row, because GetMenuTag defaults them to 0.
            AutoWeighingSystem.Common.Mtd.UserLevel = 0;
            AutoWeighingSystem.Common.Mtd.UserName = string.Empty;
            this.bindUserRights();
            if (this.AfterMenuClick != null) this.AfterMenuClick("UserLogin", null);
        }

        /// <summary>
        /// 結束
        /// </summary>
        private void mExit_Click(object sender, RoutedEventArgs e)
        {
            //手動模式下，不允許結束程式運作。
            if ((Business.Common.SystemClass.RealTimeValue.runningState != Business.PropertyUI.RunningState.MANUAL)
                && (Business.Common.SystemClass.RealTimeValue.runningState != Business.PropertyUI.RunningState.Error))
            {
                // Reached when the running state is neither MANUAL nor Error. Exit is refused with
                // message W007, so shutdown is offered only in those two states.
                MessageBox.Show(System.Windows.Application.Current.FindResource("W007").ToString());
                return;
            }
            //是否要關閉程式
            MessageBoxResult mResult = MessageBox.Show(System.Windows.Application.Current.FindResource("W008").ToString() + "?",
                 System.Windows.Application.Current.FindResource("W006").ToString(),
                 MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (mResult == MessageBoxResult.No)
            {
                return;
            }
            // Ends the whole application, not just the window that hosts this control.
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// 原料條碼集中管理對話框
        /// </summary>
        private void mBarcode_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_MaterialBarcode frm = new Forms.frm_MaterialBarcode();
            frm.ShowDialog();
        }

        /// <summary>
        /// 料槽調整對話框
        /// </summary>
        private void mBucketStock_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_BucketStockAdjust frm = new Forms.frm_BucketStockAdjust();
            frm.ShowDialog();
        }

        /// <summary>
        /// 料槽入料對話框
        /// </summary>
        private void mBucketStockAdd_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_TankStorageAdd frm = new Forms.frm_TankStorageAdd();
            frm.ShowDialog();
        }

        /// <summary>
        /// 生產工單開啟對話框
        /// </summary>
        private void mWorkOrder_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_WorkOrder frm = new Forms.frm_WorkOrder();
            // The work order form reports batch changes and the start of packing through its own
            // events. Both are relayed with the WorkOrderModel as payload, so the host does not
            // need a reference to the form.
            frm.ChangeTargetBatch += delegate(AutoScale.Model.WorkOrderModel w)
            {
                if (this.AfterMenuClick != null) this.AfterMenuClick("WoBatchChanged", w);
            };
            frm.StartPacking += delegate(AutoScale.Model.WorkOrderModel w)
            {
                if (this.AfterMenuClick != null) this.AfterMenuClick("StartPacking", w);
            };

            frm.ShowDialog();
        }

        /// <summary>
        /// 生產工單結案
        /// </summary>
        private void mFinishWorkOrder_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 多槽服務配置對話框
        /// </summary>
        private void mMultiTankChoice_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_MultiTankChoice frm = new Forms.frm_MultiTankChoice();
            frm.AfterModify += delegate()
            {
                if (this.AfterMenuClick != null) this.AfterMenuClick("TankNoChanged", null);
            };
            frm.ShowDialog();
        }

        /// <summary>
        /// 現場動態參數修改對話框
        /// </summary>
        private void mWorkingParameterModify_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_WorkingParameterModify frm = new Forms.frm_WorkingParameterModify();
            // The string from the form is passed to the host unchanged as the payload of
            // WorkingParameterChanged.
            frm.AfterModify += delegate(string s)
            {
                if (this.AfterMenuClick != null) this.AfterMenuClick("WorkingParameterChanged", s);
            };
            frm.ShowDialog();
        }

        /// <summary>
        /// 稱重資料紀錄
        /// </summary>
        private void mWeighingRecord_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_Rpt_WeighingRecord frm = new Forms.frm_Rpt_WeighingRecord();
            frm.ShowDialog();
        }
        /// <summary>         
        /// 解散称重报表
        /// </summary>
        private void mFractionalWeighingRecord_Click(object sender, RoutedEventArgs e)
        {
            AutoWeighingSystem.Forms.frm_Rpt_FractionalWeighingRecord Rpd = new AutoWeighingSystem.Forms.frm_Rpt_FractionalWeighingRecord();
            Rpd.ShowDialog();        
        }


        /// <summary>
        /// 錯誤資料紀錄
        /// </summary>
        private void mErrorRecord_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_Rpt_ErrorLog frm = new Forms.frm_Rpt_ErrorLog();
            frm.ShowDialog();
        }

        /// <summary>
        /// 稱重檢查紀錄
        /// </summary>
        private void mWeighingRecheckRecord_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_Rpt_WeighingRecheckRecord frm = new Forms.frm_Rpt_WeighingRecheckRecord();
            frm.ShowDialog();
        }

        /// <summary>
        /// 料槽調整記錄
        /// </summary>
        private void mBucketStockAdjustRecord_Click(object sender, RoutedEventArgs e)
        {
             
        }

        /// <summary>
        /// 稱重條碼彙整
        /// </summary>
        private void mWeighingBarcode_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 稱重收支存
        /// </summary>
        private void mInventory_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// 稱重曲線
        /// </summary>
        private void mBatchCurveGraph_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_BatchCurveGraph frm = new Forms.frm_BatchCurveGraph();
            frm.ShowDialog();
        }

        /// <summary>
        /// 原料消耗統計表
        /// </summary>
        private void mMaterialConsumption_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_Rpt_MaterialConsumption frm = new Forms.frm_Rpt_MaterialConsumption();
            frm.ShowDialog();
        }

        /// <summary>
        /// 原料用量盤存
        /// </summary>
        private void mMaterialStoring_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_Rpt_MaterialStoring frm = new Forms.frm_Rpt_MaterialStoring();
            frm.ShowDialog();
        }

        /// <summary>
        /// 稱重參數設置
        /// </summary>
        private void mWeighingParaConf_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_SystemConfig frm = new Forms.frm_SystemConfig();
            frm.ShowDialog();
        }

        /// <summary>
        /// 冲洗参数设置
        /// </summary>
        private void mBlowdownParaConf_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_SystemConfig2 frm = new Forms.frm_SystemConfig2();
            frm.ShowDialog();
        }

        /// <summary>
        /// 工廠參數設置
        /// </summary>
        private void mFactoryParaConf_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_FactoryConfig frm = new Forms.frm_FactoryConfig();
            frm.ShowDialog();
        }

        /// <summary>
        /// 變更密碼
        /// </summary>
        private void mPassword_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_ChangePassword frm = new Forms.frm_ChangePassword();
            frm.ShowDialog();
        }
        private void mLangCN_Click(object sender, RoutedEventArgs e)
        {            
            // Every language item shares this handler and carries its resource suffix in Tag, so
            // the clicked item is read from sender.
            AutoWeighingSystem.Common.Mtd.Language = ((MenuItem)sender).Tag.ToString();
            // Ticks only the item whose Tag matches the chosen language, so the items act like
            // radio choices.
            foreach (System.Windows.Controls.MenuItem mLang in this.mLanguage.Items)
            {
                mLang.IsChecked = false;
                mLang.IsChecked = (mLang.Tag.ToString() == AutoWeighingSystem.Common.Mtd.Language)? true :false;
            }
            // A Tag of en gives Resources/Resources.en.xaml, resolved relative to the application.
            string resourceFileName = string.Format("Resources/Resources.{0}.xaml", AutoWeighingSystem.Common.Mtd.Language);
            // A merged dictionary added later overrides earlier ones for the same keys, so
            // FindResource lookups now return the new language's strings.
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(new System.Windows.ResourceDictionary() { Source = new Uri(resourceFileName, UriKind.RelativeOrAbsolute) });
            //語系改變後，重新讀取畫面
            if (this.ChangeLang != null) this.ChangeLang("", null);
        }

        /// <summary>
        /// 料槽與料槽通道對應
        /// </summary>
        private void mTanksAndChannel_Click(object sender, RoutedEventArgs e)
        {
            Forms.frm_TanksConfig frm = new Forms.frm_TanksConfig();
            frm.ShowDialog();
        }
        #endregion

        /// <summary>
        /// 首次讀取
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only sets the tick marks. The resources for Common.Mtd.Language are not merged here.
            foreach (System.Windows.Controls.MenuItem mLang in this.mLanguage.Items)
            {
                mLang.IsChecked = (mLang.Tag.ToString() == AutoWeighingSystem.Common.Mtd.Language) ? true : false;
            }
            //显示版本号
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            // Read only to append the company name to the version label.
            System.Reflection.AssemblyCompanyAttribute aca = (System.Reflection.AssemblyCompanyAttribute)System.Reflection.AssemblyCompanyAttribute.GetCustomAttribute(myAssembly, typeof(System.Reflection.AssemblyCompanyAttribute));

            this.AppVer.Text = string.Format("Ver. {0}[{1}] {2}", myAssembly.GetName().Version.ToString(), System.IO.File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd"), aca.Company == "Microsoft" ? string.Empty : aca.Company);
        }

        /// <summary>
        /// 繪製選單與方式
        /// </summary>
        public void MenuLoad()
        {
            //綁定選單權限等級
            this.bindMenuLevel();            
            // Must run after bindMenuLevel, which fills the Tag values this check parses. The
            // removals below test Contains first, so calling MenuLoad again does no harm. For
            // example, MachineType 2 drops the fractional weighing report but keeps the recheck
            // report, which needs a type above 1.
            this.bindUserRights();

            //動態修剪選單
            //機型不為色母混合機，不顯示分量稱重記錄
            if (Common.Mtd.MachineType != 3 &&
                this.MRpt.Items.Contains(this.mFractionalWeighingRecord))
                this.MRpt.Items.Remove(this.mFractionalWeighingRecord);
            //非自動模式，不顯示生產曲線
            if (Common.Mtd.UseAutomaticControl == false &&
                this.MRpt.Items.Contains(this.mBatchCurveGraph))
                this.MRpt.Items.Remove(this.mBatchCurveGraph);
            //機型不為砂石、水泥機，不顯示稱重檢查記錄                
            if (Common.Mtd.MachineType <= 1&&
                   this.MRpt.Items.Contains(this.mWeighingRecheckRecord))
                this.MRpt.Items.Remove(this.mWeighingRecheckRecord);
        }

        #region ===依權限調整畫面===
        /// <summary>
        /// 依權限調整畫面
        /// </summary>
        private void bindUserRights()
        {
            // A Tag that int.Parse rejects lands in the catch. The message is shown, and the items
            // after it keep their previous state.
            try
            {
                //有設定權限(Tag) > 當前使用者權限 => UI不可使用 ; 反之表示可以使用
                foreach (System.Windows.Controls.MenuItem mRL1 in this.mRoot.Items)
                {
                    // A top-level item without a Tag ends the whole pass, so the items after it
                    // keep their previous enabled state.
                    if (mRL1.Tag == null) return;
                    // An item is enabled when its stored level is at most the user's. With Tag 3,
                    // UserLevel 2 disables it and UserLevel 3 enables it. A disabled top-level
                    // menu cannot be opened, whatever its children's results.
                    mRL1.IsEnabled = int.Parse(mRL1.Tag.ToString()) <= Common.Mtd.UserLevel;
                    foreach (object o in mRL1.Items)
                    {
                        // Separators and other children that are not exactly MenuItem are skipped,
                        // since the type test is exact rather than is-a.
                        if (o.GetType() != typeof(System.Windows.Controls.MenuItem)) continue;
                        MenuItem mRL2 = (MenuItem)o;
                        mRL2.IsEnabled = int.Parse(mRL2.Tag.ToString()) <= Common.Mtd.UserLevel;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 從資料庫裡面取得權限清單
        /// </summary>
        private void bindMenuLevel()
        {
            try
            {
                AutoScale.BLL.AWS.B_MainForm bll = new AutoScale.BLL.AWS.B_MainForm();
                // Expected to return rows with MenuName and LevelID columns, which are matched
                // against each item's Name.
                DataTable dt = bll.GetMenuLevel();
                // One view is reused for every lookup, and GetMenuTag rewrites its RowFilter on
                // each call.
                DataView dv = new DataView(dt);

                // Only two levels are walked: the top-level menus and their direct items. Deeper
                // submenu items get no Tag.
                foreach (System.Windows.Controls.MenuItem mRL1 in this.mRoot.Items)
                {
                    mRL1.Tag = this.GetMenuTag(dv, mRL1.Name);
                    foreach (object o in mRL1.Items)
                    {
                        if (o.GetType() != typeof(System.Windows.Controls.MenuItem)) continue;
                        MenuItem mRL2 = (MenuItem)o;
                        mRL2.Tag = this.GetMenuTag(dv, mRL2.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private string GetMenuTag(DataView dv, string MenuName)
        {
            // Level used when no row matches or the filter throws, which leaves the item open to
            // every user level of 0 or more.
            string sReturn = "0";
            try
            {
                // Doubling single quotes keeps a name that contains an apostrophe inside the
                // filter literal, so a'b becomes MenuName='a''b'.
                dv.RowFilter = "MenuName='" + (MenuName ?? string.Empty).Replace("'", "''") + "'";
                // If several rows share a name, only the first matching row is used.
                if (dv.Count > 0) sReturn = dv[0]["LevelID"].ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return sReturn;
        }
        #endregion
    }
}
