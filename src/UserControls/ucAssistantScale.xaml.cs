/*
 * Draws a weighing station made of two text readings, three feed arrows and two tank images, where
 * each bool state swaps the PNG shown on a named Image element. Every bool state has two
 * registrations. Bindings write to a public dependency property, whose change callback passes the
 * new value to the CLR property. The CLR setter then stores it in a separate attached property,
 * which the getter reads back. Tank images come in a P or an L variant chosen by
 * Common.Mtd.AssistantScaleType. The Loaded handler sets the base variant first and then
 * re-applies any alarm already set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AutoWeighingSystem.Business.Common;
using System.Windows.Media.Imaging;
using AutoWeighingSystem.Business.PropertyUI;
using Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// ucAssistantScale.xaml 的交互逻辑
    /// </summary>
    public partial class ucAssistantScale : UserControl
    {


        #region "依赖属性"
        /// <summary>
        /// Plain string property with a null default and no change callback, so setting it only
        /// changes the stored value.
        /// </summary>
        public static readonly DependencyProperty xWeighingValue = DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucAssistantScale), new PropertyMetadata(null));
        public string WeighingValue
        {
            get
            {
                return (string)GetValue(xWeighingValue);
            }
            set
            {
                SetValue(xWeighingValue, value);
            }
        }

        /// <summary>
        /// Same shape as WeighingValue: null default, no callback.
        /// </summary>
        public static readonly DependencyProperty xRelayWeighingValue = DependencyProperty.Register("RelayWeighingValue", typeof(string), typeof(ucAssistantScale), new PropertyMetadata(null));
        public string RelayWeighingValue
        {
            get
            {
                return (string)GetValue(xRelayWeighingValue);
            }
            set
            {
                SetValue(xRelayWeighingValue, value);
            }
        }

        /// <summary>
        /// ArrowToBucket reads and writes this value, not xArrowToBucket. The two match after a
        /// binding change, because the callback goes through the setter. They drift apart when the
        /// CLR property is set directly, since xArrowToBucket is then left unchanged.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = 
     DependencyProperty.RegisterAttached("Grade1",
        typeof(bool), typeof(ucAssistantScale),
        new UIPropertyMetadata(false));
        /// <summary>
        /// Runs only when xArrowToBucket actually changes value, for example when a binding goes
        /// from false to true. A binding that stays at the default false never calls it, so the
        /// setter's image swap does not run.
        /// </summary>
        static PropertyChangedCallback fbc = (p, args) =>
        {
            ucAssistantScale _p = (ucAssistantScale)p;
            _p.ArrowToBucket = (bool)args.NewValue;
        };
        /// <summary>
        /// Bindings and styles target the registered name "ArrowToBucket". The value reaches the
        /// image only through the fbc callback.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket =
    DependencyProperty.Register("ArrowToBucket", typeof(bool),
        typeof(ucAssistantScale), new PropertyMetadata(false, fbc));

        /// <summary>
        /// 称量箱进料箭头
        /// </summary>
        public bool ArrowToBucket
        {
            get
            {
                // Returns the value last stored by the setter below.
                return (bool)GetValue(GradeProperty1);
            }
            set
            {
                // The value is stored before the image swap, so the getter reports the new state
                // even if building the image throws.
                SetValue(GradeProperty1, value);
                try
                {
                    // True shows the g arrow image and false shows the w one, both on
                    // imgArrowToBucket. Any exception while creating or assigning the image is
                    // discarded, and the previous Source stays.
                    if (value)
                    {
                        BitmapImage img = new BitmapImage(new Uri("../Images/Arrow4g.png", UriKind.Relative));
                        imgArrowToBucket.Source = img;
                    }
                    else
                    {
                        BitmapImage img = new BitmapImage(new Uri("../Images/Arrow4w.png", UriKind.Relative));
                        imgArrowToBucket.Source = img;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Backing value for ArrowToMiddleBucket, in the same two-property pattern as
        /// GradeProperty1 and xArrowToBucket.
        /// </summary>
        public static readonly DependencyProperty GradeProperty2 =
 DependencyProperty.RegisterAttached("Grade2",
    typeof(bool), typeof(ucAssistantScale),
    new UIPropertyMetadata(false));
        /// <summary>
        /// Forwards changes of xArrowToMiddleBucket to the setter, which updates
        /// imgArrowToMiddleBucket. It does not run while the bound value stays false.
        /// </summary>
        static PropertyChangedCallback fbd = (p, args) =>
        {
            ucAssistantScale _p = (ucAssistantScale)p;
            _p.ArrowToMiddleBucket = (bool)args.NewValue;
        };
        public static readonly DependencyProperty xArrowToMiddleBucket =
DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool),
    typeof(ucAssistantScale), new PropertyMetadata(false, fbd));

        /// <summary>
        /// 中转仓进料箭头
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
                    // Chooses between the Arrow1 g and w images. The horizontal offset of this
                    // image is set separately, once, in UserControl_Loaded.
                    if (value)
                    {
                        BitmapImage img = new BitmapImage(new Uri("../Images/Arrow1g.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = img;
                    }
                    else
                    {
                        BitmapImage img = new BitmapImage(new Uri("../Images/Arrow1w.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = img;
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Backing value for ArrowToMixer, read by its getter and written by its setter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty3 =
 DependencyProperty.RegisterAttached("Grade3",
    typeof(bool), typeof(ucAssistantScale),
    new UIPropertyMetadata(false));
        /// <summary>
        /// Forwards changes of xArrowToMixer to the setter so imgArrowToMixer follows the bound
        /// value.
        /// </summary>
        static PropertyChangedCallback fbe = (p, args) =>
        {
            ucAssistantScale _p = (ucAssistantScale)p;
            _p.ArrowToMixer = (bool)args.NewValue;
        };
        public static readonly DependencyProperty xArrowToMixer =
DependencyProperty.Register("ArrowToMixer", typeof(bool),
    typeof(ucAssistantScale), new PropertyMetadata(false, fbe));

        /// <summary>
        /// 搅拌机进料箭头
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
                    if (value)
                    {
                        BitmapImage img = new BitmapImage(new Uri("../Images/Arrow6g.png", UriKind.Relative));
                        imgArrowToMixer.Source = img;
                    }
                    else
                    {
                        BitmapImage img = new BitmapImage(new Uri("../Images/Arrow6w.png", UriKind.Relative));
                        imgArrowToMixer.Source = img;
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Backing value for WeighingBucketAlarm. UserControl_Loaded reads it through the getter to
        /// decide whether to re-apply the alarm image.
        /// </summary>
        public static readonly DependencyProperty GradeProperty4 =
 DependencyProperty.RegisterAttached("Grade4",
    typeof(bool), typeof(ucAssistantScale),
    new UIPropertyMetadata(false));
        /// <summary>
        /// Forwards changes of xWeighingBucketAlarm to the setter, which picks the tank image.
        /// </summary>
        static PropertyChangedCallback fbf = (p, args) =>
        {
            ucAssistantScale _p = (ucAssistantScale)p;
            _p.WeighingBucketAlarm = (bool)args.NewValue;
        };
        public static readonly DependencyProperty xWeighingBucketAlarm =
DependencyProperty.Register("WeighingBucketAlarm", typeof(bool),
    typeof(ucAssistantScale), new PropertyMetadata(false, fbf));

        /// <summary>
        /// 称量箱报警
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
                    if (value)
                    {
                        BitmapImage img;
                        // The scale type is read on every set. "P" gives the P error image, and
                        // any other value, null included, gives the L one.
                        if (Common.Mtd.AssistantScaleType == "P")
                            img = new BitmapImage(new Uri("../Images/WeighingTank_P_Error.png", UriKind.Relative));
                        else
                            img = new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative));
                        imgWeighingBucket.Source = img;
                    }
                    else
                    {
                        BitmapImage img;
                        // Clearing the alarm restores the normal tank image of the same P or L
                        // variant.
                        if (Common.Mtd.AssistantScaleType == "P")
                            img = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                        else
                            img = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));

                        imgWeighingBucket.Source = img;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Registered as "Grade" without a number, yet it backs MiddleBucketAlarm just as
        /// GradeProperty1 to GradeProperty4 back their own properties.
        /// </summary>
        public static readonly DependencyProperty GradeProperty =
 DependencyProperty.RegisterAttached("Grade",
    typeof(bool), typeof(ucAssistantScale),
    new UIPropertyMetadata(false));
        /// <summary>
        /// Forwards changes of xMiddleBucketAlarm to the setter, which swaps imgMiddlebucket.
        /// </summary>
        static PropertyChangedCallback fbg = (p, args) =>
        {
            ucAssistantScale _p = (ucAssistantScale)p;
            _p.MiddleBucketAlarm = (bool)args.NewValue;
        };
        public static readonly DependencyProperty xMiddleBucketAlarm =
DependencyProperty.Register("MiddleBucketAlarm", typeof(bool),
    typeof(ucAssistantScale), new PropertyMetadata(false, fbg));

        /// <summary>
        /// 中转仓报警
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
                    if (value)
                    {
                        BitmapImage img;
                        // Same P or L choice as the weighing tank, but using the RelayTank error
                        // images.
                        if (Common.Mtd.AssistantScaleType == "P")
                            img = new BitmapImage(new Uri("../Images/RelayTank_P_Error.png", UriKind.Relative));
                        else
                            img = new BitmapImage(new Uri("../Images/RelayTank_L_Error.png", UriKind.Relative));
                        imgMiddlebucket.Source = img;
                    }
                    else
                    {
                        BitmapImage img;
                        if (Common.Mtd.AssistantScaleType == "P")
                            img = new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                        else
                            img = new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                        imgMiddlebucket.Source = img;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        /// <summary>
        /// The named Image elements that every setter writes to are created by InitializeComponent.
        /// A setter called before that throws inside its try and the exception is discarded.
        /// </summary>
        public ucAssistantScale()
        {
            InitializeComponent();
        }

         

        /// <summary>
        /// imgWeighingBucket and imgMiddlebucket have no Source in XAML. The images set here follow
        /// the current alarm state and stay in place until an alarm property changes.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only "P" takes the P images and the P arrow offset; any other scale type gets the L
                // ones.
                if (Common.Mtd.AssistantScaleType != "P")
                {
                    BitmapImage img = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = img;
                    BitmapImage imgs = new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                    imgMiddlebucket.Source = imgs;
                    // L layout: a margin of (-20, 0, 20, 0) shifts the middle-bucket arrow 20
                    // units left.
                    imgArrowToMiddleBucket.Margin = new Thickness(-20, 0, 20, 0);
                }
                else
                {
                    BitmapImage img = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = img;
                    BitmapImage imgs = new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                    imgMiddlebucket.Source = imgs;
                    // P layout: a margin of (35, 0, -35, 0) shifts the same arrow 35 units right.
                    imgArrowToMiddleBucket.Margin = new Thickness(35, 0, -35, 0);

                }
                // The base images set above replace any error image set before loading. Assigning
                // true again runs the CLR setter, which swaps in the error variant. A false alarm
                // needs no re-apply because the base image already shows it.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
                if (MiddleBucketAlarm) MiddleBucketAlarm = true;
            }
            catch (Exception ex)
            {
                // Unlike the setters, which discard exceptions silently, a failure here is shown
                // to the user in a message box.
                MessageBox.Show(ex.Message);
            }
        }

        private void gWeighingArea_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks do nothing unless the running state is MANUAL. In manual state a ManualWindow
            // built with "2" opens, and ShowDialog blocks until it closes.
            if (SystemClass.RealTimeValue.runningState != RunningState.MANUAL) return;
            ManualWindow win = new ManualWindow("2");
            win.ShowDialog();
        }

    }
}
