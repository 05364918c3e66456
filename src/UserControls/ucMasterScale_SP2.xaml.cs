/*
 * Displays a weighing tank with one arrow leading into it and one leading out to the mixer, plus
 * text values for a set point and a measured weight, all exposed as bindable dependency
 * properties. Each of the three bool properties has a registered property whose change callback
 * forwards the new value to a CLR setter. That setter stores the value in a separate attached
 * Grade property and swaps the matching picture. The tank picture depends on both the alarm flag
 * and Mtd.MasterScaleType, and the Loaded handler repeats that choice and also positions the mixer
 * arrow. A left click on the weighing area opens a manual window only while the system runs in
 * manual mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.PropertyUI;
using Common;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// Interaction logic for ucMasterScale_SP2.xaml
    /// </summary>
    public partial class ucMasterScale_SP2 : UserControl
    {
        /// <summary>
        /// Plain string properties with no change callback, so nothing in this class reacts when
        /// they change.
        /// </summary>
        public static readonly DependencyProperty xSettingValue =
            DependencyProperty.Register("SettingValue", typeof (string), typeof (ucMasterScale_SP2));

        public static readonly DependencyProperty xWeighingValue =
            DependencyProperty.Register("WeighingValue", typeof (string), typeof (ucMasterScale_SP2));

        /// <summary>
        /// Backing store read by the ArrowToBucket CLR getter. It matches the bound ArrowToBucket
        /// property only because the callback below copies each new value across.
        /// </summary>
        public static readonly DependencyProperty GradeProperty1 =
            DependencyProperty.RegisterAttached("Grade1", typeof (bool), typeof (ucMasterScale_SP2),
                                                new UIPropertyMetadata(false));

        /// <summary>
        /// Binding target for the arrow into the tank. WPF calls this callback only when the value
        /// actually changes, so with the default of false an initial false never reaches the setter
        /// and the picture is not reassigned. Example: the binding switches to true, the callback
        /// calls the setter, and the setter writes true to Grade1 and loads Arrow8g.png.
        /// </summary>
        public static readonly DependencyProperty xArrowToBucket =
            DependencyProperty.Register("ArrowToBucket", typeof (bool), typeof (ucMasterScale_SP2),
                                        new PropertyMetadata(
                                            default(bool),
                                            (p, args) =>
                                                {
                                                    var value = (ucMasterScale_SP2) p;
                                                    value.ArrowToBucket = (bool) args.NewValue;
                                                }));                

        /// <summary>
        /// Backing store read by the ArrowToMixer getter; it is filled by the ArrowToMixer
        /// callback, not written directly by a binding.
        /// </summary>
        public static readonly DependencyProperty GradeProperty2 =
            DependencyProperty.RegisterAttached("Grade2", typeof (bool), typeof (ucMasterScale_SP2),
                                                new UIPropertyMetadata(false));

        /// <summary>
        /// Follows the same forwarding pattern as the bucket arrow: a change pushes the value
        /// through the CLR setter, which updates Grade2 and the mixer arrow picture.
        /// </summary>
        public static readonly DependencyProperty xArrowToMixer =
            DependencyProperty.Register("ArrowToMixer", typeof (bool), typeof (ucMasterScale_SP2),
                                        new PropertyMetadata(
                                            default(bool),
                                            (p, args) =>
                                                {
                                                    var value = (ucMasterScale_SP2) p;
                                                    value.ArrowToMixer = (bool) args.NewValue;
                                                }));

        public static readonly DependencyProperty GradeProperty4 =
            DependencyProperty.RegisterAttached("Grade4", typeof (bool), typeof (ucMasterScale_SP2),
                                                new UIPropertyMetadata(false));

        /// <summary>
        /// The change callback forwards to the setter, which chooses between the error and normal
        /// tank pictures.
        /// </summary>
        public static readonly DependencyProperty xWeighingBucketAlarm =
            DependencyProperty.Register("WeighingBucketAlarm", typeof (bool), typeof (ucMasterScale_SP2),
                                        new PropertyMetadata(
                                            default(bool),
                                            (p, args) =>
                                                {
                                                    var value = (ucMasterScale_SP2) p;
                                                    value.WeighingBucketAlarm = (bool) args.NewValue;
                                                }));

        public ucMasterScale_SP2()
        {
            InitializeComponent();
        }

        public string SettingValue
        {
            get { return (string) GetValue(xSettingValue); }
            set { SetValue(xSettingValue, value); }
        }

        public string WeighingValue
        {
            get { return (string) GetValue(xWeighingValue); }
            set { SetValue(xWeighingValue, value); }
        }

        public bool ArrowToBucket
        {
            get { return (bool) GetValue(GradeProperty1); }
            set
            {
                SetValue(GradeProperty1, value);
                try
                {
                    // Arrow8g is used for true and Arrow8w for false. Any exception while building
                    // the image is swallowed, so the arrow keeps its previous picture and the
                    // stored value still changes.
                    imgArrowToBucket.Source = value
                                                  ? new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative))
                                                  : new BitmapImage(new Uri("../Images/Arrow8w.png",
                                                                            UriKind.Relative));
                }
                catch (Exception)
                {
                }
            }
        }

        public bool ArrowToMixer
        {
            get { return (bool) GetValue(GradeProperty2); }
            set
            {
                SetValue(GradeProperty2, value);
                try
                {
                    imgArrowToMixer.Source = value
                                                 ? new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative))
                                                 : new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
                }
                catch (Exception)
                {
                }
            }
        }

        public bool WeighingBucketAlarm
        {
            get { return (bool) GetValue(GradeProperty4); }
            set
            {
                SetValue(GradeProperty4, value);
                try
                {
                    // The picture comes from two inputs. With the alarm true, type "P" gives
                    // WeighingTank_P_Error and every other type gives WeighingTank_L_Error. The
                    // false branch makes the same choice between the plain pictures.
                    if (value)
                    {
                        BitmapImage img = Mtd.MasterScaleType == "P"
                                              ?
                                                  new BitmapImage(new Uri("../Images/WeighingTank_P_Error.png",
                                                                          UriKind.Relative))
                                              : new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png",
                                                                        UriKind.Relative));
                        imgWeighingBucket.Source = img;
                    }
                    else
                    {
                        BitmapImage img = Mtd.MasterScaleType == "P"
                                              ? new BitmapImage(new Uri("../Images/WeighingTank_P.png",
                                                                        UriKind.Relative))
                                              : new BitmapImage(new Uri("../Images/WeighingTank_L.png",
                                                                        UriKind.Relative));
                        imgWeighingBucket.Source = img;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Unlike the setters, this handler also sets the mixer arrow margin. Errors here are shown
        /// in a message box instead of being silently dropped.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only "P" gets the P picture and the shifted arrow here. Every other value gets the
                // L layout.
                if (Mtd.MasterScaleType != "P")
                {
                    // This draws the error tank when the alarm was already set before loading,
                    // and the normal tank otherwise.
                    BitmapImage img = new BitmapImage(new Uri(WeighingBucketAlarm ? "../Images/WeighingTank_L_Error.png" : "../Images/WeighingTank_L.png", UriKind.Relative));
                    imgWeighingBucket.Source = img;
                    imgArrowToMixer.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    BitmapImage img = new BitmapImage(new Uri(WeighingBucketAlarm ? "../Images/WeighingTank_P_Error.png" : "../Images/WeighingTank_P.png", UriKind.Relative));
                    imgWeighingBucket.Source = img;
                    // A left margin of 45 and a right margin of -45 move the arrow 45 units to the
                    // right without changing the space it takes up.
                    imgArrowToMixer.Margin = new Thickness(45, 0, -45, 0);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks in any running state other than MANUAL are ignored.
            if (SystemClass.RealTimeValue.runningState != RunningState.MANUAL)
                return;

            // ShowDialog blocks this handler until the manual window closes. The "1" argument is
            // passed through unchanged.
            ManualWindow win = new ManualWindow("1");
            win.ShowDialog();
        }
    }
}
