/*
 * Named list of devices; MasterNotify uses the first device as the request point and the second as
 * the answer point.
 */
using System.Collections.Generic;

namespace AutoWeighingSystem.Business.Common.SystemClass
{
    /// <summary>
    /// 点位组，以名称查找
    /// </summary>
    public class Group
    {
        public string Name { get; set; }
        public List<Device> listDevices { get; set; }
    }
}
