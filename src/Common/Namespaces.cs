// 只被 using 引用、其中无类型被使用的命名空间
namespace Common.Data { }
namespace Common.Runtime { }
namespace Common.ControlHelper { }
namespace Common.CommonControl { }
namespace Common.CommonMethod.ClassMethod { }
