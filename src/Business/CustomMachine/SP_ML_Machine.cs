/*
 * Keeps the single-section weighing and discharge of its base, but waits for the
 * discharge-complete handshake before closing the batch. Both the PLC-running start and the
 * per-scale close-out are emptied, and the close-out runs from OnDischargeComplete through an
 * overridable hook.
 */
using System.Windows;

namespace AutoWeighingSystem.Business.CustomMachine
{
    /// <summary>
    /// 单段多线机台：称量与排料同单段机台（SSMachine），批次的收尾改在排料完成交握之后
    /// （OnDischargeComplete → OnALLScaleDischargeComplete），子类可覆写收尾。
    /// </summary>
    public class SP_ML_Machine : SSMachine
    {
        static SP_ML_Machine()
        {
            // The default style key is CustomTemplate's type, so this control uses the same theme
            // style as the base template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SP_ML_Machine), new FrameworkPropertyMetadata(typeof(CustomTemplate)));
        }

        /// <summary>
        /// PLC 运转中：子类（SP_ML_RMachine）先调用本方法，再自己建立批次、开始计量与工艺，
        /// 所以这里同 CustomTemplate 不做事（SSMachine 的开始会让批次建立两次、工艺走两步）
        /// </summary>
        protected override void OnPLCRunning()
        {
        }

        /// <summary>
        /// 各磅排料完成时不收尾，等排料完成交握
        /// </summary>
        protected override void ALLScaleDischargeComplete(bool disChargeComplete)
        {
        }

        protected override void OnDischargeComplete()
        {
            base.OnDischargeComplete();
            // Runs after the base handshake handling, so the batch is closed only once the PLC has
            // confirmed the discharge.
            OnALLScaleDischargeComplete();
        }

        /// <summary>
        /// 所有磅排料完成且交握完成：批次收尾（记录、完成批次、下一批或结束）
        /// </summary>
        protected virtual void OnALLScaleDischargeComplete()
        {
            // The call goes straight to SSMachine's close-out with true, bypassing this class's
            // empty override.
            base.ALLScaleDischargeComplete(true);
        }
    }
}
