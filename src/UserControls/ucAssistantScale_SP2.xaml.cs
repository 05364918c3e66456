/*
 * Displays one scale's state: two string values, two arrow images and a weighing-tank image that
 * change with three bool flags. Each flag has a public dependency property whose change callback
 * passes the new value to the matching CLR setter. That setter stores the value in a separate
 * attached property and then loads the picture, so a binding update and a direct assignment both
 * end in the same setter. The tank picture also depends on Common.Mtd.AssistantScaleType, which is
 * read on load and on each alarm change. A left click opens a modal manual window, but only while
 * the running state is MANUAL.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using AutoWeighingSystem.Business.Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;


namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// 副秤
    /// </summary>
    public partial class ucAssistantScale_SP2 : UserControl
    {
        public ucAssistantScale_SP2()
        {
            // Builds the element tree from the paired XAML; the named images that the setters and
            // the Loaded handler assign to exist only after this call.
            InitializeComponent();
        }

        // 使用 DependencyProperty 作为 SettingValue 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xSettingValue =
            DependencyProperty.Register("SettingValue", typeof(string), typeof(ucAssistantScale_SP2));
        /// <summary>
        /// 目标值
        /// </summary>
        public string SettingValue
        {
            // The registration passes no metadata, so the value is null until set, and nothing in
            // this class reacts when it changes.
            get { return (string)GetValue(xSettingValue); }
            set { this.SetValue(xSettingValue, value); }
        }
        
        // 使用 DependencyProperty 作为 WeighingValue 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xWeighingValue =
            DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucAssistantScale_SP2));
        /// <summary>
        /// 称量值
        /// </summary>
        public string WeighingValue
        {
            // Plain storage with no change callback, like SettingValue; any formatting of the
            // string is left to whoever sets it.
            get { return (string)GetValue(xWeighingValue); }
            set { this.SetValue(xWeighingValue, value); }
        }

        public static readonly DependencyProperty GradeProperty1 =
            DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucAssistantScale_SP2), new UIPropertyMetadata(false));

        // 使用 DependencyProperty 作为 ArrowToBucket 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xArrowToBucket =
            DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucAssistantScale_SP2),
                new PropertyMetadata(false, new PropertyChangedCallback(
                    delegate(DependencyObject p, DependencyPropertyChangedEventArgs args)
                    {
                        if (p is ucAssistantScale_SP2)
                        {
                            ucAssistantScale_SP2 tarcontrol = (ucAssistantScale_SP2)p;
                            tarcontrol.ArrowToBucket = (bool)args.NewValue;
                        }
                    })));
        /// <summary>
        /// 箭头到中转斗
        /// </summary>
        public bool ArrowToBucket
        {
            // Reads the Grade1 attached property, not the ArrowToBucket registration; the
            // ArrowToBucket callback fills Grade1 through this setter, and a direct assignment
            // updates Grade1 while the ArrowToBucket registration keeps its old value.
            get { return (bool)GetValue(GradeProperty1); }
            set
            {
                // The value is stored before the image swap, so the getter already returns it even
                // if loading the bitmap throws.
                SetValue(GradeProperty1, value);

                // Any exception while building or assigning the bitmap is caught and ignored, and
                // the previous picture stays; true selects Arrow8g.png and false selects
                // Arrow8w.png.
                try
                {
                    imgArrowToBucket.Source = value ? new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative))
                    : new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                }
                catch (Exception ex)
                {
                }
            }
        }

        public static readonly DependencyProperty GradeProperty3 =
            DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucAssistantScale_SP2), new UIPropertyMetadata(false));

        // 使用 DependencyProperty 作为 ArrowToMixer 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xArrowToMixer =
            DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucAssistantScale_SP2),
                new PropertyMetadata(false, new PropertyChangedCallback(
                    delegate(DependencyObject p, DependencyPropertyChangedEventArgs args)
                    {
                        if (p is ucAssistantScale_SP2)
                        {
                            ucAssistantScale_SP2 tarcontrol = (ucAssistantScale_SP2)p;
                            tarcontrol.ArrowToMixer = (bool)args.NewValue;
                        }
                    })));
        /// <summary>
        /// 箭头到密炼机
        /// </summary>
        public bool ArrowToMixer
        {
            // Uses the same split as ArrowToBucket: the getter reads Grade3, which the
            // ArrowToMixer change callback fills by calling this setter.
            get { return (bool)GetValue(GradeProperty3); }
            set
            {
                SetValue(GradeProperty3, value);

                try
                {
                    imgArrowToMixer.Source = value ? new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative))
                    : new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                }
                catch (Exception ex)
                {
                }
            }
        }

        public static readonly DependencyProperty GradeProperty4 =
            DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucAssistantScale_SP2), new UIPropertyMetadata(false));

        // 使用 DependencyProperty 作为 WeighingBucketAlarm 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xWeighingBucketAlarm =
            DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucAssistantScale_SP2),
                new PropertyMetadata(false, new PropertyChangedCallback(
                    delegate(DependencyObject p, DependencyPropertyChangedEventArgs args)
                    {
                        if (p is ucAssistantScale_SP2)
                        {
                            ucAssistantScale_SP2 tarcontrol = (ucAssistantScale_SP2)p;
                            tarcontrol.WeighingBucketAlarm = (bool)args.NewValue;
                        }
                    })));
        /// <summary>
        /// 称量斗报警
        /// </summary>
        public bool WeighingBucketAlarm
        {
            // Reads Grade4; both the WeighingBucketAlarm callback and UserControl_Loaded go
            // through this setter to refresh the tank picture.
            get { return (bool)GetValue(GradeProperty4); }
            set
            {
                SetValue(GradeProperty4, value);

                try
                {
                    BitmapImage bimg;
                    // The file comes from two inputs, for example type "P" with alarm true gives
                    // WeighingTank_P_Error.png, and any other type with alarm false gives
                    // WeighingTank_L.png.
                    if (value)
                    {
                        bimg = Common.Mtd.AssistantScaleType == "P" ? new BitmapImage(new Uri("../Images/WeighingTank_P_Error.png", UriKind.Relative)) : new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative));
                        imgWeighingBucket.Source = bimg;
                    }
                    else
                    {
                        bimg = Common.Mtd.AssistantScaleType == "P" ? new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative)) : new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                        imgWeighingBucket.Source = bimg;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Runs on Loaded, after the named images exist; it picks the tank picture and the
        /// mixer-arrow offset by scale type, then reapplies the alarm state.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapImage bimg;
                // Here only "P" gets the P tank and the shifted arrow. Any other type, null included,
                // selects the L tank.
                if (Common.Mtd.AssistantScaleType != "P")
                {
                    bimg = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = bimg;
                    this.imgArrowToMixer.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    bimg = new BitmapImage(new Uri("../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = bimg;
                    // Left 45 and right -45 keep the total margin at zero, so the arrow moves 45
                    // units to the right and its available width is unchanged.
                    this.imgArrowToMixer.Margin = new Thickness(45, 0, -45, 0);
                }
                // The branch above always installs a non-alarm tank image and overwrites any error
                // picture set before loading. Calling the setter again swaps the _Error picture
                // back in. Without this call, an alarm raised before load would not show until the
                // flag changed again.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
            }
            catch (Exception ex)
            {
                // Failures here are shown to the user, unlike the silent catches in the property
                // setters.
                MessageBox.Show(ex.Message);
            }
        }

        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks do nothing unless the shared runtime state is MANUAL.
            if (SystemClass.RealTimeValue.runningState == Business.PropertyUI.RunningState.MANUAL)
            {
                ManualWindow mw = new ManualWindow("2");
                // ShowDialog blocks this handler until the manual window closes.
                mw.ShowDialog();
            }
        }
    }
}
