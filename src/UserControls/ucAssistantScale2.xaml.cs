/*
 * Draws an assistant scale's weighing tank, relay tank and three flow arrows as a WPF user
 * control, and exposes four bindable string values. Each bool display flag uses two dependency
 * properties: a bindable one whose change callback forwards the new value to the CLR setter, and a
 * separate "Grade" property where that setter stores the value, which the getter then reads. The
 * setter then swaps the matching image. Tank images depend on the shared
 * Common.Mtd.AssistantScaleType, which the Loaded handler also uses to choose images and arrow
 * offsets before it reapplies any alarm that was already set. A click on the weighing area opens a
 * manual window only in MANUAL state, and ShowRelayTankValue switches between two sets of elements
 * by Common.Mtd.UserLevel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace AutoWeighingSystem.UserControls
{
    public partial class ucAssistantScale2 : System.Windows.Controls.UserControl
    {
        public ucAssistantScale2()
        {
            // This must run before any setter or handler touches imgWeighingBucket, the arrow
            // images or the vb/bd/tb elements, because InitializeComponent creates those named
            // fields from the XAML.
            this.InitializeComponent();
        }
        /// <summary>
        /// The four string properties have no default metadata and no change callback, so they
        /// start as null, and nothing in this class reacts when they change.
        /// </summary>
        public static readonly DependencyProperty xSettingValue = DependencyProperty.Register("SettingValue", typeof(string), typeof(AutoWeighingSystem.UserControls.ucAssistantScale2));
        public string SettingValue
        {
            get { return (string)this.GetValue(xSettingValue); }
            set { this.SetValue(xSettingValue, value); }
        }

        public static readonly DependencyProperty xWeighingValue = DependencyProperty.Register("WeighingValue", typeof(string), typeof(AutoWeighingSystem.UserControls.ucAssistantScale2));
        public string WeighingValue
        {
            get { return (string)this.GetValue(xWeighingValue); }
            set { this.SetValue(xWeighingValue, value); }
        }

        public static readonly DependencyProperty xRelayWeighingValue = DependencyProperty.Register("RelayWeighingValue", typeof(string), typeof(AutoWeighingSystem.UserControls.ucAssistantScale2));
        public string RelayWeighingValue
        {
            get { return (string)this.GetValue(xRelayWeighingValue); }
            set { this.SetValue(xRelayWeighingValue, value); }
        }

        public static readonly DependencyProperty xRecordedValue = DependencyProperty.Register("RecordedValue", typeof(string), typeof(AutoWeighingSystem.UserControls.ucAssistantScale2));
        public string RecordedValue
        {
            get { return (string)this.GetValue(xRecordedValue); }
            set { this.SetValue(xRecordedValue, value); }
        }

        /// <summary>
        /// Grade1 is where the ArrowToBucket wrapper actually stores and reads its value, starting
        /// at false.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucAssistantScale2), new UIPropertyMetadata(false));
        /// <summary>
        /// A XAML binding to ArrowToBucket writes here, and the callback forwards the new value to
        /// the CLR setter so the arrow image changes. Setting the CLR property from code stores
        /// into Grade1 instead, so this property keeps its old value.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket =
       DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucAssistantScale2), new PropertyMetadata(false, (p, args) =>
       {
           ucAssistantScale2 u = (ucAssistantScale2)p;
           u.ArrowToBucket = (bool)args.NewValue;
       }));
        public bool ArrowToBucket
        {
            // This reads Grade1, not xArrowToBucket, so it returns the last value that passed
            // through the setter below.
            get { return (bool)GetValue(GradeProperty1); }
            set { SetValue(GradeProperty1, value);
            // Any failure while building or assigning the image is swallowed, and the arrow keeps
            // whatever image it showed before.
            try
            {
                if (value)
                {
                    // A true value shows Arrow8g.png and a false value shows Arrow8w.png. The same
                    // pair is used for all three arrows.
                    BitmapImage bmpImage = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                    this.imgArrowToBucket.Source = bmpImage;
                }
                else
                {
                    BitmapImage bmpImage = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                    this.imgArrowToBucket.Source = bmpImage;
                }
            }
            catch (Exception)
            {
            }
          }
        }
        public static readonly DependencyProperty GradeProperty2 = DependencyProperty.RegisterAttached("Grade2", typeof(bool), typeof(ucAssistantScale2), new UIPropertyMetadata(false));
        /// <summary>
        /// This follows the same forwarding pattern as ArrowToBucket, but the wrapper stores the
        /// value in Grade2.
        /// </summary>
        public static readonly DependencyProperty xArrowToMiddleBucket =
       DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool), typeof(ucAssistantScale2), new PropertyMetadata(false, (p, args) =>
       {
           ucAssistantScale2 u = (ucAssistantScale2)p;
           u.ArrowToMiddleBucket = (bool)args.NewValue;
       }));
        public bool ArrowToMiddleBucket
        {
            get { return (bool)GetValue(GradeProperty2); }
            set
            {
                SetValue(GradeProperty2, value);
                try
                {
                    if (value)
                    {
                        BitmapImage bmpImage = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        this.imgArrowToMiddleBucket.Source = bmpImage;
                    }
                    else
                    {
                        BitmapImage bmpImage = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        this.imgArrowToMiddleBucket.Source = bmpImage;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Grade3 holds the value that the ArrowToMixer wrapper reads and writes.
        /// </summary>
        public static readonly DependencyProperty GradeProperty3 = DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucAssistantScale2), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xArrowToMixer =
       DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucAssistantScale2), new PropertyMetadata(false, (p, args) =>
       {
           ucAssistantScale2 u = (ucAssistantScale2)p;
           u.ArrowToMixer = (bool)args.NewValue;
       }));
        public bool ArrowToMixer
        {
            get { return (bool)GetValue(GradeProperty3); }
            set
            {
                SetValue(GradeProperty3, value);
                try
                {
                    if (value)
                    {
                        BitmapImage bmpImage = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        this.imgArrowToMixer.Source = bmpImage;
                    }
                    else
                    {
                        BitmapImage bmpImage = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        this.imgArrowToMixer.Source = bmpImage;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Grade4 holds the WeighingBucketAlarm value, which is also what UserControl_Loaded reads
        /// to decide whether to reapply the alarm image.
        /// </summary>
        public static readonly DependencyProperty GradeProperty4 = DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucAssistantScale2), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xWeighingBucketAlarm =
       DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucAssistantScale2), new PropertyMetadata(false, (p, args) =>
       {
           ucAssistantScale2 u = (ucAssistantScale2)p;
           u.WeighingBucketAlarm = (bool)args.NewValue;
       }));
        public bool WeighingBucketAlarm
        {
            // Because the setter is a plain CLR setter, assigning the same value again still runs
            // the image swap below. UserControl_Loaded relies on this.
            get { return (bool)GetValue(GradeProperty4); }
            set
            {
                SetValue(GradeProperty4, value);
                try
                {
                    if (value)
                    {
                        // Any scale type other than "P" gets the L images here, as in UserControl_Loaded.
                        BitmapImage bmpImage = Common.Mtd.AssistantScaleType=="P"?
                            new BitmapImage(new Uri("../Images/WeighingTank_P_Error.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative));
                        this.imgWeighingBucket.Source = bmpImage;
                    }
                    else
                    {
                        // When the alarm clears, the normal tank image is chosen with the same "P"
                        // test as UserControl_Loaded, so it matches the layout set there.
                        // AssistantScaleType is read on every change, not cached.
                        BitmapImage bmpImage = Common.Mtd.AssistantScaleType == "P" ?
                            new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                        this.imgWeighingBucket.Source = bmpImage;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Grade, without a number, backs MiddleBucketAlarm, following the same store-then-swap
        /// pattern as Grade4.
        /// </summary>
        public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucAssistantScale2), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xMiddleBucketAlarm =
       DependencyProperty.Register("MiddleBucketAlarm", typeof(bool), typeof(ucAssistantScale2), new PropertyMetadata(false, (p, args) =>
       {
           ucAssistantScale2 u = (ucAssistantScale2)p;
           u.MiddleBucketAlarm = (bool)args.NewValue;
       }));
        public bool MiddleBucketAlarm
        {
            get { return (bool)GetValue(GradeProperty); }
            set
            {
                SetValue(GradeProperty, value);
                try
                {
                    if (value)
                    {
                        // For example, with AssistantScaleType "P" and an alarm, the relay tank
                        // shows RelayTank_P_Error.png. With "L" or any other value, it shows
                        // RelayTank_L_Error.png.
                        BitmapImage bmpImage = Common.Mtd.AssistantScaleType == "P" ?
                            new BitmapImage(new Uri("../Images/RelayTank_P_Error.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/RelayTank_L_Error.png", UriKind.Relative));
                        this.imgMiddlebucket.Source = bmpImage;
                    }
                    else
                    {
                        BitmapImage bmpImage = Common.Mtd.AssistantScaleType == "P" ?
                            new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative))
                            : new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                            this.imgMiddlebucket.Source = bmpImage;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// This sets the non-alarm tank images, then shows again any alarm that was already true
        /// before loading.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Only "P" gets the P images and offsets; every other value, including null, picks
                // the L layout.
                if (Common.Mtd.AssistantScaleType != "P")
                {
                    BitmapImage bmpImage = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    this.imgWeighingBucket.Source = bmpImage;
                    bmpImage = new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                    this.imgMiddlebucket.Source = bmpImage;
                    // The L layout keeps both arrows on their normal position, with only 5 units
                    // of margin above and below.
                    this.imgArrowToMiddleBucket.Margin = new System.Windows.Thickness(0, 5, 0, 5);
                    this.imgArrowToMixer.Margin = new System.Windows.Thickness(0, 5, 0, 5);

                }
                else
                {
                    BitmapImage bmpImage = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    this.imgWeighingBucket.Source = bmpImage;
                    bmpImage = new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                    this.imgMiddlebucket.Source = bmpImage;
                    // A left margin of 35 and a right margin of -35 move both arrows 35 units to
                    // the right without changing their width. In this class the margins are set
                    // only here.
                    this.imgArrowToMiddleBucket.Margin = new System.Windows.Thickness(35, 5, -35, 5);
                    this.imgArrowToMixer.Margin = new System.Windows.Thickness(35, 5, -35, 5);
                }
                // The tank images set just above would hide an alarm that was raised before
                // loading. Assigning true again through the setter puts the error image back.
                if (this.WeighingBucketAlarm) this.WeighingBucketAlarm = true;
                if (this.MiddleBucketAlarm) this.MiddleBucketAlarm = true;
            }
            catch (Exception ex)
            {
                // Unlike the property setters, a failure here is reported to the user as a message
                // box instead of being ignored.
                MessageBox.Show(ex.Message);
            }
        }

        private void gWeighingArea_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // In any running state other than MANUAL, the click is ignored.
            if (AutoWeighingSystem.Business.Common.SystemClass.RealTimeValue.runningState != AutoWeighingSystem.Business.PropertyUI.RunningState.MANUAL) return;
            ManualWindow hand = new ManualWindow("2");
            // ShowDialog blocks this handler until the manual window is closed.
            hand.ShowDialog();
        }

        /// <summary>
        /// 当次中途斗的值，当用户是班组长以上级别时才显示
        /// </summary>
        public void ShowRelayTankValue()
        {
            try
            {
                // The cutoff is 9. For example, a level of 8 shows the bd1v2, bd2v2 and tbv2
                // group, while a level of 9 or higher shows the v1 group instead.
                if (Common.Mtd.UserLevel < 9)
                {
                    // vbv1 is only Hidden, so it still takes up layout space, whereas the other
                    // elements are Collapsed and give up their space.
                    this.vbv1.Visibility = Visibility.Hidden;

                    this.bd1v1.Visibility = Visibility.Collapsed;
                    this.bd2v1.Visibility = Visibility.Collapsed;
                    this.tbv1.Visibility = Visibility.Collapsed;

                    this.bd1v2.Visibility = Visibility.Visible;
                    this.bd2v2.Visibility = Visibility.Visible;
                    this.tbv2.Visibility = Visibility.Visible;
                }
                else
                {
                    // This branch undoes what an earlier low-level call set for vbv1 and tbv2.
                    this.vbv1.Visibility = Visibility.Visible;

                    this.bd1v1.Visibility = Visibility.Visible;
                    this.bd2v1.Visibility = Visibility.Visible;
                    this.tbv1.Visibility = Visibility.Visible;

                    this.bd1v2.Visibility = Visibility.Collapsed;
                    this.bd2v2.Visibility = Visibility.Collapsed;
                    this.tbv2.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            { 
                // Any exception while switching visibility is shown as a message box, and the
                // elements already switched keep their new state.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
