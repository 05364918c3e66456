/*
 * WPF user control for one discharge station of MasterTest. It holds the current assignment and an
 * invalid-conduit flag, and during a discharge test it replaces its whole content with a single
 * line of text.
 */
using System.Windows.Controls;
using AutoWeighingSystem.Business.PropertyUI;

namespace AutoWeighingSystem.Business.StationUI
{
    /// <summary>
    /// MasterTest 的一个排料站画面：当前指派（分站名、导引物料），排料测试时显示所开的料桶与物料。
    /// </summary>
    public class MasterTest_ScaleTest : UserControl
    {
        /// <summary>
        /// 管线无效（不开排料口）
        /// </summary>
        public bool IsInvalidConduit { get; set; }
        /// <summary>
        /// 当前指派
        /// </summary>
        public Assignment NowAssignment { get; set; } = new Assignment();

        /// <summary>
        /// 排料测试：显示本站所开的料桶、物料与秤
        /// </summary>
        public void DischargeTest(FormulaDetail seq, string scaleType, MateriaeState materiaeState, AutoScale.Model.AWS.WorkOrderProcess workOrderProcess)
        {
            // Dispatcher.Invoke runs the update on the control's UI thread and waits for it, so
            // callers may come from worker threads. For example, sub-station S, scale type 2 and
            // barrel 5 show "S 2#5", followed by the material code and the material state.
            Dispatcher.Invoke(() => Content = NowAssignment.SubStationName + " " + scaleType + "#" + seq.BarrelNo + " " + workOrderProcess.MaterialCode + " " + materiaeState);
        }

        public class Assignment
        {
            public string SubStationName { get; set; }
            public GuideMaterial guideMaterial { get; set; } = new GuideMaterial();
        }

        public class GuideMaterial
        {
            public string MaterialCode { get; set; }
            public int BarrelNo { get; set; }
        }
    }
}
