/*
 * Lets a technician read and write bit settings on one or two PLCs, edit default scale parameters
 * and menu permission levels, and clear the local or shared database. On load, config items from
 * B_Config fill dtIO, which is split by IOGroup2 into two grids. The hidden address column of each
 * grid drives a multi-bit read whose completion event fills the checkboxes. Saving reads the
 * edited values back out of dtIO and sends a multi-bit write. The write-complete handler checks
 * the reply and, on success, reads the device again so the grid shows what the PLC now holds.
 */
using AutoWeighingSystem.Business.Common.SystemClass;
using AutoWeighingSystem.Forms.frmTemplates;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AutoWeighingSystem.Forms
{
    public partial class frm_FactoryConfig : FrmTemp1
    {
        /// <summary>
        /// Both config grids show filtered views over this one table, so checkbox edits in either
        /// grid end up here, and both PLC save paths read them from here.
        /// </summary>
        DataTable dtIO = new DataTable();

        /// <summary>
        /// These two talk to device ds; fpLoad2 and fpWrite2 talk to ds2 and are created only when
        /// automatic control is enabled.
        /// </summary>
        DeviceService.FatekProtocol fpLoad;
        DeviceService.FatekProtocol fpWrite;

        DeviceService.FatekProtocol fpLoad2;
        DeviceService.FatekProtocol fpWrite2;

        /// <summary>
        /// The device entries are looked up by name when the form is constructed; FirstOrDefault
        /// gives null if no entry matches, and the later ds.IP access then throws inside a try
        /// block and ends in a message box.
        /// </summary>
        AutoWeighingSystem.Business.Common.SystemClass.DeviceService ds = (from g in LoadDeviceXml.listDeviceServices
                            where g.Name == "MasterScale01"
                            select g).FirstOrDefault();

        AutoWeighingSystem.Business.Common.SystemClass.DeviceService ds2 = (from g in LoadDeviceXml.listDeviceServices
                             where g.Name == "MixerScale01"
                             select g).FirstOrDefault();

        DataTable dtPara = new DataTable();
        DataTable dtMenuLevels = new DataTable();
        public frm_FactoryConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order is required: BindConfigItems must fill dgvConfig before LoadPLCValue takes
        /// addresses from its rows, and each protocol object must exist with its handler attached
        /// before its read is started.
        /// </summary>
        private void frm_FactoryConfig_Load(object sender, EventArgs e)
        {
            this.SetLanguage();
            BindConfigItems();
            fpLoad = new DeviceService.FatekProtocol();
            fpLoad.ReadMixedDataComplete += fpLoad_ReadMixedDataComplete;

            fpWrite = new DeviceService.FatekProtocol();
            fpWrite.WriteMixedDataComplete += fpWrite_WriteMixedDataComplete;


          

            LoadPLCValue();

            if (Common.Mtd.UseAutomaticControl)
            {
                fpLoad2 = new DeviceService.FatekProtocol();
                fpLoad2.ReadMixedDataComplete += fpLoad2_ReadMixedDataComplete;
                fpWrite2 = new DeviceService.FatekProtocol();
                fpWrite2.WriteMixedDataComplete += fpWrite2_WriteMixedDataComplete;

                LoadPLCValue2();
            }
            else
            {
                // Setting Parent to null takes the second-device tab out of the tab control, so
                // its grid and save menu are not shown when the second protocol objects were never
                // created.
                tabPage5.Parent = null;
            }
            BindDefaultParameter();

            LoadMenuLevels();

        }

        /// <summary>
        /// GetConfigItems("3") is loaded once, then wrapped in two DataViews: rows with IOGroup2
        /// other than 'B' go to dgvConfig, and rows with 'B' go to dgvAC.
        /// </summary>
        private void BindConfigItems()
        {
            try
            {
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                dtIO = bllCfg.GetConfigItems("3");
                DataView dv = new DataView(dtIO);
                dv.RowFilter = "IOGroup2<>'B'";

                // With AutoGenerateColumns off, only the designer columns appear, and they are
                // matched to table columns through DataPropertyName.
                dgvConfig.AutoGenerateColumns = false;
                dgvConfig.DataSource = dv;

                dv = new DataView(dtIO);
                dv.RowFilter = "IOGroup2='B'";

                dgvAC.AutoGenerateColumns = false;
                dgvAC.DataSource = dv;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BindDefaultParameter()
        {
            try
            {
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                dtPara = bllCfg.GetDefaultParameter();

                dgvPara.AutoGenerateColumns = false;
                dgvPara.DataSource = dtPara;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Collects the hidden IOAddress cell of every row in display order and asks the PLC for
        /// all those bits in one multi-bit read. The values arrive later in
        /// fpLoad_ReadMixedDataComplete, not as a return value.
        /// </summary>
        private void LoadPLCValue()
        {
            try
            {
                List<string> list = new List<string>();
                foreach (DataGridViewRow dr in dgvConfig.Rows)
                {
                    list.Add(dr.Cells["IOAddress"].Value.ToString());
                }
                string[] stampPointAddress = list.ToArray();
                fpLoad.ReadMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.P_READ_BIT_MULTI, stampPointAddress);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The reply is applied through Invoke so the grid is changed on its own thread. Every row
        /// is set: a returned value other than "0" checks the box (for example "1" gives true and
        /// "0" gives false), and an address missing from the reply unchecks it.
        /// </summary>
        private void fpLoad_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                dgvConfig.Invoke(new Action(delegate
                    {
                        foreach (DataGridViewRow dr in dgvConfig.Rows)
                        {
                            string pointAddress = dr.Cells["IOAddress"].Value.ToString();
                            if (pointValue.Keys.Contains(pointAddress))
                            {
                                dr.Cells["IOValue"].Value = pointValue[pointAddress] != "0";
                            }
                            else
                            {
                                dr.Cells["IOValue"].Value = false;
                            }
                        }
                    }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Mirrors LoadPLCValue for the second device; the cell names carry the B suffix because
        /// dgvAC's columns are named IOAddressB and IOValueB, although they bind to the same
        /// fields.
        /// </summary>
        private void LoadPLCValue2()
        {
            try
            {
                List<string> list = new List<string>();
                foreach (DataGridViewRow dr in dgvAC.Rows)
                {
                    list.Add(dr.Cells["IOAddressB"].Value.ToString());
                }
                string[] stampPointAddress = list.ToArray();
                fpLoad2.ReadMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, DeviceService.CommandCode.P_READ_BIT_MULTI, stampPointAddress);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void fpLoad2_ReadMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            try
            {
                dgvAC.Invoke(new Action(delegate
                    {
                        foreach (DataGridViewRow dr in dgvAC.Rows)
                        {
                            string pointAddress = dr.Cells["IOAddressB"].Value.ToString();
                            if (pointValue.Keys.Contains(pointAddress))
                            {
                                dr.Cells["IOValueB"].Value = pointValue[pointAddress] != "0";
                            }
                            else
                            {
                                dr.Cells["IOValueB"].Value = false;
                            }
                        }
                    }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validate commits the cell being edited into dtIO before WriteIOValue reads it; without
        /// it, the last checkbox change would not be sent.
        /// </summary>
        private void tsmiSaveM_Click(object sender, EventArgs e)
        {
            this.Validate();
            WriteIOValue();

        }


        /// <summary>
        /// 写PLC
        /// </summary>
        private void WriteIOValue()
        {

            try
            {
                DataView dv = new DataView(dtIO);
                dv.RowFilter = "IOGroup2<>'B'";
                // The array has one row per filtered item, holding the address and the value text;
                // an empty or DBNull value is sent as "0".
                string[,] stampPointAddressValue = new string[dv.Count, 2];
                for (int i = 0; i < dv.Count; i++)
                {
                    stampPointAddressValue[i, 0] = dv[i]["IOAddress"].ToString();
                    stampPointAddressValue[i, 1] = string.IsNullOrEmpty(dv[i]["IOValue"].ToString()) ? "0" : dv[i]["IOValue"].ToString();
                }

                // Reads from dtIO rather than from the grid, so it sends exactly the rows shown in
                // dgvConfig, in the same filter.
                fpWrite.WriteMixedData(ds.IP, int.Parse(ds.Port), ds.StationNo, DeviceService.CommandCode.P_WRITE_BIT_MULTI, stampPointAddressValue);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        void fpWrite_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            // The value under the first key of the reply is treated as the status: "0" means
            // success, which triggers a fresh read and a message from dtLang (W0140, falling back
            // to the built-in text). Any other value shows the W0172 text.
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                LoadPLCValue();
                DataRow[] dr = dtLang.Select("ControlName='W0140'");
                string msgText = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行成功";
                MessageBox.Show(msgText);
            }
            else
            {
                DataRow[] dr = dtLang.Select("ControlName='W0172'");
                string msgText = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行失败";
                MessageBox.Show(msgText);
            }
        }

        /// <summary>
        /// Same sequence as tsmiSaveM_Click and WriteIOValue, but for the 'B' rows, sent to ds2
        /// through fpWrite2.
        /// </summary>
        private void tsmiSaveAC_Click(object sender, EventArgs e)
        {
            this.Validate();

            try
            {
                DataView dv = new DataView(dtIO);
                dv.RowFilter = "IOGroup2='B'";
                string[,] stampPointAddressValue = new string[dv.Count, 2];
                for (int i = 0; i < dv.Count; i++)
                {
                    stampPointAddressValue[i, 0] = dv[i]["IOAddress"].ToString();
                    stampPointAddressValue[i, 1] = string.IsNullOrEmpty(dv[i]["IOValue"].ToString()) ? "0" : dv[i]["IOValue"].ToString();
                }

                fpWrite2.WriteMixedData(ds2.IP, int.Parse(ds2.Port), ds2.StationNo, DeviceService.CommandCode.P_WRITE_BIT_MULTI, stampPointAddressValue);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Mirrors fpWrite_WriteMixedDataComplete for the second device, rereading dgvAC through
        /// LoadPLCValue2 on success.
        /// </summary>
        void fpWrite2_WriteMixedDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            if (pointValue[pointValue.Keys.First()] == "0")
            {
                LoadPLCValue2();
                DataRow[] dr = dtLang.Select("ControlName='W0140'");
                string msgText = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行成功";
                MessageBox.Show(msgText);
            }
            else
            {
                DataRow[] dr = dtLang.Select("ControlName='W0172'");
                string msgText = dr.Length > 0 ? dr[0]["ControlText"].ToString() : "执行失败";
                MessageBox.Show(msgText);
            }
        }


        private void btnClearDatabase_Click(object sender, EventArgs e)
        {
            try
            {
                // The clear only runs when the user answers Yes; answering No returns before
                // B_Config is created.
                if (MessageBox.Show("该操作将清除所有生产、配方及其他配置数据,请慎重考虑.\r\n确定执行此操作?", "清除数据库", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No) return;
                AutoScale.BLL.AWS.B_Config hiscfg = new AutoScale.BLL.AWS.B_Config();
                hiscfg.ClearDatabase();
                MessageBox.Show("执行成功!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnClearRemoteDatabase_Click(object sender, EventArgs e)
        {
            try
            {
                // Same confirmation pattern as btnClearDatabase_Click, but it calls
                // ClearRemoteDatabase, whose warning text refers to plant-wide settings.
                if (MessageBox.Show("该操作将清除整厂所有上辅机与原料区配置关系及所有机台的料号,请务必慎重考虑.\r\n确定执行此操作?", "清除数据库", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No) return;
                AutoScale.BLL.AWS.B_Config hiscfg = new AutoScale.BLL.AWS.B_Config();
                hiscfg.ClearRemoteDatabase();
                MessageBox.Show("执行成功!");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate commits the pending edit before the save, and SaveDefaultParameter is
                // given both the table and the grid. Rebinding afterwards shows the stored values
                // rather than the edited copy.
                this.Validate();
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                bllCfg.SaveDefaultParameter(dtPara, dgvPara);
                BindDefaultParameter();
                MessageBox.Show("执行成功");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        private void LoadMenuLevels()
        {
            try
            {
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                dtMenuLevels = bllCfg.GetMenuLevels();

                dgvMenuLevel.AutoGenerateColumns = false;
                dgvMenuLevel.DataSource = dtMenuLevels;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same commit, save and reload pattern as tsmiSave_Click for the menu permission table,
        /// but without a success message.
        /// </summary>
        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            try
            {
                this.Validate();
                AutoScale.BLL.AWS.B_Config bllCfg = new AutoScale.BLL.AWS.B_Config();
                bllCfg.SaveMenuLevels(dtMenuLevels, dgvMenuLevel);
                LoadMenuLevels();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handling DataError replaces the DataGridView's default error dialog with just the
        /// exception's message; the bad value is not committed.
        /// </summary>
        private void dgvMenuLevel_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        private void dgvMenuLevel_KeyDown(object sender, KeyEventArgs e)
        {
            // F6 opens frm_FactoryConfigSub modally. Its FinishModified callback reloads the menu
            // levels so changes made there appear here. The sub-form is disposed explicitly
            // because a form shown with ShowDialog is not disposed when it closes.
            if (e.KeyCode.ToString() == "F6")
            {
                var frm = new frm_FactoryConfigSub();
                frm.FinishModified += new frm_FactoryConfigSub.ParamEventArgs(() =>
                {
                    LoadMenuLevels();
                });
                frm.ShowDialog();
                frm.Dispose();
            }
        }
    }
}
