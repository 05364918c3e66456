using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Forms;
using FatekPlc;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// frm_FactoryConfig on the real MariaDB, its PLC (MasterScale01 of DeviceConfig.xml) pointed at the stand-in.
    /// </summary>
    [Collection("DeviceConfig")]
    public class FactoryConfigTests : IDisposable
    {
        private readonly FatekPlcServer plc = new FatekPlcServer(0);

        public FactoryConfigTests()
        {
            plc.Start();
            LoadDeviceXml.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceConfig.xml"));
            LoadDeviceXml.listDeviceServices.First(n => n.Name == "MasterScale01").Port = plc.Port.ToString();
            Db.Exec("DELETE FROM ConfigItems WHERE IOName LIKE 'T_FC%'");
            Db.Exec("INSERT INTO ConfigItems (IOGroup, IOGroup2, IOName, IOAddress) VALUES ('3','A','T_FC_1','M1990'),('3','A','T_FC_2','M1991')");
        }

        public void Dispose()
        {
            Db.Exec("DELETE FROM ConfigItems WHERE IOName LIKE 'T_FC%'");
            plc.Dispose();
        }

        private static bool WaitUntil(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return done();
        }

        [Fact]
        public void LoadShowsThePlcSwitchesAndSaveWritesThem()
        {
            plc.Set(1, "M1990", "1");
            using (var frm = new frm_FactoryConfig())
            {
                frm.Show();
                var grid = (DataGridView)frm.Controls.Find("dgvConfig", true)[0];
                Func<string, DataGridViewCell> cell = name => grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["IOName"].Value == name).Cells["IOValue"];

                Assert.True(WaitUntil(() => Convert.ToInt32(cell("T_FC_1").Value) == 1));
                Assert.Equal(0, Convert.ToInt32(cell("T_FC_2").Value));

                cell("T_FC_1").Value = false;
                cell("T_FC_2").Value = true;
                typeof(frm_FactoryConfig).GetMethod("tsmiSaveM_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { null, EventArgs.Empty });

                Assert.True(WaitUntil(() => plc.Get(1, "M1991") == "1"));
                Assert.Equal("0", plc.Get(1, "M1990"));
            }
        }
    }
}
