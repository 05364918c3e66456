// 只被 MasterTest 各部分 using 引用、其中无类型被使用的命名空间
namespace AutoWeighingSystem.Business.View { }
namespace AutoWeighingSystem.Business.BLL { }
namespace AutoWeighingSystem.Business.Plugin { }
namespace AutoWeighingSystem.Business.Alarm { }
namespace AutoWeighingSystem.Business.ReminderManage { }
namespace AutoWeighingSystem.Business.FormulaManage { }
namespace AutoWeighingSystem.Business.DlgProgress { }
namespace AutoWeighingSystem.Business.StationUI.LeftControl { }
namespace AutoWeighingSystem.Business.StationUI.MiddleControl { }
namespace AutoWeighingSystem.Business.StationUI.RightControl { }
namespace AutoWeighingSystem.Business.UC { }
namespace AutoWeighingSystem.Business.Dialogs { }
namespace AutoWeighingSystem.Business.CommonSingle { }
namespace AutoWeighingSystem.Business.WeightManager { }
namespace AutoWeighingSystem.Business.StationUI.ReportStation { }
namespace AutoWeighingSystem.Business.StationUI.ScaleStation.ScaleDevice { }
