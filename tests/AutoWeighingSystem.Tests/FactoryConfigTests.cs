/*
 * Opens frm_FactoryConfig with MasterScale01 from DeviceConfig.xml redirected to a local
 * FatekPlcServer. Two ConfigItems rows, T_FC_1 and T_FC_2 on M1990 and M1991, are seeded per test
 * and deleted in Dispose. The test checks that loading reads the PLC switches into the grid, and
 * that saving writes the edited values back and then reads them again.
 */
using System;
using System.IO;
using System.Linq;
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
            // Only the port is changed: the server's port is chosen when it starts, so the loaded
            // entry has to be patched after Load and before the form opens its connection.
            LoadDeviceXml.listDeviceServices.First(n => n.Name == "MasterScale01").Port = plc.Port.ToString();
            Db.Exec("DELETE FROM ConfigItems WHERE IOName LIKE 'T_FC%'");
            Db.Exec("INSERT INTO ConfigItems (IOGroup, IOGroup2, IOName, IOAddress) VALUES ('3','A','T_FC_1','M1990'),('3','A','T_FC_2','M1991')");
        }

        public void Dispose()
        {
            Db.Exec("DELETE FROM ConfigItems WHERE IOName LIKE 'T_FC%'");
            plc.Dispose();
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

                // The grid fills from the PLC asynchronously, so the test waits until the 1 set on
                // M1990 shows up before asserting.
                Ui.WaitFor(() => Convert.ToInt32(cell("T_FC_1").Value) == 1);
                Assert.Equal(1, Convert.ToInt32(cell("T_FC_1").Value));
                Assert.Equal(0, Convert.ToInt32(cell("T_FC_2").Value));

                cell("T_FC_1").Value = false;
                cell("T_FC_2").Value = true;
                Func<bool> boxOpen = () => Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm");
                // The request count taken here lets the test detect the reread after saving, which
                // must add at least two requests to it.
                int requests = plc.Requests;
                var shown = Ui.Answering(() =>
                {
                    Ui.Call(frm, "tsmiSaveM_Click");
                    Ui.WaitFor(boxOpen);
                    Ui.WaitFor(() => !boxOpen());
                });

                Assert.Equal(new[] { "执行成功" }, shown);
                Assert.Equal("1", plc.Get(1, "M1991"));
                Assert.Equal("0", plc.Get(1, "M1990"));
                // 存档成功后自 PLC 重读：等重读回到画面后才关闭
                Ui.WaitFor(() => plc.Requests >= requests + 2);
                // A further 300 ms passes inside Ui.WaitFor before the form is disposed.
                DateTime pumped = DateTime.Now.AddMilliseconds(300);
                Ui.WaitFor(() => DateTime.Now > pumped);
            }
        }
    }
}
