// 只被 using 引用、没有类型的命名空间
namespace AutoWeighingSystem.Model { }
namespace AutoWeighingSystem.Model.BaseData { }
namespace AutoWeighingSystem.Model.BussinessData { }
namespace AutoWeighingSystem.Model.General { }
namespace AutoWeighingSystem.Model.Parameter { }
namespace AutoWeighingSystem.Model.Product { }
