/*
 * Displays a liquid weighing station whose five boolean flags swap the pictures of three arrows
 * and two tanks between a normal image and a highlighted or error image. Four string dependency
 * properties only hold values for bindings. Each flag has a pair of properties: a registered
 * property whose change callback calls the CLR setter, and a separate attached-style property that
 * the CLR getter and setter actually store into. A click on the weighing area opens a
 * manual-operation dialog, but only in manual running mode. ShowRelayTankValue decides from the
 * user level which of two value display groups is visible.
 */
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.PropertyUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.UserControls
{
  /// <summary>
  /// ucLiquidScale.xaml 的交互逻辑
  /// </summary>
  public partial class ucLiquidScale : UserControl
  {
    /// <summary>
    /// InitializeComponent builds the named elements such as imgArrowToBucket and vbv1, which every
    /// image setter and ShowRelayTankValue write to.
    /// </summary>
    public ucLiquidScale()
    {
      InitializeComponent();
    }

    /// <summary>
    /// SettingValue, WeighingValue, RelayWeighingValue and RecordedValue are plain wrappers over
    /// their registered properties. Nothing in this class reads or parses them, so any text, null
    /// included, is accepted as is.
    /// </summary>
    public string SettingValue
    {
      get { return (string)GetValue(xSettingValue); }
      set { SetValue(xSettingValue, value); }
    }

    public static readonly DependencyProperty xSettingValue = DependencyProperty.Register("SettingValue", typeof(string), typeof(ucLiquidScale));

    public string WeighingValue
    {
      get { return (string)GetValue(xWeighingValue); }
      set { SetValue(xWeighingValue, value); }
    }

    public static readonly DependencyProperty xWeighingValue = DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucLiquidScale));

    public string RelayWeighingValue
    {
      get { return (string)GetValue(xRelayWeighingValue); }
      set { SetValue(xRelayWeighingValue, value); }
    }

    public static readonly DependencyProperty xRelayWeighingValue = DependencyProperty.Register("RelayWeighingValue", typeof(string), typeof(ucLiquidScale));

    public string RecordedValue
    {
      get { return (string)GetValue(xRecordedValue); }
      set { SetValue(xRecordedValue, value); }
    }

    public static readonly DependencyProperty xRecordedValue = DependencyProperty.Register("RecordedValue", typeof(string), typeof(ucLiquidScale));

    /// <summary>
    /// The getter and setter use GradeProperty1, not xArrowToBucket, so a value set here does not
    /// show up in xArrowToBucket. A value set through xArrowToBucket does reach this setter through
    /// its change callback. True puts Arrow8g.png in imgArrowToBucket and false puts Arrow8w.png.
    /// </summary>
    public bool ArrowToBucket
    {
      get { return (bool)GetValue(GradeProperty1); }
      set
      {
        // The flag is stored before the image is built, so if the image step throws, the getter
        // already reports the new value while the old picture stays on screen.
        SetValue(GradeProperty1, value);
        try
        {
          BitmapImage source;
          if (value)
          {
            source = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
            imgArrowToBucket.Source = source;
          }
          else
          {
            source = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
            imgArrowToBucket.Source = source;
          }
        }
        catch (Exception)
        {
          // Any exception from building or assigning the image is dropped with no rethrow, log or
          // message.
          return;
        }
      }
    }
    /// <summary>
    /// Storage behind the ArrowToBucket CLR property, defaulting to false. It is registered as
    /// attached under the name Grade1, but this class only uses it on its own instances.
    /// </summary>
    public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucLiquidScale), new UIPropertyMetadata(false));

    /// <summary>
    /// A change to this registered property, for example from a binding, is forwarded to the CLR
    /// setter, which stores the value in GradeProperty1 and swaps the image. WPF raises the
    /// callback only when the effective value changes, so a value that stays at the default false
    /// never runs the setter.
    /// </summary>
    public static readonly DependencyProperty xArrowToBucket = DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucLiquidScale), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale)p;
      instance.ArrowToBucket = (bool)args.NewValue;
    }));

    /// <summary>
    /// Works like ArrowToBucket, with GradeProperty2 as storage and imgArrowToMiddleBucket as the
    /// target image.
    /// </summary>
    public bool ArrowToMiddleBucket
    {
      get { return (bool)GetValue(GradeProperty2); }
      set
      {
        SetValue(GradeProperty2, value);
        try
        {
          BitmapImage source;
          if (value)
          {
            source = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
            imgArrowToMiddleBucket.Source = source;
          }
          else
          {
            source = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
            imgArrowToMiddleBucket.Source = source;
          }
        }
        catch (Exception)
        {
          return;
        }
      }
    }
    public static readonly DependencyProperty GradeProperty2 = DependencyProperty.RegisterAttached("Grade2", typeof(bool), typeof(ucLiquidScale), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xArrowToMiddleBucket = DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool), typeof(ucLiquidScale), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale)p;
      instance.ArrowToMiddleBucket = (bool)args.NewValue;
    }));

    /// <summary>
    /// Works like ArrowToBucket, with GradeProperty3 as storage and imgArrowToMixer as the target
    /// image.
    /// </summary>
    public bool ArrowToMixer
    {
      get { return (bool)GetValue(GradeProperty3); }
      set
      {
        SetValue(GradeProperty3, value);
        try
        {
          BitmapImage source;
          if (value)
          {
            source = new BitmapImage(new Uri("../Images/Arrow8g.png", UriKind.Relative));
            imgArrowToMixer.Source = source;
          }
          else
          {
            source = new BitmapImage(new Uri("../Images/Arrow8w.png", UriKind.Relative));
            imgArrowToMixer.Source = source;
          }
        }
        catch (Exception)
        {
          return;
        }
      }
    }
    public static readonly DependencyProperty GradeProperty3 = DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucLiquidScale), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xArrowToMixer = DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucLiquidScale), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale)p;
      instance.ArrowToMixer = (bool)args.NewValue;
    }));

    /// <summary>
    /// True shows WeighingTank_L_Error.png in imgWeighingBucket and false shows WeighingTank_L.png.
    /// The value is stored in GradeProperty4, which the callback on xWeighingBucketAlarm feeds.
    /// </summary>
    public bool WeighingBucketAlarm
    {
      get { return (bool)GetValue(GradeProperty4); }
      set
      {
        SetValue(GradeProperty4, value);
        try
        {
          BitmapImage source;
          if (value)
          {
            source = new BitmapImage(new Uri("../Images/WeighingTank_L_Error.png", UriKind.Relative));
            imgWeighingBucket.Source = source;
          }
          else
          {
            source = new BitmapImage(new Uri("../Images/WeighingTank_L.png", UriKind.Relative));
            imgWeighingBucket.Source = source;
          }
        }
        catch (Exception)
        {
          return;
        }
      }
    }
    public static readonly DependencyProperty GradeProperty4 = DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucLiquidScale), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xWeighingBucketAlarm = DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucLiquidScale), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale)p;
      instance.WeighingBucketAlarm = (bool)args.NewValue;
    }));

    /// <summary>
    /// Backed by GradeProperty, registered as Grade. It switches imgMiddlebucket between
    /// RelayTank_L_Error.png for true and RelayTank_L.png for false, and drops exceptions like the
    /// other setters.
    /// </summary>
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
            imgMiddlebucket.Source = new BitmapImage(new Uri("../Images/RelayTank_L_Error.png", UriKind.Relative)); ;
          }
          else
          {
            imgMiddlebucket.Source = new BitmapImage(new Uri("../Images/RelayTank_L.png", UriKind.Relative));
          }
        }
        catch (Exception)
        {
          return;
        }
      }
    }
    public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucLiquidScale), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xMiddleBucketAlarm = DependencyProperty.Register("MiddleBucketAlarm", typeof(bool), typeof(ucLiquidScale), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale)p;
      instance.MiddleBucketAlarm = (bool)args.NewValue;
    }));

    /// <summary>
    /// In manual mode the click opens ManualWindow with the argument "3" as a modal dialog, and
    /// this handler blocks until the dialog closes. In any other running state the click does
    /// nothing.
    /// </summary>
    private void gWeighingArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      if (SystemClass.RealTimeValue.runningState == RunningState.MANUAL)
      {
        ManualWindow manualwindow = new ManualWindow("3");
        manualwindow.ShowDialog();
      }
    }

    /// <summary>
    /// Below user level 9, the v1 group is removed and the v2 borders and text are shown; at level
    /// 9 or above the reverse happens. For example, level 8 shows tbv2 and level 9 shows tbv1.
    /// Collapsed gives up vbv1's layout space, while Hidden keeps the space of the other elements.
    /// </summary>
    public void ShowRelayTankValue()
    {
      try
      {
        if (Common.Mtd.UserLevel < 9)
        {
          vbv1.Visibility = Visibility.Collapsed;
          bd1v1.Visibility = Visibility.Hidden;
          bd2v1.Visibility = Visibility.Hidden;
          tbv1.Visibility = Visibility.Hidden;
          bd1v2.Visibility = Visibility.Visible;
          bd2v2.Visibility = Visibility.Visible;
          tbv2.Visibility = Visibility.Visible;
        }
        else
        {
          // This branch also undoes what an earlier call below level 9 set for vbv1 and the v2
          // boxes.
          vbv1.Visibility = Visibility.Visible;
          bd1v1.Visibility = Visibility.Visible;
          bd2v1.Visibility = Visibility.Visible;
          tbv1.Visibility = Visibility.Visible;
          bd1v2.Visibility = Visibility.Hidden;
          bd2v2.Visibility = Visibility.Hidden;
          tbv2.Visibility = Visibility.Hidden;
        }
      }
      catch (Exception ex)
      {
        // Any exception from reading the user level or setting visibility is shown in a message
        // box instead of reaching the caller.
        MessageBox.Show(ex.Message);
      }
    }
  }
}
