/*
 * Opens a manual-mode window for one scale and makes at most one of five embedded panels (MI_P1,
 * MI_P2, MI_P3, MI_L1, MI_L3) visible. The panel is chosen from the scale number, that scale's
 * type flag and the machine type held in Common.Mtd. The constructor stores the scale number
 * before the XAML is built. Window_Loaded then picks a panel, hands it the scale number, calls
 * UcLoad and then OffButtonStatus, and sets the title. Window_Unloaded calls OffButtonStatus on
 * visible panels and then disposes every non-null panel, and both handlers report exceptions in a
 * message box instead of letting them propagate.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AutoWeighingSystem
{
    /// <summary>
    /// Interaction logic for ManualWindow.xaml
    /// </summary>
    public partial class ManualWindow : Window
    {   
        #region Fields

        /// <summary>
        /// Scale Number
        /// </summary>
        private string ScaleNo = string.Empty;

        #endregion

        #region Methods

        /// <summary>
        /// Method for Create Object for Class and Sending Parameter to Class
        /// </summary>
        public ManualWindow(string _ScaleNo)
        {
            // Kept for Window_Loaded, which reads it later to choose the panel, pass it on to that
            // panel and build the window title.
            ScaleNo = _ScaleNo;

            InitializeComponent();
        }

        /// <summary>
        /// Event for Load Form
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only "1", "2" and "3" are matched; any other value leaves every panel untouched
                // and only the title is set, so "4" gives the title "4 - Manual mode".
                switch (ScaleNo)
                {
                    case "1":   // Scale No 1
                        // Scale 1 reads MasterScaleType: a value of "P" picks one of the P panels
                        // by machine type, and any other value picks an L panel.
                        if (Common.Mtd.MasterScaleType == "P")
                        {
                            // Machine types 2 and 3 share MI_P1, type 0 uses MI_P2 and type 1 uses
                            // MI_P3; any other machine type under a "P" scale matches no branch,
                            // so no panel is made visible.
                            if (Common.Mtd.MachineType == 2 || Common.Mtd.MachineType == 3)
                            {
                                // Every branch repeats the same four steps in the same order: show
                                // the panel, set its ScaleNo, call UcLoad, then call
                                // OffButtonStatus.
                                MI_P1.Visibility = Visibility.Visible;
                                MI_P1.ScaleNo = ScaleNo;
                                MI_P1.UcLoad();
                                MI_P1.OffButtonStatus();
                            }
                            else if (Common.Mtd.MachineType == 0)
                            {
                                MI_P2.Visibility = Visibility.Visible;
                                MI_P2.ScaleNo = ScaleNo;
                                MI_P2.UcLoad();
                                MI_P2.OffButtonStatus();
                            }
                            else if (Common.Mtd.MachineType == 1)
                            {
                                MI_P3.Visibility = Visibility.Visible;
                                MI_P3.ScaleNo = ScaleNo;
                                MI_P3.UcLoad();
                                MI_P3.OffButtonStatus();
                            }
                        }
                        else
                        {
                            // Outside the "P" scale type, only machine type 1 gets MI_L3; every
                            // other value, including 0, 2, 3 and unknown ones, falls through to
                            // MI_L1.
                            if (Common.Mtd.MachineType == 1)
                            {
                                MI_L3.Visibility = Visibility.Visible;
                                MI_L3.ScaleNo = ScaleNo;
                                MI_L3.UcLoad();
                                MI_L3.OffButtonStatus();
                            }
                            else
                            {
                                MI_L1.Visibility = Visibility.Visible;
                                MI_L1.ScaleNo = ScaleNo;
                                MI_L1.UcLoad();
                                MI_L1.OffButtonStatus();
                            }
                        }
                        break;
                    case "2":   // Scale No 2
                        // Scale 2 uses the same selection as scale 1 but tests AssistantScaleType
                        // instead of MasterScaleType.
                        if (Common.Mtd.AssistantScaleType == "P")
                        {
                            if (Common.Mtd.MachineType == 2 || Common.Mtd.MachineType == 3)
                            {
                                MI_P1.Visibility = Visibility.Visible;
                                MI_P1.ScaleNo = ScaleNo;
                                MI_P1.UcLoad();
                                MI_P1.OffButtonStatus();
                            }
                            else if (Common.Mtd.MachineType == 0)
                            {
                                MI_P2.Visibility = Visibility.Visible;
                                MI_P2.ScaleNo = ScaleNo;
                                MI_P2.UcLoad();
                                MI_P2.OffButtonStatus();
                            }
                            else if (Common.Mtd.MachineType == 1)
                            {
                                MI_P3.Visibility = Visibility.Visible;
                                MI_P3.ScaleNo = ScaleNo;
                                MI_P3.UcLoad();
                                MI_P3.OffButtonStatus();
                            }
                        }
                        else
                        {
                            if (Common.Mtd.MachineType == 1)
                            {
                                MI_L3.Visibility = Visibility.Visible;
                                MI_L3.ScaleNo = ScaleNo;
                                MI_L3.UcLoad();
                                MI_L3.OffButtonStatus();
                            }
                            else
                            {
                                MI_L1.Visibility = Visibility.Visible;
                                MI_L1.ScaleNo = ScaleNo;
                                MI_L1.UcLoad();
                                MI_L1.OffButtonStatus();
                            }
                        }
                        break;
                    case "3":   // Scale No 3
                        // Scale 3 checks no scale type flag and always uses an L panel: MI_L3 for
                        // machine type 1 and MI_L1 for anything else.
                        if (Common.Mtd.MachineType == 1)
                        {
                            MI_L3.Visibility = Visibility.Visible;
                            MI_L3.ScaleNo = ScaleNo;
                            MI_L3.UcLoad();
                            MI_L3.OffButtonStatus();
                        }
                        else
                        {
                            MI_L1.Visibility = Visibility.Visible;
                            MI_L1.ScaleNo = ScaleNo;
                            MI_L1.UcLoad();
                            MI_L1.OffButtonStatus();
                        }
                        break;
                }

                // Variable Title
                Title = ScaleNo + " - Manual mode";
            }
            catch (Exception ex)
            {
                // Any exception from the selection or from a panel call is shown as a message, and
                // the steps after the failing one, including setting the title, are skipped.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Event for Close Form
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Button status is switched off only on panels that are visible at unload time, and
            // this happens before any panel is disposed.
            try
            {
                // Turn off Flickering Button
                if (MI_P1.Visibility == Visibility.Visible)
                    MI_P1.OffButtonStatus();
                if (MI_P2.Visibility == Visibility.Visible)
                    MI_P2.OffButtonStatus();
                if (MI_P3.Visibility == Visibility.Visible)
                    MI_P3.OffButtonStatus();
                if (MI_L1.Visibility == Visibility.Visible)
                    MI_L1.OffButtonStatus();
                if (MI_L3.Visibility == Visibility.Visible)
                    MI_L3.OffButtonStatus();

                // Garbage Collector UC
                if (MI_P1 != null)
                {
                    // Disposal does not check visibility, so hidden panels that were never loaded
                    // are disposed as well, as long as they are not null.
                    MI_P1.Dispose();
                }
                if (MI_P2 != null)
                {
                    MI_P2.Dispose();
                }
                if (MI_P3 != null)
                {
                    MI_P3.Dispose();
                }
                if (MI_L1 != null)
                {
                    MI_L1.Dispose();
                }
                if (MI_L3 != null)
                {
                    MI_L3.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A failure here is only reported; every panel after the call that threw is
                // neither switched off nor disposed.
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
