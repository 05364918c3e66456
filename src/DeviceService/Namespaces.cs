// Namespaces of the device layer that the stations only import.
namespace DeviceService.DataConvert { }
namespace DeviceService.DeviceCore { }
namespace DeviceService.TagDevice { }
namespace DeviceService.Device.PLCDevice { }
namespace LEDDeviceService.SerialPortPTL { }
namespace LEDDeviceService.Display { }
namespace DeviceFactory { }
namespace DeviceInterface { }
namespace DeviceService.DataCollection.DataAcquisition { }
