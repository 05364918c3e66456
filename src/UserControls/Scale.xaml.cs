/*
 * Drives the images of a WPF control that shows a weighing tank, a relay tank and three arrows,
 * plus four string values. Each bool property can be set two ways. One is directly through its CLR
 * setter. The other is through its registered dependency property, whose change callback calls
 * that same setter. The setter stores the value in a separate attached "Grade" property and swaps
 * the matching image. The tank images depend on Common.Mtd.MasterScaleType, which is read on every
 * set and again on Loaded. Loaded resets the tanks and arrow margins and then re-applies any alarm
 * already set. A click opens a manual window only in the manual running state, and
 * ShowRelayTankValue switches which value boxes are visible by user level.
 */
namespace AutoWeighingSystem.UserControls
{
    using System;

    using System.Windows;

    public partial class ucMasterScale2
    {
        /// <summary>
        /// The four string properties are registered without metadata, so each defaults to null and
        /// has no change callback. Their CLR wrappers below only read and write them.
        /// </summary>
        public static readonly DependencyProperty xSettingValue =
           DependencyProperty.Register("SettingValue", typeof(string),
               typeof(ucMasterScale2));
        public static readonly DependencyProperty xWeighingValue =
            DependencyProperty.Register("WeighingValue", typeof(string),
                typeof(ucMasterScale2));
        public static readonly DependencyProperty xRelayWeighingValue =
            DependencyProperty.Register("RelayWeighingValue", typeof(string),
                typeof(ucMasterScale2));
        public static readonly DependencyProperty xRecordedValue =
            DependencyProperty.Register("RecordedValue", typeof(string),
                typeof(ucMasterScale2));

        public string SettingValue
        {
            get { return (string)GetValue(xSettingValue); }
            set { SetValue(xSettingValue, value); }
        }

        public string WeighingValue
        {
            get { return (string)GetValue(xWeighingValue); }
            set { SetValue(xWeighingValue, value); }
        }

        public string RelayWeighingValue
        {
            get { return (string)GetValue(xRelayWeighingValue); }
            set { SetValue(xRelayWeighingValue, value); }
        }

        public string RecordedValue
        {
            get { return (string)GetValue(xRecordedValue); }
            set { SetValue(xRecordedValue, value); }
        }

        /// <summary>
        /// InitializeComponent builds the named elements (imgArrowToBucket, imgWeighingBucket, vbv1
        /// and others) that every setter and handler below assigns to.
        /// </summary>
        public ucMasterScale2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is the backing store that the ArrowToBucket getter and setter really use: an
        /// attached property named Grade1 with default false. It is a different property from
        /// xArrowToBucket, so writing it from the setter never fires OnArrowToBucketChanged again,
        /// and no loop arises.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached(
          "Grade1", typeof(bool), typeof(ucMasterScale2), new UIPropertyMetadata(false));

        /// <summary>
        /// Passes each change of xArrowToBucket, from SetValue or a binding, to the CLR setter,
        /// which is what swaps the image. This field must stay above xArrowToBucket because static
        /// initializers run in textual order. Declared later, it would still be null when Register
        /// runs, and no callback would ever fire.
        /// </summary>
        private static PropertyChangedCallback OnArrowToBucketChanged = (p, args) =>
        {
            ucMasterScale2 self = (ucMasterScale2)p;
            self.ArrowToBucket = (bool)args.NewValue;
        };

        /// <summary>
        /// The ArrowToBucket getter never reads this property's own value. Its only role is as an
        /// entry point whose changes reach the setter through the callback.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket =
            DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucMasterScale2),
                new PropertyMetadata(false, OnArrowToBucketChanged));

        /// <summary>
        /// The two backing properties can disagree. For example, with xArrowToBucket false, setting
        /// ArrowToBucket = true directly turns the arrow green. A later SetValue(xArrowToBucket,
        /// false) is then no change for xArrowToBucket, so the callback does not run and the arrow
        /// stays green.
        /// </summary>
        public bool ArrowToBucket
        {
            get { return (bool)GetValue(GradeProperty1); }
            set
            {
                SetValue(GradeProperty1, value);
                try
                {
                    // True shows Arrow8g.png and false shows Arrow8w.png. A new BitmapImage is
                    // built on every set, even when the value is the same as before.
                    if (value == true)
                    {
                        System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToBucket.Source = b;
                    }
                    else
                    {
                        System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToBucket.Source = b;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        public static readonly DependencyProperty GradeProperty2 = DependencyProperty.RegisterAttached(
          "Grade2", typeof(bool), typeof(ucMasterScale2), new UIPropertyMetadata(false));

        /// <summary>
        /// Same scheme as ArrowToBucket, using Grade2 and imgArrowToMiddleBucket. This field must
        /// also stay above the Register call that uses it.
        /// </summary>
        private static PropertyChangedCallback OnArrowToMiddleBucketChanged = (p, args) =>
        {
            ucMasterScale2 self = (ucMasterScale2)p;
            self.ArrowToMiddleBucket = (bool)args.NewValue;
        };

        public static readonly DependencyProperty xArrowToMiddleBucket =
            DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool), typeof(ucMasterScale2),
                new PropertyMetadata(false, OnArrowToMiddleBucketChanged));

        public bool ArrowToMiddleBucket
        {
            get { return (bool)GetValue(GradeProperty2); }
            set
            {
                SetValue(GradeProperty2, value);
                try
                {
                    if (value == true)
                    {
                        System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = b;
                    }
                    else
                    {
                        System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = b;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        public static readonly DependencyProperty GradeProperty3 = DependencyProperty.RegisterAttached(
          "Grade3", typeof(bool), typeof(ucMasterScale2), new UIPropertyMetadata(false));

        /// <summary>
        /// Same scheme again for the mixer arrow, using Grade3 and imgArrowToMixer, with the same
        /// rule on declaration order.
        /// </summary>
        private static PropertyChangedCallback OnArrowToMixerChanged = (p, args) =>
        {
            ucMasterScale2 self = (ucMasterScale2)p;
            self.ArrowToMixer = (bool)args.NewValue;
        };

        public static readonly DependencyProperty xArrowToMixer =
            DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucMasterScale2),
                new PropertyMetadata(false, OnArrowToMixerChanged));

        public bool ArrowToMixer
        {
            get { return (bool)GetValue(GradeProperty3); }
            set
            {
                SetValue(GradeProperty3, value);
                try
                {
                    if (value == true)
                    {
                        System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToMixer.Source = b;
                    }
                    else
                    {
                        System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                            new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToMixer.Source = b;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        public static readonly DependencyProperty GradeProperty4 = DependencyProperty.RegisterAttached(
          "Grade4", typeof(bool), typeof(ucMasterScale2), new UIPropertyMetadata(false));

        /// <summary>
        /// This callback feeds WeighingBucketAlarm, which is backed by Grade4. It must be declared
        /// before xWeighingBucketAlarm.
        /// </summary>
        private static PropertyChangedCallback OnWeighingBucketAlarmChanged = (p, args) =>
        {
            ucMasterScale2 self = (ucMasterScale2)p;
            self.WeighingBucketAlarm = (bool)args.NewValue;
        };

        public static readonly DependencyProperty xWeighingBucketAlarm =
            DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucMasterScale2),
                new PropertyMetadata(false, OnWeighingBucketAlarmChanged));

        /// <summary>
        /// Two inputs pick one of four images. True gives an _Error image. MasterScaleType "P"
        /// selects the P set, and any other value selects the L set. For example, true with "L"
        /// shows WeighingTank_L_Error.png, and false with "P" shows WeighingTank_P.png.
        /// </summary>
        public bool WeighingBucketAlarm
        {
            get { return (bool)GetValue(GradeProperty4); }
            set
            {
                SetValue(GradeProperty4, value);
                try
                {
                    if (value == true)
                    {
                        System.Windows.Media.Imaging.BitmapImage b;
                        // MasterScaleType is read at the moment of the set. A change of scale type
                        // therefore reaches this image only on the next set or on Loaded.
                        if (Common.Mtd.MasterScaleType == "P")
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/WeighingTank_P_Error.png", UriKind.Relative));
                        else
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative));
                        imgWeighingBucket.Source = b;
                    }
                    else
                    {
                        System.Windows.Media.Imaging.BitmapImage b;
                        if (Common.Mtd.MasterScaleType == "P")
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                        else
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                        imgWeighingBucket.Source = b;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// The middle-bucket alarm is backed by the property registered as plain "Grade", with no
        /// number.
        /// </summary>
        public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached(
          "Grade", typeof(bool), typeof(ucMasterScale2), new UIPropertyMetadata(false));

        private static PropertyChangedCallback OnMiddleBucketAlarmChanged = (p, args) =>
        {
            ucMasterScale2 self = (ucMasterScale2)p;
            self.MiddleBucketAlarm = (bool)args.NewValue;
        };

        public static readonly DependencyProperty xMiddleBucketAlarm =
            DependencyProperty.Register("MiddleBucketAlarm", typeof(bool), typeof(ucMasterScale2),
                new PropertyMetadata(false, OnMiddleBucketAlarmChanged));

        /// <summary>
        /// Works like WeighingBucketAlarm, but uses the RelayTank images and imgMiddlebucket.
        /// </summary>
        public bool MiddleBucketAlarm
        {
            get { return (bool)GetValue(GradeProperty); }
            set
            {
                SetValue(GradeProperty, value);
                try
                {
                    if (value == true)
                    {
                        System.Windows.Media.Imaging.BitmapImage b;
                        if (Common.Mtd.MasterScaleType == "P")
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/RelayTank_P_Error.png", UriKind.Relative));
                        else
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/RelayTank_L_Error.png", UriKind.Relative));
                        imgMiddlebucket.Source = b;
                    }
                    else
                    {
                        System.Windows.Media.Imaging.BitmapImage b;
                        if (Common.Mtd.MasterScaleType == "P")
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                        else
                            b = new System.Windows.Media.Imaging.BitmapImage(
                                new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                        imgMiddlebucket.Source = b;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        #region 画图
        /// <summary>
        /// Sets the non-alarm tank images and the arrow margins for the current scale type, then
        /// re-applies any alarm that was set before this point.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only "P" takes the P images and the shifted arrows; any other value, including null,
                // picks the L images, as the alarm setters do.
                if (Common.Mtd.MasterScaleType != "P")
                {
                    System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = b;
                    b = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                    imgMiddlebucket.Source = b;

                    // With the L images, both arrows keep only a 5-unit top and bottom margin and
                    // are not moved sideways.
                    imgArrowToMiddleBucket.Margin = new Thickness(0, 5, 0, 5);
                    imgArrowToMixer.Margin = new Thickness(0, 5, 0, 5);
                }
                else
                {
                    System.Windows.Media.Imaging.BitmapImage b = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = b;
                    b = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                    imgMiddlebucket.Source = b;

                    // A left margin and a right margin of equal size and opposite sign move each
                    // arrow right, by 35 for the middle bucket and 40 for the mixer. The total
                    // horizontal margin stays zero, so the space the arrow takes in layout does
                    // not change.
                    imgArrowToMiddleBucket.Margin = new Thickness(35, 5, -35, 5);
                    imgArrowToMixer.Margin = new Thickness(40, 5, -40, 5);
                }
                // The branch above has just replaced any error image with a normal tank image, so
                // an alarm set before loading would no longer show. Setting true again does not
                // change the stored value, but it reruns the setter's image code and brings back
                // the _Error image.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
                if (MiddleBucketAlarm) MiddleBucketAlarm = true;
            }
            catch (Exception ex)
            {
                // A failure while loading an image or setting a margin is shown to the user
                // instead of being thrown out of the Loaded event.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 手动控制
        private void gWeighingArea_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // In any running state other than MANUAL, the click is ignored.
            if (Business.Common.SystemClass.RealTimeValue.runningState != Business.PropertyUI.RunningState.MANUAL)
                return;

            // ShowDialog is modal and does not return until the manual window is closed. The "1"
            // is passed on as it stands.
            ManualWindow w = new ManualWindow("1");
            w.ShowDialog();
        }
        #endregion

        #region 显示/隐藏继料电子秤
        /// <summary>
        /// Each call sets all seven elements, so the result depends only on the current UserLevel
        /// and not on earlier calls.
        /// </summary>
        public void ShowRelayTankValue()
        {
            try
            {
                // Levels below 9, such as 8, show the v2 boxes. Level 9 and above show the v1
                // boxes.
                if (Common.Mtd.UserLevel < 9)
                {
                    // Collapsed frees vbv1's layout space. The v1 borders and text block are only
                    // Hidden, so they keep reserving theirs.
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
                    // The v1 boxes and vbv1 are shown and the v2 boxes hidden, undoing any
                    // earlier call made at a lower level.
                    vbv1.Visibility = System.Windows.Visibility.Visible;
                    bd1v1.Visibility = System.Windows.Visibility.Visible;
                    bd2v1.Visibility = System.Windows.Visibility.Visible;
                    tbv1.Visibility = System.Windows.Visibility.Visible;

                    bd1v2.Visibility = System.Windows.Visibility.Hidden;
                    bd2v2.Visibility = System.Windows.Visibility.Hidden;
                    tbv2.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
