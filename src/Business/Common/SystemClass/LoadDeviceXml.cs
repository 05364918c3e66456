/*
 * Loads the device configuration XML into static lists that the rest of the program reads. Load
 * parses the file and builds two parallel models of every DeviceService element, then replaces the
 * device lists and, last, the label layouts. The device lists are built in locals and assigned
 * only after the loop finishes. A failure while reading devices therefore leaves all previous
 * lists in place, while a failure in the label part leaves only printBarcodes unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 设备设定：程序启动时自 DeviceConfig.xml 载入。每个 DeviceService 元素同时填入
    /// listDeviceServices（埠号为字串）与 listDeviceServices_1（DeviceService.Device 的形式）；
    /// PrintBarcode 元素为标签打印的版面。
    /// </summary>
    public static class LoadDeviceXml
    {
        /// <summary>
        /// Load replaces this list as a whole rather than clearing it, so code still holding the
        /// old list keeps seeing the old entries.
        /// </summary>
        public static List<DeviceService> listDeviceServices = new List<DeviceService>();
        /// <summary>
        /// Holds the same elements as listDeviceServices in the same order, with Port as an int
        /// plus the extra LineNo and Byte attributes.
        /// </summary>
        public static List<global::DeviceService.Device.DeviceService> listDeviceServices_1 = new List<global::DeviceService.Device.DeviceService>();
        public static List<PrintBarcode> printBarcodes = new List<PrintBarcode>();

        public static void Load(string path)
        {
            // Throws on a missing file or malformed XML before any static list is touched.
            XElement root = XElement.Load(path);
            List<DeviceService> services = new List<DeviceService>();
            List<global::DeviceService.Device.DeviceService> services_1 = new List<global::DeviceService.Device.DeviceService>();
            foreach (XElement ds in root.Elements("DeviceService"))
            {
                // A missing string attribute becomes null through the explicit cast. Missing
                // Length and Step default to 1 and DecimalDigit to 0. DataType is not read, so it
                // stays null.
                services.Add(new DeviceService
                {
                    Name = (string)ds.Attribute("Name"),
                    IP = (string)ds.Attribute("IP"),
                    Port = (string)ds.Attribute("Port"),
                    StationNo = (string)ds.Attribute("StationNo"),
                    listGroups = ds.Elements("Group").Select(g => new Group
                    {
                        Name = (string)g.Attribute("Name"),
                        listDevices = g.Elements("Device").Select(d => new Device
                        {
                            Title = (string)d.Attribute("Title"),
                            IO_Address = (string)d.Attribute("IO_Address"),
                            Length = (int?)d.Attribute("Length") ?? 1,
                            DecimalDigit = (int?)d.Attribute("DecimalDigit") ?? 0,
                            Step = (int?)d.Attribute("Step") ?? 1
                        }).ToList()
                    }).ToList()
                });
                // The (int) cast on Port throws when the attribute is missing or not an integer,
                // which aborts the whole load; the first model accepts any text. Byte defaults to
                // 1.
                services_1.Add(new global::DeviceService.Device.DeviceService
                {
                    Name = (string)ds.Attribute("Name"),
                    IP = (string)ds.Attribute("IP"),
                    Port = (int)ds.Attribute("Port"),
                    StationNo = (string)ds.Attribute("StationNo"),
                    LineNo = (string)ds.Attribute("LineNo"),
                    listGroups = ds.Elements("Group").Select(g => new global::DeviceService.Device.Group
                    {
                        Name = (string)g.Attribute("Name"),
                        listDevices = g.Elements("Device").Select(d => new global::DeviceService.Device.Device
                        {
                            Title = (string)d.Attribute("Title"),
                            IO_Address = (string)d.Attribute("IO_Address"),
                            Length = (int?)d.Attribute("Length") ?? 1,
                            DecimalDigit = (int?)d.Attribute("DecimalDigit") ?? 0,
                            Step = (int?)d.Attribute("Step") ?? 1,
                            Byte = (int?)d.Attribute("Byte") ?? 1
                        }).ToList()
                    }).ToList()
                });
            }
            listDeviceServices = services;
            listDeviceServices_1 = services_1;
            // Content is initialised from the Text attribute, since no Content attribute is read,
            // so each word prints its Text unless Content is changed later. X and Y default to 0.
            printBarcodes = root.Elements("PrintBarcode").Select(p => new PrintBarcode
            {
                StationName = (string)p.Attribute("StationName"),
                PrintName = (string)p.Attribute("PrintName"),
                printWords = p.Elements("PrintWord").Select(w => new PrintBarcode.PrintWord
                {
                    Key = (string)w.Attribute("Key"),
                    Text = (string)w.Attribute("Text"),
                    Content = (string)w.Attribute("Text"),
                    X = (int?)w.Attribute("X") ?? 0,
                    Y = (int?)w.Attribute("Y") ?? 0
                }).ToList(),
                printCodes = p.Elements("PrintCode").Select(c => new PrintBarcode.PrintCode
                {
                    Code = (string)c.Attribute("Code"),
                    X = (int?)c.Attribute("X") ?? 0,
                    Y = (int?)c.Attribute("Y") ?? 0
                }).ToList()
            }).ToList();
        }
    }
}
