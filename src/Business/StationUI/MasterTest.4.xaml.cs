/*
 * Copies one batch of controller readings into the shared alarm flags. The handler walks every key
 * in the supplied dictionary and picks the flag whose address string equals that key. It stores
 * true when the value text is exactly "1" and false otherwise. Each key writes a different flag,
 * so the order in which the dictionary yields its keys never changes the outcome. Flags whose keys
 * are absent from a batch keep their earlier values, so a partial batch updates only the flags it
 * names. Any exception ends the loop early and goes to the error log instead of reaching the
 * caller.
 */
#region using 引入
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

// 自研命名空间
using AutoWeighingSystem;
using Common;
using AutoScale.BLL;
using AutoWeighingSystem.Business.CommonSingle;
using AutoWeighingSystem.Business.Common;
using PropertyUI = AutoWeighingSystem.Business.PropertyUI;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

#endregion

namespace AutoWeighingSystem.Business.StationUI
{
    public partial class MasterTest : UserControl
    {

        //------------------------------- 委托回调:信息通知 -------------------------//
        # region  委托回调:信息通知
        /// <summary>
        /// 当信息通知发现变化时 调用
        /// </summary>
        private void FpAlarm_ReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The try covers the whole loop, so one failing entry abandons the rest of the batch.
            // Flags written before the failure keep their new values, and keys later in the same
            // batch are not applied until a later call brings them again.
            try
            {
                // A Dictionary cannot hold the same key twice, so each flag is written at most
                // once per call. If pointValue itself is null, reading Keys throws, the catch logs
                // it, and no flag changes.
                foreach (var key in pointValue.Keys)
                {
                    // The switch compares strings with ordinal, case-sensitive equality, so the
                    // key must match exactly. "M0800" sets HostTimeout, while "m0800" or " M0800"
                    // match no case and fall through to default.
                    switch (key)
                    {
                        // Every case follows one pattern: the address in the label alone chooses
                        // which property is written, and the value under that key alone decides
                        // whether it becomes true or false.
                        case "M0800":
                            // The stored value is turned to text with ToString and compared with
                            // "1". For example, "1" gives true, while "0", "", "01", "1 " or
                            // "true" all give false. Any value other than exactly "1" therefore
                            // clears the flag rather than leaving it as it was. A null value makes
                            // ToString throw and ends the batch in the catch.
                            SystemClass.RealTimeValue.MachineAlarm.HostTimeout = (pointValue[key].ToString() == "1") ? true : false; //东侧超时
                            // Each section ends with break because C# does not let control fall
                            // from one non-empty case section into the next; without it the switch
                            // would not compile.
                            break;
                        // Trailing spaces after a case label lie outside the string literal, so
                        // the key compared is still exactly the quoted text.
                        case "M0801": 
                            SystemClass.RealTimeValue.MachineAlarm.HostBlowerOverload = (pointValue[key].ToString() == "1") ? true : false; //东侧引风机过载
                            break;
                        case "M0802":
                            // Each assignment writes straight to the shared alarm object. Any
                            // other code that reads MachineAlarm while this loop is still running
                            // can therefore see a batch that is only partly applied.
                            SystemClass.RealTimeValue.MachineAlarm.HostVibrationMotorOverload = (pointValue[key].ToString() == "1") ? true : false;  //东侧振动电机过载
                            break;
                        case "M0803":
                            // The range flag is written exactly like the overload flags. The
                            // handler only mirrors the bit and does no range check of its own on
                            // any weight value.
                            SystemClass.RealTimeValue.MachineAlarm.HostSaidReadValueOverRange = (pointValue[key].ToString() == "1") ? true : false; //东侧贮料斗读值超量程
                            break;
                        case "M0804": 
                            // A communication flag is just one more bit here. Nothing in this
                            // handler links one flag to another, so the remaining keys are still
                            // applied whatever this flag holds.
                            SystemClass.RealTimeValue.MachineAlarm.HostCommunicationAnomaly = (pointValue[key].ToString() == "1") ? true : false; //东侧读头通信异常
                            break;
                        case "M0805": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMiddleBucketMotionMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //东侧中间斗电机过载
                            break;
                        case "M0806": 
                            // The storage hopper scrap flag and the middle bucket scrap flag
                            // written next are separate properties, so a batch can raise one
                            // without touching the other.
                            SystemClass.RealTimeValue.MachineAlarm.HostScrap = (pointValue[key].ToString() == "1") ? true : false; //东侧贮料斗报废
                            break;
                        case "M0807": 
                            SystemClass.RealTimeValue.MachineAlarm.HostmiddleBucketScrap = (pointValue[key].ToString() == "1") ? true : false; //东侧中间斗报废
                            break;
                        // Addresses M0808 and M0809 have no case, so the numbering jumps from
                        // M0807 to M0810. A key such as M0808 in the batch reaches default and
                        // changes nothing.
                        case "M0810":
                            // The twelve Host tolerance flags use consecutive addresses M0810 to
                            // M0821. The flag number equals the address minus 809, so M0815 minus
                            // 809 is 6, which gives HostMeteringOverproof_NO_6.
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_1 = (pointValue[key].ToString() == "1") ? true : false; //东侧1号计量超差
                            break;
                        case "M0811": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_2 = (pointValue[key].ToString() == "1") ? true : false; //东侧2号计量超差
                            break;
                        case "M0812": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_3 = (pointValue[key].ToString() == "1") ? true : false; //东侧3号计量超差
                            break;
                        case "M0813":
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_4 = (pointValue[key].ToString() == "1") ? true : false; //东侧4号计量超差
                            break;
                        case "M0814": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_5 = (pointValue[key].ToString() == "1") ? true : false; //东侧5号计量超差
                            break;
                        case "M0815":
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_6 = (pointValue[key].ToString() == "1") ? true : false; //东侧6号计量超差
                            break;
                        case "M0816": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_7 = (pointValue[key].ToString() == "1") ? true : false; //东侧7号计量超差
                            break;
                        case "M0817":
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_8 = (pointValue[key].ToString() == "1") ? true : false; //东侧8号计量超差
                            break;
                        case "M0818":
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_9 = (pointValue[key].ToString() == "1") ? true : false; //东侧9号计量超差
                            break;
                        case "M0819":
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_10 = (pointValue[key].ToString() == "1") ? true : false; //东侧10计量超差
                            break;
                        case "M0820": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_11 = (pointValue[key].ToString() == "1") ? true : false; //东侧11号计量超差
                            break;
                        case "M0821": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMeteringOverproof_NO_12 = (pointValue[key].ToString() == "1") ? true : false; //东侧12号计量超差
                            break;
                        case "M0822": 
                            // The OneArea low-level flags follow at M0822 to M0833. The flag
                            // number equals the address minus 821, so M0826 gives
                            // OneAreaLowDataLevel_NO_5.
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_1 = (pointValue[key].ToString() == "1") ? true : false; //北侧1号低料位
                            break;
                        case "M0823": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_2 = (pointValue[key].ToString() == "1") ? true : false; //北侧2低料位
                            break;
                        case "M0824": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_3 = (pointValue[key].ToString() == "1") ? true : false; //北侧3低料位
                            break;
                        case "M0825": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_4 = (pointValue[key].ToString() == "1") ? true : false; //北侧4低料位
                            break;
                        case "M0826":
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_5 = (pointValue[key].ToString() == "1") ? true : false; //北侧5低料位
                            break;
                        case "M0827": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_6 = (pointValue[key].ToString() == "1") ? true : false; //北侧6低料位
                            break;
                        case "M0828": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_7 = (pointValue[key].ToString() == "1") ? true : false; //北侧7低料位
                            break;
                        case "M0829": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_8 = (pointValue[key].ToString() == "1") ? true : false; //北侧8低料位
                            break;
                        case "M0830": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_9 = (pointValue[key].ToString() == "1") ? true : false; //北侧9低料位
                            break;
                        case "M0831": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_10 = (pointValue[key].ToString() == "1") ? true : false; //北侧10低料位
                            break;
                        case "M0832": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_11 = (pointValue[key].ToString() == "1") ? true : false; //北侧11低料位
                            break;
                        case "M0833":
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLowDataLevel_NO_12 = (pointValue[key].ToString() == "1") ? true : false; //北侧12低料位
                            break;
                        case "M0834":
                            // From M0834 the Deputy group repeats the Host layout in the same
                            // order: timeout, blower, vibration motor, range, communication,
                            // middle bucket motor, then the two scrap flags. Each sits 34
                            // addresses above its Host counterpart; for example, M0801 plus 34 is
                            // M0835, DeputyBlowerOverload.
                            SystemClass.RealTimeValue.MachineAlarm.DeputyTimeout = (pointValue[key].ToString() == "1") ? true : false; //西侧超时
                            break;
                        case "M0835": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyBlowerOverload = (pointValue[key].ToString() == "1") ? true : false; //西侧引风机过载
                            break;
                        case "M0836": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyVibrationMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //西侧振动电机过载
                            break;
                        case "M0837": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputySaidReadValueOverRange = (pointValue[key].ToString() == "1") ? true : false; //西侧贮料斗读值超量程
                            break;
                        case "M0838": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyCommunicationAnomaly = (pointValue[key].ToString() == "1") ? true : false; //西侧读头通信异常
                            break;
                        case "M0839": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMiddleBucketMotionMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //西侧中间斗电机过载
                            break;
                        case "M0840": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyScrap = (pointValue[key].ToString() == "1") ? true : false; //西侧贮料斗报废
                            break;
                        case "M0841": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputymiddleBucketScrap = (pointValue[key].ToString() == "1") ? true : false; //西侧中间斗报废
                            break;
                        // M0842 and M0843 have no case, which matches the M0808 and M0809 gap on
                        // the Host side. The tolerance flags resume at M0844 and run to M0855,
                        // with the flag number equal to the address minus 843, so M0850 gives
                        // NO_7.
                        case "M0844": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_1 = (pointValue[key].ToString() == "1") ? true : false; //西侧1号计量超差
                            break;
                        case "M0845":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_2 = (pointValue[key].ToString() == "1") ? true : false; //西侧2号计量超差
                            break;
                        case "M0846":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_3 = (pointValue[key].ToString() == "1") ? true : false; //西侧3号计量超差
                            break;
                        case "M0847":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_4 = (pointValue[key].ToString() == "1") ? true : false; //西侧4号计量超差
                            break;
                        case "M0848":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_5 = (pointValue[key].ToString() == "1") ? true : false; //西侧5号计量超差
                            break;
                        case "M0849":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_6 = (pointValue[key].ToString() == "1") ? true : false; //西侧6号计量超差
                            break;
                        case "M0850": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_7 = (pointValue[key].ToString() == "1") ? true : false; //西侧7号计量超差
                            break;
                        case "M0851": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_8 = (pointValue[key].ToString() == "1") ? true : false; //西侧8号计量超差
                            break;
                        case "M0852": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_9 = (pointValue[key].ToString() == "1") ? true : false; //西侧9号计量超差
                            break;
                        case "M0853": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_10 = (pointValue[key].ToString() == "1") ? true : false; //西侧10计量超差
                            break;
                        case "M0854":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_11 = (pointValue[key].ToString() == "1") ? true : false; //西侧11号计量超差
                            break;
                        case "M0855":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMeteringOverproof_NO_12 = (pointValue[key].ToString() == "1") ? true : false; //西侧12号计量超差
                            break;
                        case "M0856":
                            // The TwoArea low-level flags take M0856 to M0867, which is the
                            // OneArea block plus 34. The flag number equals the address minus 855,
                            // so M0860 gives TwoAreaLowDataLevel_NO_5.
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_1 = (pointValue[key].ToString() == "1") ? true : false; //南侧1号低料位
                            break;
                        case "M0857": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_2 = (pointValue[key].ToString() == "1") ? true : false; //南侧2号低料位
                            break;
                        case "M0858": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_3 = (pointValue[key].ToString() == "1") ? true : false; //南侧3号低料位
                            break;
                        case "M0859": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_4 = (pointValue[key].ToString() == "1") ? true : false; //南侧4号低料位
                            break;
                        case "M0860":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_5 = (pointValue[key].ToString() == "1") ? true : false; //南侧5号低料位
                            break;
                        case "M0861":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_6 = (pointValue[key].ToString() == "1") ? true : false; //南侧6号低料位
                            break;
                        case "M0862":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_7 = (pointValue[key].ToString() == "1") ? true : false; //南侧7号低料位
                            break;
                        case "M0863": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_8 = (pointValue[key].ToString() == "1") ? true : false; //南侧8号低料位
                            break;
                        case "M0864": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_9 = (pointValue[key].ToString() == "1") ? true : false; //南侧9号低料位
                            break;
                        case "M0865":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_10 = (pointValue[key].ToString() == "1") ? true : false; //南侧10低料位
                            break;
                        case "M0866": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_11 = (pointValue[key].ToString() == "1") ? true : false; //南侧11低料位
                            break;
                        case "M0867":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLowDataLevel_NO_12 = (pointValue[key].ToString() == "1") ? true : false; //南侧12低料位
                            break;
                        case "M0868":
                            // The Liquid group keeps the Host slot positions, M0800 plus 68, for
                            // timeout, range, communication and the two scrap flags. It fills the
                            // other three slots with its own motor overload, shortage and
                            // emergency stop flags.
                            SystemClass.RealTimeValue.MachineAlarm.LiquidTimeout = (pointValue[key].ToString() == "1") ? true : false; //中间斗超时
                            break;
                        case "M0869": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //中间斗电机过载
                            break;
                        case "M0870":
                            // LiquidStressShortage has no Host or Deputy counterpart in this map;
                            // it is the only shortage-type flag this handler sets.
                            SystemClass.RealTimeValue.MachineAlarm.LiquidStressShortage = (pointValue[key].ToString() == "1") ? true : false; //中间斗称读值不足
                            break;
                        case "M0871": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidSaidReadValueOverRange = (pointValue[key].ToString() == "1") ? true : false; //中间斗称读值超量程
                            break;
                        case "M0872": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidCommunicationAnomaly = (pointValue[key].ToString() == "1") ? true : false; //中间斗称通信异常
                            break;
                        case "M0873": 
                            // The emergency stop bit is mirrored like any other alarm. This
                            // handler sends nothing back to the controller and halts nothing
                            // itself; it only updates the flag.
                            SystemClass.RealTimeValue.MachineAlarm.LiquidEmergencyStop = (pointValue[key].ToString() == "1") ? true : false; //中间斗急停
                            break;
                        case "M0874":
                            SystemClass.RealTimeValue.MachineAlarm.LiquidScrap = (pointValue[key].ToString() == "1") ? true : false; //中间斗报废
                            break;
                        case "M0875":
                            // M0875 sets LiquidmiddleBucketScrap, a property separate from the
                            // LiquidScrap set by M0874, so the two keys never overwrite each
                            // other.
                            SystemClass.RealTimeValue.MachineAlarm.LiquidmiddleBucketScrap = (pointValue[key].ToString() == "1") ? true : false; //中间斗报废
                            break;
                        case "M0878": 
                            // After a two-address gap at M0876 and M0877, the twelve Liquid
                            // tolerance flags use M0878 to M0889. The flag number equals the
                            // address minus 877, so M0883 gives LiquidMeteringOverproof_NO_6.
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_1 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0879": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_2 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0880": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_3 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0881": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_4 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0882": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_5 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0883": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_6 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0884": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_7 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0885": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_8 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0886":
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_9 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0887": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_10 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0888": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_11 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0889": 
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMeteringOverproof_NO_12 = (pointValue[key].ToString() == "1") ? true : false; //中计量超差
                            break;
                        case "M0890": 
                            // Only eight OneAreaLiquid low-level flags exist, at M0890 to M0897,
                            // with the flag number equal to the address minus 889. This differs
                            // from the twelve-flag blocks above.
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_1 = (pointValue[key].ToString() == "1") ? true : false; //中间1低料位
                            break;
                        case "M0891": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_2 = (pointValue[key].ToString() == "1") ? true : false; //中间2低料位
                            break;
                        case "M0892":
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_3 = (pointValue[key].ToString() == "1") ? true : false; //中间3低料位
                            break;
                        case "M0893":
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_4 = (pointValue[key].ToString() == "1") ? true : false; //中间4低料位
                            break;
                        case "M0894":
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_5 = (pointValue[key].ToString() == "1") ? true : false; //中间5低料位
                            break;
                        case "M0895": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_6 = (pointValue[key].ToString() == "1") ? true : false; //中间6低料位
                            break;
                        case "M0896": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_7 = (pointValue[key].ToString() == "1") ? true : false; //中间7低料位
                            break;
                        case "M0897": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaLiquidLowDataLevel_NO_8 = (pointValue[key].ToString() == "1") ? true : false; //中间8低料位
                            break;
                        case "M0898":
                            // From M0898 the keys stop forming repeating numbered blocks. Each
                            // address maps to a single named flag, so a new controller point here
                            // needs its own case.
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaControlBoxError = (pointValue[key].ToString() == "1") ? true : false; //北侧控制箱故障
                            break;
                        case "M0899": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaVibrationMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //北侧振动电机过载
                            break;
                        case "M0900":
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaStirMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //北侧搅拌电机过载
                            break;
                        case "M0901": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaOilingMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //北侧加油电机过载
                            break;
                        case "M0902":
                            // The two full flags for OneArea and TwoArea sit side by side at M0902
                            // and M0903, not 34 apart like the control box and motor flags.
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaPrecipitronFull = (pointValue[key].ToString() == "1") ? true : false; //北侧沉降斗满仓
                            break;
                        case "M0903":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaPrecipitronFull = (pointValue[key].ToString() == "1") ? true : false; //南侧沉降斗满仓
                            break;
                        case "M0904":
                            // The feed overload flags pair up by address: A_Line takes M0904 and
                            // B_Line takes the next address, M0905.
                            SystemClass.RealTimeValue.MachineAlarm.A_LineFeedOverload = (pointValue[key].ToString() == "1") ? true : false; //一料线送料电机过载
                            break;
                        case "M0905": 
                            SystemClass.RealTimeValue.MachineAlarm.B_LineFeedOverload = (pointValue[key].ToString() == "1") ? true : false; //二料线送料电机过载
                            break;
                        case "M0906":
                            // The four partial-error flags run A powder, A liquid, B powder, B
                            // liquid in address order, from M0906 to M0909.
                            SystemClass.RealTimeValue.MachineAlarm.A_LinePowderPartialError = (pointValue[key].ToString() == "1") ? true : false; //一料线粉料偏量
                            break;
                        case "M0907": 
                            SystemClass.RealTimeValue.MachineAlarm.A_LineLiquidPartialError = (pointValue[key].ToString() == "1") ? true : false; //一料线液料偏量
                            break;
                        case "M0908":
                            SystemClass.RealTimeValue.MachineAlarm.B_LinePowderPartialError = (pointValue[key].ToString() == "1") ? true : false; //二料线粉料偏量
                            break;
                        case "M0909": 
                            SystemClass.RealTimeValue.MachineAlarm.B_LineLiquidPartialError = (pointValue[key].ToString() == "1") ? true : false; //二料线液料偏量
                            break;
                        case "M0910": 
                            // The Host and Deputy fan overloads at M0910 and M0911 are properties
                            // separate from the blower overloads at M0801 and M0835, and each is
                            // set only by its own key.
                            SystemClass.RealTimeValue.MachineAlarm.HostFanOverload = (pointValue[key].ToString() == "1") ? true : false; //东侧风机过载
                            break;
                        case "M0911":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyFanOverload = (pointValue[key].ToString() == "1") ? true : false; //西侧风机过载
                            break;
                        case "M0912":
                            // The discharge-error flags run in Host, Deputy, Liquid order across
                            // M0912 to M0917. Each group takes a plain flag and then its
                            // middle-bucket flag.
                            SystemClass.RealTimeValue.MachineAlarm.HostDischargeError = (pointValue[key].ToString() == "1") ? true : false; //东侧下料错误
                            break;
                        case "M0913": 
                            SystemClass.RealTimeValue.MachineAlarm.HostMiddleBucketDischargeError = (pointValue[key].ToString() == "1") ? true : false; //东侧中间斗下料错误
                            break;
                        case "M0914":
                            SystemClass.RealTimeValue.MachineAlarm.DeputyDischargeError = (pointValue[key].ToString() == "1") ? true : false; //西侧下料错误
                            break;
                        case "M0915": 
                            SystemClass.RealTimeValue.MachineAlarm.DeputyMiddleBucketDischargeError = (pointValue[key].ToString() == "1") ? true : false; //西侧中间斗下料错误
                            break;
                        case "M0916":
                            SystemClass.RealTimeValue.MachineAlarm.LiquidDischargeError = (pointValue[key].ToString() == "1") ? true : false; //中下料错误
                            break;
                        case "M0917":
                            SystemClass.RealTimeValue.MachineAlarm.LiquidMiddleBucketDischargeError = (pointValue[key].ToString() == "1") ? true : false; //中间斗下料错误
                            break;
                        case "M0918":
                            // The box communication flags come as material box then valve box:
                            // first for OneArea at M0918 and M0919, then the same pair for TwoArea
                            // at M0920 and M0921.
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaMaterialBoxCommunicationError = (pointValue[key].ToString() == "1") ? true : false; //北侧料盒通信故障
                            break;
                        case "M0919": 
                            SystemClass.RealTimeValue.MachineAlarm.OneAreaValveBoxCommunicationError = (pointValue[key].ToString() == "1") ? true : false; //北侧阀箱通信故障
                            break;
                        case "M0920":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaMaterialBoxCommunicationError = (pointValue[key].ToString() == "1") ? true : false; //南侧料盒通信故障
                            break;
                        case "M0921":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaValveBoxCommunicationError = (pointValue[key].ToString() == "1") ? true : false; //南侧阀箱通信故障
                            break;
                        case "M0922":
                            SystemClass.RealTimeValue.MachineAlarm.RubberCommunicationError = (pointValue[key].ToString() == "1") ? true : false; //胶皮带通信故障
                            break;
                        // M0923 has no case, so the TwoAreaLiquid low-level flags start at M0924.
                        // The eight flags run to M0931, with the flag number equal to the address
                        // minus 923, so M0928 gives TwoAreaLiquidLowDataLevel_NO_5.
                        case "M0924":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_1 = (pointValue[key].ToString() == "1") ? true : false; //南侧1低料位
                            break;
                        case "M0925":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_2 = (pointValue[key].ToString() == "1") ? true : false; //南侧2低料位
                            break;
                        case "M0926": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_3 = (pointValue[key].ToString() == "1") ? true : false; //南侧3低料位
                            break;
                        case "M0927": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_4 = (pointValue[key].ToString() == "1") ? true : false; //南侧4低料位
                            break;
                        case "M0928": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_5 = (pointValue[key].ToString() == "1") ? true : false; //南侧5低料位
                            break;
                        case "M0929":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_6 = (pointValue[key].ToString() == "1") ? true : false; //南侧6低料位
                            break;
                        case "M0930":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_7 = (pointValue[key].ToString() == "1") ? true : false; //南侧7低料位
                            break;
                        case "M0931": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaLiquidLowDataLevel_NO_8 = (pointValue[key].ToString() == "1") ? true : false; //南侧8低料位
                            break;
                        case "M0932":
                            // The TwoArea control box and motor flags at M0932 to M0935 keep the
                            // same order as the OneArea set at M0898 to M0901, 34 addresses
                            // higher.
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaControlBoxError = (pointValue[key].ToString() == "1") ? true : false; // 南侧控制箱故障
                            break;
                        case "M0933":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaVibrationMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //南侧振动电机过载
                            break;
                        case "M0934":
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaStirMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //南侧搅拌电机过载
                            break;
                        case "M0935": 
                            SystemClass.RealTimeValue.MachineAlarm.TwoAreaOilingMotorOverload = (pointValue[key].ToString() == "1") ? true : false; //南侧加油电机过载
                            break;
                        case "M0936": 
                            // The Rubber flags close the map at M0936 to M0942. They are an
                            // emergency stop, then three motor overloads whose suffix equals the
                            // address minus 936, then two scrap flags and a timeout.
                            SystemClass.RealTimeValue.MachineAlarm.RubberEmergencyStop = (pointValue[key].ToString() == "1") ? true : false; //胶皮带急停
                            break;
                        case "M0937": 
                            SystemClass.RealTimeValue.MachineAlarm.RubberMotorOverload1 = (pointValue[key].ToString() == "1") ? true : false; //胶皮带送料电机1过载
                            break;
                        case "M0938": 
                            SystemClass.RealTimeValue.MachineAlarm.RubberMotorOverload2 = (pointValue[key].ToString() == "1") ? true : false; //胶皮带送料电机2过载
                            break;
                        case "M0939": 
                            SystemClass.RealTimeValue.MachineAlarm.RubberMotorOverload3 = (pointValue[key].ToString() == "1") ? true : false; //胶皮带送料电机3过载
                            break;
                        case "M0940":
                            SystemClass.RealTimeValue.MachineAlarm.RubberScrap = (pointValue[key].ToString() == "1") ? true : false; //胶皮带报废
                            break;
                        case "M0941":
                            // RubberScrap and RubberDeliveryScrap are distinct properties, so both
                            // can be true at once when the batch carries "1" for both keys.
                            SystemClass.RealTimeValue.MachineAlarm.RubberDeliveryScrap = (pointValue[key].ToString() == "1") ? true : false; //送料斗报废
                            break;
                        case "M0942":
                            // M0942 is the highest address handled. Any key above it, and any gap
                            // address below it, reaches the default branch.
                            SystemClass.RealTimeValue.MachineAlarm.RubberMeasurementTimeout = (pointValue[key].ToString() == "1") ? true : false; //胶皮带称量超时
                            break;
                        // Unknown keys cause no error and no log entry, so a mistyped address or
                        // an unmapped controller point is dropped without any trace.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the shared logger tagged as a system error and is then
                // swallowed, so the caller never sees the failure and later batches are handled as
                // usual. The loop does not resume, so keys after the failing one stay unapplied
                // until a later batch carries them again.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.SYS_ERROR);
            }
        }

        # endregion //  委托回调:信息通知
    }
}
