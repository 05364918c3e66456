/*
 * Checks that forms take their texts from MultiLanguage rows keyed by form name and control name,
 * using the zh-CN row when both a zh-CN and an en-US row exist.
 */
using System.Windows.Forms;
using AutoWeighingSystem.Forms;
using AutoWeighingSystem.Forms.frmTemplates;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    public class FormTemplateTests
    {
        [Fact]
        public void LoadTakesControlTextsFromMultiLanguageRows()
        {
            Db.Exec("DELETE FROM MultiLanguage WHERE FormName='FrmTemp1'");
            // Rows are inserted positionally as form, control, culture and text; the form's own
            // title uses the form name as its control name.
            Db.Exec("INSERT INTO MultiLanguage VALUES ('FrmTemp1','FrmTemp1','zh-CN','模板'),('FrmTemp1','FrmTemp1','en-US','Template')");
            using (var frm = new FrmTemp1())
            {
                frm.Show();
                Assert.Equal("模板", frm.Text);
            }
        }

        [Fact]
        public void LoadTurnsTheStoredLineBreakOfALabelIntoARealOne()
        {
            Db.Exec("DELETE FROM MultiLanguage WHERE FormName='frm_BucketGroupModify'");
            // The verbatim string stores a backslash, r, backslash and n as plain characters; the
            // label is expected to show a real CR LF instead.
            Db.Exec("INSERT INTO MultiLanguage VALUES ('frm_BucketGroupModify','label1','zh-CN',@T),('frm_BucketGroupModify','label1','en-US',@T)", new { T = @"料桶\r\n组号" });
            try
            {
                using (var frm = new frm_BucketGroupModify())
                {
                    frm.Show();
                    Assert.Equal("料桶\r\n组号", Ui.Field<Label>(frm, "label1").Text);
                }
            }
            finally
            {
                Db.Exec("DELETE FROM MultiLanguage WHERE FormName='frm_BucketGroupModify'");
            }
        }
    }
}
