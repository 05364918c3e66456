/*
 * At startup, loads device settings from DeviceConfig.xml beside the executable, merges the
 * resource dictionary for the configured language, then opens the main window.
 */
using System;
using System.Windows;
using AutoWeighingSystem.Common;

namespace AutoWeighingSystem
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            System.Windows.Forms.Application.EnableVisualStyles();
            // 设定：Mtd 自 App.config 读取；设备设定自 DeviceConfig.xml；启动语言的字典
            Business.Common.SystemClass.LoadDeviceXml.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig.xml"));
            // Merged before MainWindow is built, so the window's resource lookups can find the
            // language entries.
            Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("Resources/Resources." + Mtd.Language + ".xaml", UriKind.Relative)
            });
            new MainWindow().Show();
        }
    }
}
