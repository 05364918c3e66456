/*
 * Shows the discharge routing rows for one formula key in a grid where only the Interval column is
 * editable, and saves edits from a context menu through B_Formula. Loading sets the language and
 * then fetches the table. Saving writes the bound table and then refetches it, so the grid shows
 * what was stored.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AutoScale.BLL.AWS;

namespace AutoWeighingSystem.Forms
{
	/// <summary>
	/// 配方-排料
	/// </summary>
	public partial class frm_FormulaBlowdown : AutoWeighingSystem.Forms.frmTemplates.FrmTemp1
	{
		private DataGridView dgvCraft;
		private DataGridViewTextBoxColumn id;
		private DataGridViewTextBoxColumn StepNo;
		private DataGridViewTextBoxColumn ScaleNo;
		private DataGridViewTextBoxColumn Interval;

		//配方名+配方版本
		private string strGuid = string.Empty;

		/// <summary>
		/// 表
		/// </summary>
		DataTable dt = new DataTable();

		private ContextMenuStrip cms1;
		private ToolStripMenuItem tsmiSave;

		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="_strGuid"></param>
		public frm_FormulaBlowdown(string _strGuid)
		{
			strGuid = _strGuid;
			InitializeComponent();
		}

		/// <summary>
		/// 加载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frm_FormulaBlowdown_Load(object sender, EventArgs e)
		{
			SetLanguage();
			bindDgv();
		}

		/// <summary>
		/// 绑定数据
		/// </summary>
		private void bindDgv()
		{
			try
			{
				B_Formula bf = new B_Formula();
				// Keeps the grid to its four designer columns, which bind to table fields through
				// DataPropertyName.
				this.dgvCraft.AutoGenerateColumns = false;
				// dt is replaced on every bind, and saving writes this same table, so it must stay
				// the grid's data source.
				dt = bf.GetBlowdownRouting(strGuid);
				this.dgvCraft.DataSource = dt;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// 存档
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tsmiSave_Click(object sender, EventArgs e)
		{
			try
			{
				B_Formula bf = new B_Formula();
				// Commits the cell still in edit mode into dt; without this the last typed
				// Interval could be lost.
				this.Validate();
				bf.SaveBlowdownRouting(dt, dgvCraft);

				bindDgv();

				// Takes the message for key W0140 from the language table, or the built-in text
				// when no row matches.
				DataRow[] d = dtLang.Select("ControlName='W0140'");
				string msg = d.Length > 0 ? d[0]["ControlText"].ToString() : "执行成功";
				MessageBox.Show(msg);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
	}
}
