// 只被 using 引用、其中无类型被使用的命名空间
namespace AutoScale.Common.ConvertHelper { }
