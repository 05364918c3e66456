/*
 * Drives a second liquid scale display with the same string properties, image-swapping flags and
 * manual-mode click as ucLiquidScale, plus a Loaded handler. Each boolean flag pairs a registered
 * property, whose change callback forwards into the CLR setter, with the property that setter
 * really stores into, before an arrow or tank image is swapped. Two paths set the visibility of
 * the v1 and v2 value groups. UserControl_Loaded hides the v1 group and vbv2 when the machine type
 * is 0, and ShowRelayTankValue sets visibility by user level, so for the elements both touch, the
 * later call wins.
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
  /// ucLiquidScale2.xaml 的交互逻辑
  /// </summary>
  public partial class ucLiquidScale2 : UserControl
  {
    /// <summary>
    /// Creates the named elements from XAML; the image setters and both visibility methods write to
    /// them.
    /// </summary>
    public ucLiquidScale2()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The four string properties only store values for bindings; this class never reads or
    /// converts them, so null or any text is kept as given.
    /// </summary>
    public string SettingValue
    {
      get { return (string)GetValue(xSettingValue); }
      set { SetValue(xSettingValue, value); }
    }

    public static readonly DependencyProperty xSettingValue = DependencyProperty.Register("SettingValue", typeof(string), typeof(ucLiquidScale2));

    public string WeighingValue
    {
      get { return (string)GetValue(xWeighingValue); }
      set { SetValue(xWeighingValue, value); }
    }

    public static readonly DependencyProperty xWeighingValue = DependencyProperty.Register("WeighingValue", typeof(string), typeof(ucLiquidScale2));

    public string RelayWeighingValue
    {
      get { return (string)GetValue(xRelayWeighingValue); }
      set { SetValue(xRelayWeighingValue, value); }
    }

    public static readonly DependencyProperty xRelayWeighingValue = DependencyProperty.Register("RelayWeighingValue", typeof(string), typeof(ucLiquidScale2));

    public string RecordedValue
    {
      get { return (string)GetValue(xRecordedValue); }
      set { SetValue(xRecordedValue, value); }
    }

    public static readonly DependencyProperty xRecordedValue = DependencyProperty.Register("RecordedValue", typeof(string), typeof(ucLiquidScale2));

    /// <summary>
    /// Reads and writes GradeProperty1, and the xArrowToBucket callback routes bound changes here.
    /// True selects Arrow8g.png and false selects Arrow8w.png for imgArrowToBucket.
    /// </summary>
    public bool ArrowToBucket
    {
      get { return (bool)GetValue(GradeProperty1); }
      set
      {
        // The flag is stored first, so a failed image load still leaves the new value readable
        // through the getter.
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
          // The exception is swallowed, and the arrow keeps its previous picture.
          return;
        }
      }
    }
    /// <summary>
    /// Attached-style storage named Grade1 with default false, read and written only by the
    /// ArrowToBucket CLR property.
    /// </summary>
    public static readonly DependencyProperty GradeProperty1 = DependencyProperty.RegisterAttached("Grade1", typeof(bool), typeof(ucLiquidScale2), new UIPropertyMetadata(false));

    /// <summary>
    /// Because the callback fires only when the effective value changes, binding false over the
    /// default false never calls the setter or sets an image.
    /// </summary>
    public static readonly DependencyProperty xArrowToBucket = DependencyProperty.Register("ArrowToBucket", typeof(bool), typeof(ucLiquidScale2), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale2)p;
      instance.ArrowToBucket = (bool)args.NewValue;
    }));

    /// <summary>
    /// Follows the ArrowToBucket scheme, with GradeProperty2 as storage and imgArrowToMiddleBucket
    /// as the target.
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
    public static readonly DependencyProperty GradeProperty2 = DependencyProperty.RegisterAttached("Grade2", typeof(bool), typeof(ucLiquidScale2), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xArrowToMiddleBucket = DependencyProperty.Register("ArrowToMiddleBucket", typeof(bool), typeof(ucLiquidScale2), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale2)p;
      instance.ArrowToMiddleBucket = (bool)args.NewValue;
    }));

    /// <summary>
    /// Follows the ArrowToBucket scheme, with GradeProperty3 as storage and imgArrowToMixer as the
    /// target.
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
    public static readonly DependencyProperty GradeProperty3 = DependencyProperty.RegisterAttached("Grade3", typeof(bool), typeof(ucLiquidScale2), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xArrowToMixer = DependencyProperty.Register("ArrowToMixer", typeof(bool), typeof(ucLiquidScale2), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale2)p;
      instance.ArrowToMixer = (bool)args.NewValue;
    }));

    /// <summary>
    /// Stored in GradeProperty4. True shows the WeighingTank_L_Error.png picture in
    /// imgWeighingBucket and false shows WeighingTank_L.png.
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
    public static readonly DependencyProperty GradeProperty4 = DependencyProperty.RegisterAttached("Grade4", typeof(bool), typeof(ucLiquidScale2), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xWeighingBucketAlarm = DependencyProperty.Register("WeighingBucketAlarm", typeof(bool), typeof(ucLiquidScale2), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale2)p;
      instance.WeighingBucketAlarm = (bool)args.NewValue;
    }));

    /// <summary>
    /// Stored in GradeProperty, named Grade. It switches imgMiddlebucket between
    /// RelayTank_L_Error.png and RelayTank_L.png.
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
    public static readonly DependencyProperty GradeProperty = DependencyProperty.RegisterAttached("Grade", typeof(bool), typeof(ucLiquidScale2), new UIPropertyMetadata(false));

    public static readonly DependencyProperty xMiddleBucketAlarm = DependencyProperty.Register("MiddleBucketAlarm", typeof(bool), typeof(ucLiquidScale2), new PropertyMetadata(false, (p, args) =>
    {
      var instance = (ucLiquidScale2)p;
      instance.MiddleBucketAlarm = (bool)args.NewValue;
    }));

    /// <summary>
    /// The manual dialog, created with the argument "3", opens modally only when the running state
    /// is MANUAL; otherwise the click is ignored.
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
    /// Below user level 9, vbv1 is collapsed, the v1 borders and text are hidden and the v2 ones
    /// are shown. At 9 or above, only bd1v1, bd2v1 and tbv1 are made visible, and vbv1 and the v2
    /// elements keep their current state. So after a call at level 8, a call at level 9 shows tbv1
    /// while vbv1 stays collapsed and tbv2 stays visible.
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
          bd1v1.Visibility = Visibility.Visible;
          bd2v1.Visibility = Visibility.Visible;
          tbv1.Visibility = Visibility.Visible;
        }
      }
      catch (Exception ex)
      {
        // Any exception is reported in a message box and not passed to the caller.
        MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Runs each time the control is loaded into the visual tree, which can be more than once. With
    /// MachineType 0 it hides vbv1, bd1v1, bd2v1 and vbv2 but leaves tbv1 and the v2 borders and
    /// text untouched; for any other type it does nothing. A later ShowRelayTankValue call at level
    /// 9 or above makes bd1v1 and bd2v1 visible again, while vbv2 is set only here.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        if (Common.Mtd.MachineType == 0)
        {
          vbv1.Visibility = Visibility.Hidden;
          bd1v1.Visibility = Visibility.Hidden;
          bd2v1.Visibility = Visibility.Hidden;
          vbv2.Visibility = Visibility.Hidden;
        }
      }
      catch (Exception ex)
      {
        // A failure, for example while reading the machine type, is shown in a message box so the
        // load continues.
        MessageBox.Show(ex.Message);
      }
    }
  }
}
