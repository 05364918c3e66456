/*
 * Draws a scale's weighing bucket, middle bucket and three flow arrows, and switches each picture
 * from bool dependency properties whose change callbacks call CLR setters. Each setter stores the
 * value in a second registered property, which its getter reads. It then loads a lit or unlit
 * arrow picture, or a normal or error tank picture chosen by whether Veltevex.MasterScaleType is
 * "P". On load the control sets the tank pictures and the middle-bucket arrow margin for that
 * scale type, then reapplies any alarm already raised, because the load step has just overwritten
 * the tank pictures. A left click on the weighing area opens a manual-operation dialog only while
 * the system runs in manual mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using AutoWeighingSystem.Business.PropertyUI;
using AutoWeighingSystem.Business.Common;
using Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// ucMasterScale.xaml 的交互逻辑
    /// </summary>
    public partial class ucMasterScale : UserControl
    {
        /// <summary>
        /// Builds the visual tree from the XAML; the named image fields that the setters write to
        /// are assigned by InitializeComponent.
        /// </summary>
        public ucMasterScale()
        {
            this.InitializeComponent();
        }

        #region 称斗数值(重量值)
        /// <summary>
        /// Registers "WeighingValue" as a string dependency property with no metadata, so it has no
        /// change callback, and nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty xWeighingValue = 
            DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucMasterScale));
        public string WeighingValue
        {
            get { return (string)GetValue(xWeighingValue); }
            set { SetValue(xWeighingValue, value); }
        }
        #endregion

        #region 秤体值
        /// <summary>
        /// Same pattern for "RelayWeighingValue": a string holder with a null default and no
        /// callback.
        /// </summary>
        public static readonly DependencyProperty xRelayWeighingValue =
            DependencyProperty.Register("RelayWeighingValue", typeof(string), typeof(ucMasterScale));
        public string RelayWeighingValue
        {
            get { return (string)GetValue(xRelayWeighingValue); }
            set { SetValue(xRelayWeighingValue, value); }
        }
        #endregion 

        #region 箭头1
        /// <summary>
        /// Backing store for the ArrowToBucket getter and setter, kept apart from xArrowToBucket,
        /// so reading ArrowToBucket returns the last value that passed through the setter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 =
            DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucMasterScale), new UIPropertyMetadata(false));

        /// <summary>
        /// A binding to "ArrowToBucket" lands here, and the callback runs only when the stored
        /// value changes, passing the new value to the CLR setter. For example, a bound value going
        /// from false to true calls the setter with true, which shows Arrow3g.png.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket =
            DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucMasterScale),
            new PropertyMetadata(false, new PropertyChangedCallback((DependencyObject p, DependencyPropertyChangedEventArgs args) => { ((ucMasterScale)p).ArrowToBucket = (bool)args.NewValue; })) { });
        public bool ArrowToBucket
        {
            get { return (bool)GetValue(GradeProperty1); }
            // Setting this property directly in code updates GradeProperty1 and the picture but
            // leaves xArrowToBucket at its old value.
            set
            {
                SetValue(GradeProperty1, value);
                // Any failure to build or assign the image is swallowed, which leaves the previous
                // picture in place.
                try
                {
                    BitmapImage bi;
                    //箭头是点亮的
                    if (value)
                    {
                        // Names ending in "g" are the lit arrow shown for true; names ending in
                        // "w" are the unlit arrow shown for false.
                        bi = new BitmapImage(new Uri(@"../Images/Arrow3g.png", UriKind.Relative));
                        this.imgArrowToBucket.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri(@"../Images/Arrow3w.png", UriKind.Relative));
                        this.imgArrowToBucket.Source = bi;
                    }
                }
                catch
                { }
            }
        }
        #endregion

        #region 箭头2
        /// <summary>
        /// GradeProperty2 backs ArrowToMiddleBucket in the same way that GradeProperty1 backs
        /// ArrowToBucket.
        /// </summary>
        public static readonly DependencyProperty GradeProperty2 =
            DependencyProperty.RegisterAttached("Grade2", typeof(bool), typeof(ucMasterScale), new UIPropertyMetadata(false));

        /// <summary>
        /// Passes changes of the bound value to the setter, which switches imgArrowToMiddleBucket
        /// between Arrow1g.png and Arrow1w.png.
        /// </summary>
        public static readonly DependencyProperty xArrowToMiddleBucket =
            DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool), typeof(ucMasterScale),
            new PropertyMetadata(false, new PropertyChangedCallback((DependencyObject p, DependencyPropertyChangedEventArgs args) => { ((ucMasterScale)p).ArrowToMiddleBucket = (bool)args.NewValue; })) { });
        public bool ArrowToMiddleBucket
        {
            get { return (bool)GetValue(GradeProperty2); }
            set
            {
                SetValue(GradeProperty2, value);
                try
                {
                    BitmapImage bi;
                    //箭头是点亮的
                    if (value)
                    {
                        bi = new BitmapImage(new Uri(@"../Images/Arrow1g.png", UriKind.Relative));
                        this.imgArrowToMiddleBucket.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri(@"../Images/Arrow1w.png", UriKind.Relative));
                        this.imgArrowToMiddleBucket.Source = bi;
                    }
                }
                catch
                { }
            }
        }
        #endregion

        #region 箭头3
        /// <summary>
        /// GradeProperty3 is the store read by the ArrowToMixer getter.
        /// </summary>
        public static readonly DependencyProperty GradeProperty3 =
            DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucMasterScale), new UIPropertyMetadata(false));

        /// <summary>
        /// Passes bound changes to the ArrowToMixer setter, which uses the Arrow2 pictures.
        /// </summary>
        public static readonly DependencyProperty xArrowToMixer =
            DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucMasterScale),
            new PropertyMetadata(false, new PropertyChangedCallback((DependencyObject p, DependencyPropertyChangedEventArgs args) => { ((ucMasterScale)p).ArrowToMixer = (bool)args.NewValue; })) { });
        public bool ArrowToMixer
        {
            get { return (bool)GetValue(GradeProperty3); }
            set
            {
                SetValue(GradeProperty3, value);
                try
                {
                    BitmapImage bi;
                    //箭头是点亮的
                    if (value)
                    {
                        bi = new BitmapImage(new Uri(@"../Images/Arrow2g.png", UriKind.Relative));
                        this.imgArrowToMixer.Source = bi;
                    }
                    else
                    {
                        bi = new BitmapImage(new Uri(@"../Images/Arrow2w.png", UriKind.Relative));
                        this.imgArrowToMixer.Source = bi;
                    }
                }
                catch
                { }
            }
        }
        #endregion

        #region WeighingBucket报警
        /// <summary>
        /// GradeProperty4 holds the weighing-bucket alarm flag that UserControl_Loaded checks.
        /// </summary>
        public static readonly DependencyProperty GradeProperty4 =
            DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucMasterScale), new UIPropertyMetadata(false));

        /// <summary>
        /// The picture depends on both this flag and the scale type. For example, true with type
        /// "P" gives WeighingTank_P_Error.png, and true with type "L" gives
        /// WeighingTank_L_Error.png.
        /// </summary>
        public static readonly DependencyProperty xWeighingBucketAlarm =
            DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucMasterScale),
            new PropertyMetadata(false, new PropertyChangedCallback((DependencyObject p, DependencyPropertyChangedEventArgs args) => { ((ucMasterScale)p).WeighingBucketAlarm = (bool)args.NewValue; })) { });
        public bool WeighingBucketAlarm
        {
            get { return (bool)GetValue(GradeProperty4); }
            set
            {
                // The setter reassigns the image even when the value equals the stored one, so
                // Loaded can call it with true to redraw an existing alarm.
                SetValue(GradeProperty4, value);
                try
                {
                    BitmapImage bi;
                    //变为报警状态
                    if (value)
                    {
                        // Any scale type other than "P" takes the L picture here, as in Loaded.
                        bi = (Veltevex.MasterScaleType == "P") ? new BitmapImage(new Uri(@"../Images/WeighingTank_P_Error.png", UriKind.Relative)) : new BitmapImage(new Uri(@"../Images/WeighingTank_L_Error.png", UriKind.Relative));
                        this.imgWeighingBucket.Source = bi;
                    }
                    else
                    {
                        // Clearing the alarm restores the same normal picture that
                        // UserControl_Loaded chooses for this scale type.
                        bi = (Veltevex.MasterScaleType == "P") ? new BitmapImage(new Uri(@"../Images/WeighingTank_P.png", UriKind.Relative)) : new BitmapImage(new Uri(@"../Images/WeighingTank_L.png", UriKind.Relative));
                        this.imgWeighingBucket.Source = bi;
                    }
                }
                catch
                { }
            }
        }
        #endregion

        #region MiddleBucket报警
        /// <summary>
        /// GradeProperty, with no number, is the store for MiddleBucketAlarm, read by its getter
        /// and by UserControl_Loaded.
        /// </summary>
        public static readonly DependencyProperty GradeProperty =
            DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucMasterScale), new UIPropertyMetadata(false));

        /// <summary>
        /// Passes bound changes to the MiddleBucketAlarm setter, which swaps imgMiddlebucket
        /// between the RelayTank normal and error pictures.
        /// </summary>
        public static readonly DependencyProperty xMiddleBucketAlarm =
            DependencyProperty.Register("MiddleBucketAlarm", typeof(bool), typeof(ucMasterScale),
            new PropertyMetadata(false, new PropertyChangedCallback((DependencyObject p, DependencyPropertyChangedEventArgs args) => { ((ucMasterScale)p).MiddleBucketAlarm = (bool)args.NewValue; })) { });
        public bool MiddleBucketAlarm
        {
            get { return (bool)GetValue(GradeProperty); }
            set
            {
                SetValue(GradeProperty, value);
                try
                {
                    BitmapImage bi;
                    //变为报警状态
                    if (value)
                    {
                        // Follows the same type rule as the weighing bucket: "P" takes the P error
                        // picture, and any other value takes the L one.
                        bi = (Veltevex.MasterScaleType == "P") ? new BitmapImage(new Uri(@"../Images/RelayTank_P_Error.png", UriKind.Relative)) : new BitmapImage(new Uri(@"../Images/RelayTank_L_Error.png", UriKind.Relative));
                        this.imgMiddlebucket.Source = bi;
                    }
                    else
                    {
                        bi = (Veltevex.MasterScaleType == "P") ? new BitmapImage(new Uri(@"../Images/RelayTank_P.png", UriKind.Relative)) : new BitmapImage(new Uri(@"../Images/RelayTank_L.png", UriKind.Relative));
                        this.imgMiddlebucket.Source = bi;
                    }
                }
                catch
                { }
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 装载后
        /// 注意:当发布网站时,图片必须是Resource标示,这样才能从各种位置打开某图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unlike the property setters, this method reports errors to the user in a message box
            // instead of ignoring them.
            try
            {
                // Any MasterScaleType other than "P", including null, takes the long-scale
                // pictures and arrow position.
                BitmapImage bi;
                //如果是长形称
                if (Veltevex.MasterScaleType != "P")
                {
                    //称斗
                    bi = new BitmapImage(new Uri(@"../Images/WeighingTank_L.png", UriKind.Relative));
                    this.imgWeighingBucket.Source = bi;
                    //中间料斗
                    bi = new BitmapImage(new Uri(@"../Images/RelayTank_L.png", UriKind.Relative));
                    this.imgMiddlebucket.Source = bi;
                    // Moves the middle-bucket arrow 20 units left for the long layout (left -20,
                    // right +20), so its width is unchanged. The "P" layout below moves it 35
                    // units right instead.
                    imgArrowToMiddleBucket.Margin = new Thickness(-20, 0, 20, 0);
                }
                else
                {
                    //称斗
                    bi = new BitmapImage(new Uri(@"../Images/WeighingTank_P.png", UriKind.Relative));
                    this.imgWeighingBucket.Source = bi;
                    //中间料斗
                    bi = new BitmapImage(new Uri(@"../Images/RelayTank_P.png", UriKind.Relative));
                    this.imgMiddlebucket.Source = bi;
                    imgArrowToMiddleBucket.Margin = new Thickness(35, 0, -35, 0);
                }
                // Alarms raised before loading had their error pictures overwritten just above, so
                // setting true again restores them. A false alarm needs nothing, since the normal
                // picture is already shown.
                if (WeighingBucketAlarm) WeighingBucketAlarm = true;
                if (MiddleBucketAlarm) MiddleBucketAlarm = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region 称斗图片上应能进行手动操作
        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks do nothing unless SystemClass.RealTimeValue.runningState is MANUAL.
            if(SystemClass.RealTimeValue.runningState != RunningState.MANUAL)return;
            // ShowDialog opens the window modally, so this handler does not return until the
            // manual window is closed.
            ManualWindow manualWindow = new ManualWindow("1");
            manualWindow.ShowDialog();
        }
        #endregion

    }
}
