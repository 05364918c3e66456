// 只被 using 引用、没有类型的命名空间
namespace DTcms.BLL { }
namespace DTcms.Model { }
namespace DTcms.Common { }
