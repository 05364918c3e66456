// 只被 using 引用、没有类型的命名空间
namespace AutoScale.BLL.AWS.WeighingMaterialRecord { }
namespace AutoScale.Model.AWS.WeighingMaterialRecord { }
namespace AutoScale.BLL.Common { }
namespace AutoScale.BLL.DataService { }
namespace AutoScale.BLL.Equipment { }
namespace AutoScale.BLL.Requirement { }
namespace AutoScale.BLL.SYS { }
