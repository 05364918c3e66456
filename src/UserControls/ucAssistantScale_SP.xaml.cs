/*
 * Draws a single weighing tank with an arrow into the bucket and an arrow to the mixer, plus one
 * weight text. Each bool property is registered twice: the public registration's change callback
 * calls the CLR setter, which writes a companion Grade attached property and swaps the image. The
 * getter reads that companion. On Loaded the control picks the P or L tank image and the mixer
 * arrow margin from Veltevex.AssistantScaleType, then re-applies an active alarm. Clicking the
 * weighing area in manual mode opens a dialog.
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
    /// ucAssistantScale_SP.xaml 的交互逻辑
    /// </summary>
    public partial class ucAssistantScale_SP : UserControl
    {
        /// <summary>
        /// The only string value here; it has no callback and is returned unchanged through its CLR
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty xWeighingValue = DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucAssistantScale_SP));
        /// <summary>
        /// Backing store read by the ArrowToBucket getter; bindings go through xArrowToBucket,
        /// whose callback feeds the setter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucAssistantScale_SP), new UIPropertyMetadata(false));
        /// <summary>
        /// The callback runs only when the effective value changes, so a false assigned over the
        /// default false never refreshes the image.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket = DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucAssistantScale_SP), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale_SP _lucAssistantScale_SP = (ucAssistantScale_SP)p;
            _lucAssistantScale_SP.ArrowToBucket = (bool)args.NewValue;
        }));
        public static readonly DependencyProperty GradeProperty3 = DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucAssistantScale_SP), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xArrowToMixer = DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucAssistantScale_SP), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale_SP _lucAssistantScale_SP = (ucAssistantScale_SP)p;
            _lucAssistantScale_SP.ArrowToMixer = (bool)args.NewValue;
        }));
        public static readonly DependencyProperty GradeProperty4 = DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucAssistantScale_SP), new UIPropertyMetadata(false));
        public static readonly DependencyProperty xWeighingBucketAlarm = DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucAssistantScale_SP), new PropertyMetadata(false, (p, args) =>
        {
            ucAssistantScale_SP _lucAssistantScale_SP = (ucAssistantScale_SP)p;
            _lucAssistantScale_SP.WeighingBucketAlarm = (bool)args.NewValue;
        }));
        public ucAssistantScale_SP()
        {
            InitializeComponent();
        }
        #region Property
        public string WeighingValue
        {
            get { return (string)GetValue(xWeighingValue); }
            set { SetValue(xWeighingValue, value); }
        }

        /// <summary>
        /// True shows Arrow4g and false Arrow4w. If building the image throws, the exception is
        /// swallowed and the previous Source remains.
        /// </summary>
        public bool ArrowToBucket
        {
            get { return (bool)GetValue(GradeProperty1); }
            set
            {
                SetValue(GradeProperty1, value);
                try
                {
                    BitmapImage image;
                    if (value)
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow4g.png", UriKind.Relative));
                        imgArrowToBucket.Source = image;
                    }
                    else
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow4w.png", UriKind.Relative));
                        imgArrowToBucket.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Uses the Arrow7 image pair, unlike the bucket arrow, with the same swallowed-exception
        /// behaviour.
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
                        image = new BitmapImage(new Uri("../Images/Arrow7g.png", UriKind.Relative));
                        imgArrowToMixer.Source = image;
                    }
                    else
                    {
                        image = new BitmapImage(new Uri("../Images/Arrow7w.png", UriKind.Relative));
                        imgArrowToMixer.Source = image;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Chooses among four tank images by alarm flag and AssistantScaleType. For example, false
        /// with type "P" gives WeighingTank_P.png, and any value other than exactly "P" selects the
        /// L set.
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
        #endregion

        #region Event
        /// <summary>
        /// Non-P types get the L tank and shift the mixer arrow 40 units left using margins -40 and
        /// 40. P types get the P tank and shift it 20 units right.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage image;
                if (Veltevex.AssistantScaleType != "P")
                {
                    image = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = image;
                    imgArrowToMixer.Margin = new Thickness(-40, 0, 40, 0); ;
                }
                else
                {
                    image = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = image;
                    imgArrowToMixer.Margin = new Thickness(20, 0, -20, 0);
                }
                // Loaded has just replaced the tank image with the normal one, so an active alarm
                // is re-assigned to run the setter and bring back the error image.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
            }
            catch (Exception ex)
            {
                // A failure shows its message, and the alarm re-apply after it is skipped.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Opens ManualWindow with "2" as a modal dialog, but only while the shared running state
        /// is MANUAL. In any other state the click is ignored.
        /// </summary>
        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SystemClass.RealTimeValue.runningState == RunningState.MANUAL)
            {
                ManualWindow manualWindow = new ManualWindow("2");
                manualWindow.ShowDialog();
            }
        }
        #endregion
    }
}
