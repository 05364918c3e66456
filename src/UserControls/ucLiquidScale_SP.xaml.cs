/*
 * Displays a liquid weighing scale with two string values (set point and weighed amount) and three
 * flags that swap the images for the bucket arrow, the mixer arrow and the tank alarm. Each flag
 * is registered twice. A public dependency property of the flag's name has a change callback that
 * calls the CLR setter. That setter stores the value in an attached Grade property and then swaps
 * the image. A left click on the weighing area opens a modal manual window, but only while the
 * running state is MANUAL.
 */
namespace AutoWeighingSystem.UserControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// ucLiquidScale_SP.xaml 的交互逻辑
    /// </summary>
    public partial class ucLiquidScale_SP : UserControl
    {
        #region Construct
        public ucLiquidScale_SP()
        {
            this.InitializeComponent();
        }
        #endregion Construct

        #region 依赖属性

        public string SettingValue
        {
            get
            {
                return (string)GetValue(xSettingValue);
            }
            set
            {
                SetValue(ucLiquidScale_SP.xSettingValue, value);
            }
        }

        public string WeighingValue
        {
            get
            {
                return (string)GetValue(xWeighingValue);
            }
            set
            {
                SetValue(ucLiquidScale_SP.xWeighingValue, value);
            }
        }

        public bool ArrowToBucket
        {
            get
            {
                return (bool)GetValue(GradeProperty1);
            }
            set
            {
                // Stores into the Grade1 attached property, which is also what the getter reads,
                // so a binding on ArrowToBucket reaches this setter only through the
                // xArrowToBucket change callback.
                SetValue(GradeProperty1, value);
                try
                {
                    // true selects Arrow8g.png and false Arrow8w.png, both relative URIs; if
                    // creating the image throws, the exception is dropped and the previous Source
                    // stays shown.
                    this.imgArrowToBucket.Source = value ? new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative)) : new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                }
                catch (Exception)
                {
                }
            }
        }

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
                    // Same swap as ArrowToBucket, applied to imgArrowToMixer, with the value kept
                    // in Grade3.
                    this.imgArrowToMixer.Source = value ? new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative)) : new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                }
                catch (Exception)
                {
                }
            }
        }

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
                    // true shows the error tank image and false the normal tank image; the value
                    // itself is kept in Grade4.
                    this.imgWeighingBucket.Source = value ? new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative)) : new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion 依赖属性

        #region 依赖属性定义

        public static readonly DependencyProperty xSettingValue = DependencyProperty.Register("SettingValue", typeof(string), typeof(ucLiquidScale_SP));
        public static readonly DependencyProperty xWeighingValue = DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucLiquidScale_SP));

        /// <summary>
        /// Backing store that the ArrowToBucket CLR property reads and writes; its default is
        /// false.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucLiquidScale_SP), new System.Windows.UIPropertyMetadata(false));
        /// <summary>
        /// Bindable ArrowToBucket; its callback forwards each new value to the CLR setter, and
        /// since callbacks fire only on change, no image is set here while the value stays at its
        /// default false.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket = DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucLiquidScale_SP),
                    new PropertyMetadata(false, (p, args) => { ucLiquidScale_SP aa = (ucLiquidScale_SP)p; aa.ArrowToBucket = (bool)args.NewValue; }));

        public static readonly DependencyProperty GradeProperty3 = DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucLiquidScale_SP), new System.Windows.UIPropertyMetadata(false));
        public static readonly DependencyProperty xArrowToMixer = DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucLiquidScale_SP),
                    new PropertyMetadata(false, (p, args) => { ucLiquidScale_SP aa = (ucLiquidScale_SP)p; aa.ArrowToMixer = (bool)args.NewValue; }));

        public static readonly DependencyProperty GradeProperty4 = DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucLiquidScale_SP), new System.Windows.UIPropertyMetadata(false));
        public static readonly DependencyProperty xWeighingBucketAlarm = DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucLiquidScale_SP),
                    new PropertyMetadata(false, (p, args) => { ucLiquidScale_SP aa = (ucLiquidScale_SP)p; aa.WeighingBucketAlarm = (bool)args.NewValue; }));

        #endregion 依赖属性定义

        #region 页面控件事件

        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any running state other than MANUAL returns without opening a window.
            if (AutoWeighingSystem.Business.Common.SystemClass.RealTimeValue.runningState != Business.PropertyUI.RunningState.MANUAL) return;

            // "3" is the value that ucManualInterfaceL1.UcLoad maps to the LiquidScale group and
            // LiquidRealTimeValue; ShowDialog blocks until the window closes.
            ManualWindow win = new ManualWindow("3");
            win.ShowDialog();
        }
        #endregion 页面控件事件
    }
}
