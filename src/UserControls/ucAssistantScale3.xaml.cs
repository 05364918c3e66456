/*
 * Draws an assistant scale panel: a weighing tank, a relay tank, three arrows and value texts, all
 * styled by the global settings on Veltevex. Each bool property has a public registration whose
 * change callback calls the CLR setter. That setter stores the value in a companion Grade attached
 * property and swaps the matching image, so bindings and code both end up on the same path. On
 * Loaded the control picks P or L tank images, margins, visible rows and elements, then re-runs
 * any active alarm setter. ShowRelayTankValue must be called separately to switch the relay value
 * display by user level.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// ucAssistantScale3.xaml 的交互逻辑
    /// </summary>
    public partial class ucAssistantScale3 : UserControl
    {
        /// <summary>
        /// The four string values have no change callback; whatever is set is stored and returned
        /// unchanged through the CLR wrappers below.
        /// </summary>
        public static readonly DependencyProperty xSettingValue = DependencyProperty.Register("SettingValue", typeof(string), typeof(ucAssistantScale3));
        public static readonly DependencyProperty xWeighingValue = DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucAssistantScale3));
        public static readonly DependencyProperty xRelayWeighingValue = DependencyProperty.Register("RelayWeighingValue", typeof(string), typeof(ucAssistantScale3));
        public static readonly DependencyProperty xRecordedValue = DependencyProperty.Register("RecordedValue", typeof(string), typeof(ucAssistantScale3));
        /// <summary>
        /// Backing store for ArrowToBucket: the CLR getter reads this attached property, not
        /// xArrowToBucket, so the value read back is the last one passed through the setter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucAssistantScale3), new UIPropertyMetadata(false));
        /// <summary>
        /// Bindings target this registration; the callback forwards the new value into the CLR
        /// setter, which updates GradeProperty1 and the arrow image. WPF raises the callback only
        /// when the effective value changes, so assigning false over the default false never
        /// reaches the setter.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket = DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucAssistantScale3), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale3 _lucAssistantScale3 = (ucAssistantScale3)p;
            _lucAssistantScale3.ArrowToBucket = (bool)args.NewValue;
        }));
        /// <summary>
        /// Backing store read by the ArrowToMiddleBucket getter; its registration below forwards
        /// changes in the same way.
        /// </summary>
        public static readonly DependencyProperty GradeProperty2 = DependencyProperty.RegisterAttached("Grade2", typeof(bool), typeof(ucAssistantScale3), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xArrowToMiddleBucket = DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool), typeof(ucAssistantScale3), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale3 _lucAssistantScale3 = (ucAssistantScale3)p;
            _lucAssistantScale3.ArrowToMiddleBucket = (bool)args.NewValue;
        }));
        /// <summary>
        /// Backing store read by the ArrowToMixer getter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty3 = DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucAssistantScale3), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xArrowToMixer = DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucAssistantScale3), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale3 _lucAssistantScale3 = (ucAssistantScale3)p;
            _lucAssistantScale3.ArrowToMixer = (bool)args.NewValue;
        }));
        /// <summary>
        /// Backing store read by the WeighingBucketAlarm getter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty4 = DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucAssistantScale3), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xWeighingBucketAlarm = DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucAssistantScale3), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale3 _lucAssistantScale3 = (ucAssistantScale3)p;
            _lucAssistantScale3.WeighingBucketAlarm = (bool)args.NewValue;
        }));
        /// <summary>
        /// Backing store read by the MiddleBucketAlarm getter, the only pair whose Grade field
        /// carries no number.
        /// </summary>
        public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucAssistantScale3), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xMiddleBucketAlarm = DependencyProperty.Register("MiddleBucketAlarm", typeof(bool), typeof(ucAssistantScale3), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale3 _lucAssistantScale3 = (ucAssistantScale3)p;
            _lucAssistantScale3.MiddleBucketAlarm = (bool)args.NewValue;
        }));
        public ucAssistantScale3()
        {
            InitializeComponent();
           
        }
        #region Property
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
        /// True shows the Arrow8g image and false the Arrow8w image, both loaded from a path
        /// relative to the ../Images folder.
        /// </summary>
        public bool ArrowToBucket
        {
            get { return (bool)GetValue(GradeProperty1); }
            set
            {
                SetValue(GradeProperty1, value);
                // Any exception while building or assigning the image is swallowed, so the arrow
                // keeps its previous Source while the stored value has already changed.
                try
                {
                    BitmapImage image;
                    if (value)
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToBucket.Source = image;
                    }
                    else
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToBucket.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Same two images as ArrowToBucket, applied to imgArrowToMiddleBucket.
        /// </summary>
        public bool ArrowToMiddleBucket
        {
            get { return (bool)GetValue(GradeProperty2); }
            set
            {
                SetValue(GradeProperty2, value);
                try
                {
                    BitmapImage image;
                    if (value)
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = image;
                    }
                    else
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToMiddleBucket.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Same two images as ArrowToBucket, applied to imgArrowToMixer.
        /// </summary>
        public bool ArrowToMixer
        {
            get { return (bool)GetValue(GradeProperty3); }
            set
            {
                SetValue(GradeProperty3, value);
                try
                {
                    BitmapImage image;
                    if (value)
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
                        imgArrowToMixer.Source = image;
                    }
                    else
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                        imgArrowToMixer.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Chooses one of four tank images from the alarm flag and AssistantScaleType. For example,
        /// true with type "L" gives WeighingTank_L_Error.png. Any type other than exactly "P", null
        /// included, falls to the L images.
        /// </summary>
        public bool WeighingBucketAlarm
        {
            get { return (bool)GetValue(GradeProperty4); }
            set
            {
                SetValue(GradeProperty4, value);
                try
                {
                    BitmapImage image;
                    if (value)
                    {
                        if (Veltevex.AssistantScaleType == "P")
                            image = new BitmapImage(new Uri("../Images/WeighingTank_P_Error.png", UriKind.Relative));
                        else
                            image = new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative));
                        imgWeighingBucket.Source = image;
                    }
                    else
                    {
                        if (Veltevex.AssistantScaleType == "P")
                            image = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                        else
                            image = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                        imgWeighingBucket.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Mirrors WeighingBucketAlarm for imgMiddlebucket using the RelayTank images, with the
        /// same rule that only "P" selects the P set.
        /// </summary>
        public bool MiddleBucketAlarm
        {
            get { return (bool)GetValue(GradeProperty); }
            set
            {
                SetValue(GradeProperty, value);
                try
                {
                    BitmapImage image;
                    if (value)
                    {
                        if (Veltevex.AssistantScaleType == "P")
                            image = new BitmapImage(new Uri("../Images/RelayTank_P_Error.png", UriKind.Relative));
                        else
                            image = new BitmapImage(new Uri("../Images/RelayTank_L_Error.png", UriKind.Relative));
                        imgMiddlebucket.Source = image;
                    }
                    else
                    {
                        if (Veltevex.AssistantScaleType == "P")
                            image = new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                        else
                            image = new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                        imgMiddlebucket.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Runs after the XAML tree exists, so it can overwrite image sources, margins, visibility
        /// and grid row heights set in markup.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage image;
                // Non-P types get the L tank images and symmetric arrow margins. The P branch
                // shifts both lower arrows 30 units right by pairing a left margin of 30 with a
                // right margin of -30.
                if (Veltevex.AssistantScaleType != "P")
                {
                    image = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = image;
                    image = new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
                    imgMiddlebucket.Source = image;
                    imgArrowToMiddleBucket.Margin = new Thickness(0, 5, 0, 5);
                    imgArrowToMixer.Margin = new Thickness(0, 5, 0, 5);
                    // MachineType 0 collapses the vbv1, bd1v1, bd2v1 and vbv2 elements.
                    // ShowRelayTankValue later re-shows bd1v1 and bd2v1 for level 9 and up, but
                    // never sets vbv1 back to visible.
                    if (Veltevex.MachineType == 0)
                    {
                        vbv1.Visibility = Visibility.Collapsed;
                        bd1v1.Visibility = Visibility.Collapsed;
                        bd2v1.Visibility = Visibility.Collapsed;
                        vbv2.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    image = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = image;
                    image = new BitmapImage(new Uri("../Images/RelayTank_P.png", UriKind.Relative));
                    imgMiddlebucket.Source = image;
                    imgArrowToMiddleBucket.Margin = new Thickness(30, 5, -30, 5);
                    imgArrowToMixer.Margin = new Thickness(30, 5, -30, 5);
                    // With the P type, MachineType 0 also collapses the relay tank image and the
                    // arrow to the mixer, besides the same four value elements.
                    if (Veltevex.MachineType == 0)
                    {
                        imgMiddlebucket.Visibility = Visibility.Collapsed;
                        imgArrowToMixer.Visibility = Visibility.Collapsed;
                        vbv1.Visibility = Visibility.Collapsed;
                        bd1v1.Visibility = Visibility.Collapsed;
                        bd2v1.Visibility = Visibility.Collapsed;
                        vbv2.Visibility = Visibility.Collapsed;
                    }
                }
                // When ScaleType contains no "L", row 5 grows to 3 star and rows 7 to 11 shrink to
                // zero height. This assumes MainGrid defines at least 12 rows, otherwise the
                // indexer throws into the catch below.
                if (Veltevex.ScaleType.IndexOf("L") < 0)
                {
                    MainGrid.RowDefinitions[5].Height = new GridLength(3, GridUnitType.Star);

                    MainGrid.RowDefinitions[7].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[8].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[9].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[10].Height = new GridLength(0, GridUnitType.Star);
                    MainGrid.RowDefinitions[11].Height = new GridLength(0, GridUnitType.Star);
                }
                // The tank images set above replace any error image, so re-assigning true re-runs
                // the setter and restores the alarm picture. This must stay after the tank
                // assignments.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
                if (MiddleBucketAlarm) MiddleBucketAlarm = true;
            }
            catch (Exception ex)
            {
                // Any failure here, including a null ScaleType, shows its message, and the
                // remaining Loaded steps are skipped.
                MessageBox.Show(ex.Message);

            }
        }
        /// <summary>
        /// A click on the weighing area does nothing unless the shared running state is MANUAL. In
        /// that state it opens ManualWindow with "2" as a modal dialog, blocking until it closes.
        /// </summary>
        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SystemClass.RealTimeValue.runningState == RunningState.MANUAL)
            {
                ManualWindow manualWindow = new ManualWindow("2");
                manualWindow.ShowDialog();
            }
        }
        /// <summary>
        /// Switches which relay value group is shown and must be called explicitly, since Loaded
        /// does not call it.
        /// </summary>
        public void ShowRelayTankValue()
        {
            try
            {
                // Below level 9, vbv1 is Hidden so it keeps its layout space, the v1 borders and
                // text collapse, and the v2 group is shown.
                if (Veltevex.UserLevel < 9)
                {
                    vbv1.Visibility = Visibility.Hidden;
                    bd1v1.Visibility = Visibility.Collapsed;
                    bd2v1.Visibility = Visibility.Collapsed;
                    tbv1.Visibility = Visibility.Collapsed;
                    bd1v2.Visibility = Visibility.Visible;
                    bd2v2.Visibility = Visibility.Visible;
                    tbv2.Visibility = Visibility.Visible;
                }
                else
                {
                    // Level 9 and above only shows the v1 borders and text. It leaves vbv1 and the
                    // v2 group with whatever visibility they already had.
                    bd1v1.Visibility = Visibility.Visible;
                    bd2v1.Visibility = Visibility.Visible;
                    tbv1.Visibility = Visibility.Visible;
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
