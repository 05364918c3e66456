/*
 * Shows the main-scale panel: four string properties carry the displayed values, and boolean flags
 * choose which arrow and tank pictures appear. Each boolean flag has two registrations. When the
 * registered property changes, its callback calls the CLR setter. The setter stores the value in a
 * separate attached Grade property and swaps the picture, and the getter reads that Grade
 * property. On load the panel picks P or L pictures and margins from Common.Mtd.MasterScaleType,
 * hides parts by MachineType and ScaleType, then reapplies any alarm already on.
 * ShowRelayTankValue switches readouts by user level.
 */
using AutoWeighingSystem.Business.PropertyUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// Interaction logic for ucMasterScale3.xaml， 主料显示界面。
    /// 上位机走向：L型小料折线，P型小料排列，主料保持不变
    /// </summary>
    public partial class ucMasterScale3 : System.Windows.Controls.UserControl
    {
        public ucMasterScale3()
        {
            // InitializeComponent builds the XAML tree, so the image, border and grid fields used
            // by the setters, Loaded and ShowRelayTankValue are only assigned after this call.
            InitializeComponent();
        }

        #region ucMasterScale3
        /// <summary>
        /// The four string properties here are plain wrappers with no change callback, so setting
        /// them swaps no picture and touches no element from this code.
        /// </summary>
        public string SettingValue
        {
            get { return (string)GetValue(xSettingValue); }
            set { SetValue(xSettingValue, value); }
        }
        public static readonly DependencyProperty xSettingValue =
            DependencyProperty.Register("SettingValue", typeof(string), typeof(ucMasterScale3));

        public string WeighingValue
        {
            get { return (string)GetValue(xWeighingValue); }
            set { SetValue(xWeighingValue, value); }
        }
        public static readonly DependencyProperty xWeighingValue =
            DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucMasterScale3));

        public string RelayWeighingValue
        {
            get { return (string)GetValue(xRelayWeighingValue); }
            set { SetValue(xRelayWeighingValue, value); }
        }
        public static readonly DependencyProperty xRelayWeighingValue =
            DependencyProperty.Register("RelayWeighingValue", typeof(string), typeof(ucMasterScale3));

        public string RecordedValue
        {
            get { return (string)GetValue(xRecordedValue); }
            set { SetValue(xRecordedValue, value); }
        }
        public static readonly DependencyProperty xRecordedValue =
            DependencyProperty.Register("RecordedValue", typeof(string), typeof(ucMasterScale3));

        #region 下料至称量斗箭头
        /// <summary>
        /// Backing store that ArrowToBucket actually reads and writes; the xArrowToBucket
        /// registration below only forwards its changes here through its callback.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 =
           DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucMasterScale3), new UIPropertyMetadata(false));

        /// <summary>
        /// True shows the Arrow8g picture and false shows Arrow8w. The value is stored before the
        /// picture is built, so if building it throws, the empty catch leaves the old picture while
        /// the getter already returns the new flag.
        /// </summary>
        public bool ArrowToBucket
        {
            get
            {
                return (bool)GetValue(GradeProperty1);
            }
            set
            {
                SetValue(GradeProperty1, value);
                try
                {
                    BitmapImage bi;
                    if (value)
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToBucket.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToBucket.Source = bi;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The callback casts the owner back to this control and runs the CLR setter with the new
        /// value, so a change here reaches both Grade1 and imgArrowToBucket.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket =
            DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucMasterScale3),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale3 uc = (ucMasterScale3)p;
                uc.ArrowToBucket = (bool)args.NewValue;
            }));
        #endregion

        #region 下料至中间斗箭头
        /// <summary>
        /// Backing store read and written by ArrowToMiddleBucket, fed by the xArrowToMiddleBucket
        /// callback below.
        /// </summary>
        public static readonly DependencyProperty GradeProperty2 =
           DependencyProperty.RegisterAttached("Grade2", typeof(bool), typeof(ucMasterScale3), new UIPropertyMetadata(false));

        /// <summary>
        /// Same scheme as ArrowToBucket with the same two arrow pictures, applied to
        /// imgArrowToMiddleBucket.
        /// </summary>
        public bool ArrowToMiddleBucket
        {
            get
            {
                return (bool)GetValue(GradeProperty2);
            }
            set
            {
                SetValue(GradeProperty2, value);
                try
                {
                    BitmapImage bi;
                    if (value)
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = bi;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Forwards each change to the CLR setter so Grade2 and the middle-bucket arrow picture
        /// follow it.
        /// </summary>
        public static readonly DependencyProperty xArrowToMiddleBucket =
            DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool), typeof(ucMasterScale3),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale3 uc = (ucMasterScale3)p;
                uc.ArrowToMiddleBucket = (bool)args.NewValue;
            }));
        #endregion

        #region 下料至搅拌斗箭头
        /// <summary>
        /// Backing store read and written by ArrowToMixer, fed by the xArrowToMixer callback below.
        /// </summary>
        public static readonly DependencyProperty GradeProperty3 =
           DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucMasterScale3), new UIPropertyMetadata(false));

        /// <summary>
        /// Same scheme again with the Arrow8 pictures, applied to imgArrowToMixer; Loaded may hide
        /// this image for a P scale with MachineType 0, and setting the flag does not make it
        /// visible.
        /// </summary>
        public bool ArrowToMixer
        {
            get
            {
                return (bool)GetValue(GradeProperty3);
            }
            set
            {
                SetValue(GradeProperty3, value);
                try
                {
                    BitmapImage bi;
                    if (value)
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToMixer.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToMixer.Source = bi;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Forwards each change to the CLR setter so Grade3 and the mixer arrow picture follow it.
        /// </summary>
        public static readonly DependencyProperty xArrowToMixer =
            DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucMasterScale3),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale3 uc = (ucMasterScale3)p;
                uc.ArrowToMixer = (bool)args.NewValue;
            }));
        #endregion

        #region //称量斗报警
        /// <summary>
        /// Backing store read and written by WeighingBucketAlarm, fed by the xWeighingBucketAlarm
        /// callback below.
        /// </summary>
        public static readonly DependencyProperty GradeProperty4 =
           DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucMasterScale3), new UIPropertyMetadata(false));

        /// <summary>
        /// Chooses error or normal weighing-tank picture by the flag, then the P or L variant by
        /// Common.Mtd.MasterScaleType. Only exactly "P" gets the P picture; an alarm on a scale
        /// typed "L", or any other value, shows WeighingTank_L_Error.
        /// </summary>
        public bool WeighingBucketAlarm
        {
            get
            {
                return (bool)GetValue(GradeProperty4);
            }
            set
            {
                SetValue(GradeProperty4, value);
                try
                {
                    BitmapImage bi;
                    if (value)
                    {
                        bi = Common.Mtd.MasterScaleType == "P" ? new BitmapImage(new Uri("../Images/WeighingTank_P_Error.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative));
                        imgWeighingBucket.Source = bi;
                    }
                    else
                    {
                        bi = Common.Mtd.MasterScaleType == "P" ? new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                        imgWeighingBucket.Source = bi;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static readonly DependencyProperty xWeighingBucketAlarm =
            DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucMasterScale3),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale3 uc = (ucMasterScale3)p;
                uc.WeighingBucketAlarm = (bool)args.NewValue;
            }));
        #endregion

        #region //中间斗报警
        /// <summary>
        /// This pair uses the unnumbered Grade registration as its backing store.
        /// </summary>
        public static readonly DependencyProperty GradeProperty =
           DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucMasterScale3), new UIPropertyMetadata(false));

        /// <summary>
        /// Same error-or-normal and P-or-L choice as WeighingBucketAlarm, using the RelayTank
        /// pictures on imgMiddlebucket.
        /// </summary>
        public bool MiddleBucketAlarm
        {
            get
            {
                return (bool)GetValue(GradeProperty);
            }
            set
            {
                SetValue(GradeProperty, value);
                try
                {
                    BitmapImage bi;
                    if (value)
                    {
                        bi = Common.Mtd.MasterScaleType == "P" ? new BitmapImage(new Uri("../Images/RelayTank_P_Error.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/RelayTank_L_Error.png", UriKind.Relative));
                        imgMiddlebucket.Source = bi;
                    }
                    else
                    {
                        bi = Common.Mtd.MasterScaleType == "P" ? new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                        imgMiddlebucket.Source = bi;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Forwards each change to the CLR setter so Grade and the middle tank picture follow it.
        /// </summary>
        public static readonly DependencyProperty xMiddleBucketAlarm =
            DependencyProperty.Register("MiddleBucketAlarm", typeof(bool), typeof(ucMasterScale3),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale3 uc = (ucMasterScale3)p;
                uc.MiddleBucketAlarm = (bool)args.NewValue;
            }));
        #endregion
        #endregion

        //初始化显示界面
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception in these layout steps is shown in a message box, and the steps after
            // it are skipped.
            try
            {
                BitmapImage bi;

                // Any type other than exactly "P" takes this branch and is laid out as L.
                if (Common.Mtd.MasterScaleType != "P")
                {
                    bi = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = bi;

                    //中间斗
                    bi = new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                    imgMiddlebucket.Source = bi;

                    // The L layout keeps both arrows unshifted sideways, with 5 units above and
                    // below.
                    imgArrowToMiddleBucket.Margin = new Thickness(0, 5, 0, 5);
                    imgArrowToMixer.Margin = new Thickness(0, 5, 0, 5);

                    //两秤互补，隐藏第二页重量数据
                    if (Common.Mtd.MachineType == 0)
                    {
                        vbv1.Visibility = System.Windows.Visibility.Hidden;
                        bd1v1.Visibility = System.Windows.Visibility.Hidden;
                        bd2v1.Visibility = System.Windows.Visibility.Hidden;

                        vbv2.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    bi = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = bi;

                    //中间斗
                    bi = new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                    imgMiddlebucket.Source = bi;

                    // Left 30 with right -30 shifts both arrows 30 units to the right, while
                    // keeping the same 5 units above and below as the L layout.
                    imgArrowToMiddleBucket.Margin = new Thickness(30, 5, -30, 5);
                    imgArrowToMixer.Margin = new Thickness(30, 5, -30, 5);

                    //两秤互补，隐藏第二页重量数据
                    if (Common.Mtd.MachineType == 0)
                    {
                        // In the P layout with MachineType 0, the middle tank and its arrow to the
                        // mixer are hidden as well, on top of the same four elements the L branch
                        // hides.
                        imgMiddlebucket.Visibility = System.Windows.Visibility.Hidden;

                        imgArrowToMixer.Visibility = System.Windows.Visibility.Hidden;

                        vbv1.Visibility = System.Windows.Visibility.Hidden;

                        bd1v1.Visibility = System.Windows.Visibility.Hidden;
                        bd2v1.Visibility = System.Windows.Visibility.Hidden;

                        vbv2.Visibility = System.Windows.Visibility.Hidden;
                    }
                }

                //若没有称量斗（表示L秤未启动），调整标志出外框高度
                if (Common.Mtd.ScaleType.IndexOf("L") < 0)
                {
                    //P型没有L设备，故将此所在列第6行填满
                    MainGrid.RowDefinitions[5].Height = new GridLength(3, GridUnitType.Star);

                    // Rows 7 through 11 get zero star height so they take no space. For example,
                    // ScaleType "P" gives IndexOf -1 and collapses them, while "LP" gives 0 and
                    // leaves the rows alone.
                    MainGrid.RowDefinitions[7].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[8].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[9].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[10].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[11].Height = new GridLength(0, GridUnitType.Star);
                }
                // The branches above have just replaced both tank pictures with normal ones.
                // Re-running each setter while its alarm is already on puts the error picture
                // back; an alarm that is off keeps the normal picture.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
                if (MiddleBucketAlarm) MiddleBucketAlarm = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click opens the manual window only in MANUAL running state, and ShowDialog blocks
            // here until that window closes. In any other state the click does nothing.
            if (AutoWeighingSystem.Business.Common.SystemClass.RealTimeValue.runningState == AutoWeighingSystem.Business.PropertyUI.RunningState.MANUAL)
            {
                ManualWindow mw = new ManualWindow("1");
                mw.ShowDialog();
            }
        }

        /// <summary>
        /// 显示传递重量
        /// </summary>
        public void ShowRelayTankValue()
        {
            try
            {
                if (Common.Mtd.UserLevel < 9)
                {
                    // Below level 9 the second set of readouts is shown instead of the first. vbv1
                    // is collapsed, which also frees its layout space, while the first-set borders
                    // and text are only hidden and keep theirs.
                    vbv1.Visibility = System.Windows.Visibility.Collapsed;
                    bd1v1.Visibility = System.Windows.Visibility.Hidden;
                    bd2v1.Visibility = System.Windows.Visibility.Hidden;

                    tbv1.Visibility = System.Windows.Visibility.Hidden;

                    bd1v2.Visibility = System.Windows.Visibility.Visible;
                    bd2v2.Visibility = System.Windows.Visibility.Visible;

                    tbv2.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Level 9 and above shows the first-set borders and text, but leaves vbv1 and
                    // the second set as earlier calls or Loaded left them.
                    bd1v1.Visibility = System.Windows.Visibility.Visible;
                    bd2v1.Visibility = System.Windows.Visibility.Visible;

                    tbv1.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        
    }
}
