/*
 * Shows a single weighing-tank panel with one weight string and three boolean flags: the bucket
 * arrow, the mixer arrow and the tank alarm. For each flag, the registered property forwards
 * changes through its callback to the CLR setter. The setter stores the value in a separate
 * attached Grade property and swaps the picture, and the getter reads that Grade property. On load
 * it picks the P or L tank picture and the mixer-arrow margin from Common.Mtd.MasterScaleType,
 * then reapplies an alarm that is already on. A left click opens the manual window only in manual
 * running state.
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
    /// Interaction logic for ucMasterScale_SP.xaml
    /// </summary>
    public partial class ucMasterScale_SP : System.Windows.Controls.UserControl
    {
        public ucMasterScale_SP()
        {
            InitializeComponent();
        }

        #region ucMasterScale1
        /// <summary>
        /// A plain wrapper with no change callback, so setting it swaps no picture.
        /// </summary>
        public string WeighingValue
        {
            get { return (string)GetValue(xWeighingValue); }
            set { SetValue(xWeighingValue, value); }
        }
        public static readonly DependencyProperty xWeighingValue =
            DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucMasterScale_SP));

        #region 称量斗箭头
        /// <summary>
        /// Backing store that ArrowToBucket reads and writes; the xArrowToBucket registration below
        /// only forwards its changes here.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 =
           DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucMasterScale_SP), new UIPropertyMetadata(false));

        /// <summary>
        /// True shows Arrow3g and false shows Arrow3w. The flag is stored first, so if building the
        /// picture throws, the empty catch keeps the old picture while the getter returns the new
        /// value.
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
                        bi = new BitmapImage(new Uri("../Images/Arrow3g.png", UriKind.Relative));
                        imgArrowToBucket.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow3w.png", UriKind.Relative));
                        imgArrowToBucket.Source = bi;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The callback casts the owner and runs the CLR setter, so a change here reaches Grade1
        /// and imgArrowToBucket.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket =
            DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucMasterScale_SP),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale_SP uc = (ucMasterScale_SP)p;
                uc.ArrowToBucket = (bool)args.NewValue;
            }));
        #endregion

        #region 下料至搅拌斗箭头
        public static readonly DependencyProperty GradeProperty2 =
           DependencyProperty.RegisterAttached("Grade2", typeof(bool), typeof(ucMasterScale_SP), new UIPropertyMetadata(false));

        /// <summary>
        /// Stored in Grade2, with the same scheme using the Arrow1g and Arrow1w pictures on
        /// imgArrowToMixer.
        /// </summary>
        public bool ArrowToMixer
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
                        bi = new BitmapImage(new Uri("../Images/Arrow1g.png", UriKind.Relative));
                        imgArrowToMixer.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri("../Images/Arrow1w.png", UriKind.Relative));
                        imgArrowToMixer.Source = bi;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Forwards each change to the CLR setter so Grade2 and the mixer arrow picture follow it.
        /// </summary>
        public static readonly DependencyProperty xArrowToMixer =
            DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucMasterScale_SP),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale_SP uc = (ucMasterScale_SP)p;
                uc.ArrowToMixer = (bool)args.NewValue;
            }));
        #endregion

        //称量斗报警
        public static readonly DependencyProperty GradeProperty4 =
           DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucMasterScale_SP), new UIPropertyMetadata(false));

        /// <summary>
        /// Error or normal tank picture by the flag, then P or L variant by MasterScaleType; only
        /// exactly "P" selects the P pictures.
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

        /// <summary>
        /// Forwards each change to the CLR setter so Grade4 and the tank picture follow it.
        /// </summary>
        public static readonly DependencyProperty xWeighingBucketAlarm =
            DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucMasterScale_SP),
            new PropertyMetadata(false, (DependencyObject p, DependencyPropertyChangedEventArgs args) =>
            {
                ucMasterScale_SP uc = (ucMasterScale_SP)p;
                uc.WeighingBucketAlarm = (bool)args.NewValue;
            }));
        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception in these steps is shown in a message box, and the rest of the layout
            // is skipped.
            try
            {
                BitmapImage bi;

                // Any value other than exactly "P" takes this branch; only "P" gets the P picture.
                if (Common.Mtd.MasterScaleType != "P")
                {
                    bi = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = bi;

                    // Left -35 with right 35 moves the mixer arrow 35 units to the left for the L
                    // layout.
                    imgArrowToMixer.Margin = new Thickness(-35, 0, 35, 0);
                }
                else
                {
                    bi = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = bi;

                    // Left 20 with right -20 moves the mixer arrow 20 units to the right for the P
                    // layout.
                    imgArrowToMixer.Margin = new Thickness(20, 0, -20, 0);
                }
                // The tank picture was just reset to the normal one. Re-running the setter while
                // the alarm is on restores the error picture; an alarm that is off keeps the
                // normal one.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click opens the manual window only in MANUAL running state, and ShowDialog blocks
            // until it closes. In any other state the click does nothing.
            if (AutoWeighingSystem.Business.Common.SystemClass.RealTimeValue.runningState == AutoWeighingSystem.Business.PropertyUI.RunningState.MANUAL)
            {
                ManualWindow mw = new ManualWindow("1");
                mw.ShowDialog();
            }
        }

    }
}
