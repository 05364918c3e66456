/*
 * Checks the static settings and the shared state notifiers. One test pins the setting values the
 * test run must see, and two drive a ProcessNotify over a fixed four-step list. One checks a scale
 * notifier's change notices and reset, and one checks that the rubber station's auto flag follows
 * the main one. RealTimeValue's notifiers are static, so what one test leaves set is seen by the
 * next.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Business.PropertyUI;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// 即时状态（RealTimeValue / PropertyUI）与系统设定（SystemSetting）
    /// </summary>
    public class CoreStateTests
    {
        [Fact]
        public void SystemSettingIsReadFromAppConfig()
        {
            // The expected values here and the settings the run is configured with must be changed
            // together.
            Assert.Equal(7, SystemSetting.MachineID);
            // LineNo is held as one comma-separated string, and splitting it gives the two entries
            // A and B.
            Assert.Equal(new[] { "A", "B" }, SystemSetting.LineNo.Split(','));
            Assert.True(SystemSetting.RubberScaleExist);
            Assert.Equal(3, SystemSetting.RubberSNum);
            // ScaleEachWeight is keyed by the scale number as a string; scales 1 and 2 have
            // weights, scale 3 has none although RubberSNum is 3.
            Assert.Equal(25m, SystemSetting.ScaleEachWeight["1"]);
            Assert.Equal(10.5m, SystemSetting.ScaleEachWeight["2"]);
            Assert.DoesNotContain("3", SystemSetting.ScaleEachWeight.Keys);
            Assert.True(SystemSetting.ThisMixingUnit.Exists(u => u.UnitNumber == 2));
            Assert.Contains("3", SystemSetting.WeighingMode);
            Assert.True(SystemSetting.DataCollection);
            Assert.Equal(1024.5, SystemSetting.StationWidth);
            // 未设定的键取预设值
            Assert.Equal(800, SystemSetting.StationHeight);
            // 秤型与 Mtd 共用同一设定
            Assert.Equal(global::AutoWeighingSystem.Common.Mtd.ScaleType, SystemSetting.ScaleType);
        }

        /// <summary>
        /// Four steps, SN 1 to 4: IN0 and TEM share step 1, IN1 is step 2 and OUT is step 3. A
        /// fresh list is built on each call, so one test's changes never reach another.
        /// </summary>
        private static List<WorkOrderProcessNotify> Steps()
        {
            return new List<WorkOrderProcessNotify>
            {
                new WorkOrderProcessNotify { SN = 1, StepNo = 1, ConfigCode = "IN0" },
                new WorkOrderProcessNotify { SN = 2, StepNo = 1, ConfigCode = "TEM", MixingTime = 60 },
                new WorkOrderProcessNotify { SN = 3, StepNo = 2, ConfigCode = "IN1" },
                new WorkOrderProcessNotify { SN = 4, StepNo = 3, ConfigCode = "OUT" },
            };
        }

        [Fact]
        public void FirstAndLastProcessAreTheFeedingStepsOfTheList()
        {
            ProcessNotify process = new ProcessNotify();
            process.listWorkOrderProcessDetails = Steps();
            // FirstProcess is the SN 1 step, while LastProcess is the IN1 step (step 2) and not
            // the OUT entry at the end of the list.
            Assert.Equal(1, process.FirstProcess.SN);
            Assert.Equal("IN1", process.LastProcess.ConfigCode);
            Assert.Equal(2, process.LastProcess.StepNo);

            // 工作站指定的值优先（例如最后一步的混炼时间为 TEM 段之和）
            process.LastProcess.MixingTime = 150;
            Assert.Equal(150, process.LastProcess.MixingTime);
            // After Dispose the list is empty, yet FirstProcess and LastProcess still give
            // objects, with ConfigCode null, so callers can read them without a null check.
            process.Dispose();
            Assert.Empty(process.listWorkOrderProcessDetails);
            Assert.NotNull(process.FirstProcess);
            Assert.Null(process.LastProcess.ConfigCode);
        }

        [Fact]
        public void ClearProcessRestartsTheStepsForTheNextBatch()
        {
            ProcessNotify process = new ProcessNotify();
            process.listWorkOrderProcessDetails = Steps();
            // Every step is marked done (state 1) and the batch is set to 2, so the reset can be
            // checked against them.
            process.listWorkOrderProcessDetails.ForEach(p => p.ProcessState = 1);
            // 如 MasterMultiRubber：当前步骤直接指向清单中的步骤
            process.CurrentProcess = process.listWorkOrderProcessDetails[3];
            process.CurrentBatch = 2;

            process.ClearProcess();

            // ClearProcess sets every state back to 0, so the first open step is SN 1 again. It
            // resets CurrentProcess to step 0 without writing through to the OUT entry it pointed
            // at, and CurrentBatch stays 2.
            Assert.Equal(1, process.listWorkOrderProcessDetails.Where(ps => ps.ProcessState == 0).First().SN);
            Assert.True(process.listWorkOrderProcessDetails.All(ps => ps.ProcessState == 0));
            Assert.Equal(0, process.CurrentProcess.StepNo);
            Assert.Equal("OUT", process.listWorkOrderProcessDetails[3].ConfigCode);
            Assert.Equal(2, process.CurrentBatch);
        }

        [Fact]
        public void NotifiersRaiseChangesAndResetOnDispose()
        {
            ScaleRealTimeValueNotify scale = new ScaleRealTimeValueNotify();
            List<string> changed = new List<string>();
            scale.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Assigning the same 12.5 a second time raises no notice, so ScaleValue and
            // isDischarge are each recorded once.
            scale.ScaleValue = 12.5m;
            scale.ScaleValue = 12.5m;
            scale.isDischarge = true;
            Assert.Equal(new[] { "ScaleValue", "isDischarge" }, changed);

            // Dispose resets the values to 0 and false and ends with a notice whose PropertyName
            // is empty, which INotifyPropertyChanged listeners read as all properties changed.
            scale.Dispose();
            Assert.Equal(0m, scale.ScaleValue);
            Assert.False(scale.isDischarge);
            Assert.Equal(string.Empty, changed.Last());
        }

        [Fact]
        public void RubberStationSeesTheAutoSignal()
        {
            // Setting the main notifier is enough for the rubber one to read the same value. Both
            // are static, so the test ends with AutoModel false for the tests that follow.
            RealTimeValue.autoNotify.AutoModel = true;
            Assert.True(RealTimeValue.autoRubberNotify.AutoModel);
            RealTimeValue.autoNotify.AutoModel = false;
            Assert.False(RealTimeValue.autoRubberNotify.AutoModel);
        }
    }
}
