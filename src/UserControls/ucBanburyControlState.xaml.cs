/*
 * Shows one on/off flag as an image. The ControlState dependency property's change callback calls
 * the CLR setter, which stores the flag in the Grade1 attached property and loads G-on.png for
 * true or G-off.png for false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using AutoWeighingSystem.Business.Common;


namespace AutoWeighingSystem.UserControls
{
    /// <summary>
    /// 控制状态
    /// </summary>
    public partial class ucBanburyControlState : UserControl
    {
        public ucBanburyControlState()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty GradeProperty1 =
            DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucBanburyControlState), new UIPropertyMetadata(false));

        // 使用 DependencyProperty 作为 ControlState 的后备存储。  这使得 
        // 可对其执行动画处理、样式设置、绑定等操作
        public static readonly DependencyProperty xControlState =
            DependencyProperty.Register("ControlState", typeof(bool), typeof(ucBanburyControlState),
                new PropertyMetadata(false, new PropertyChangedCallback(
                    delegate(DependencyObject p, DependencyPropertyChangedEventArgs args)
                    {
                        if (p is ucBanburyControlState)
                        {
                            ucBanburyControlState tarcontrol = (ucBanburyControlState)p;
                            tarcontrol.ControlState = (bool)args.NewValue;
                        }
                    })));
        /// <summary>
        /// 控制状态
        /// </summary>
        public bool ControlState
        {
            // Reads Grade1, not the ControlState registration; a binding to ControlState reaches
            // this property only through the change callback, which calls the setter.
            get { return (bool)GetValue(GradeProperty1); }
            set
            {
                // The flag is stored before the image is loaded, so the getter returns the new
                // value even if the bitmap fails.
                SetValue(GradeProperty1, value);

                // Any exception from building or assigning the bitmap is caught and ignored,
                // leaving the previous picture in place.
                try
                {
                    imgControlState.Source = value ? new BitmapImage(new Uri("../Images/G-on.png", UriKind.Relative))
                    : new BitmapImage(new Uri("../Images/G-off.png", UriKind.Relative));
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
