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
            Db.Exec("INSERT INTO MultiLanguage VALUES ('FrmTemp1','FrmTemp1','zh-CN','模板'),('FrmTemp1','FrmTemp1','en-US','Template')");
            using (var frm = new FrmTemp1())
            {
                frm.Show();
                Assert.Equal("模板", frm.Text);
            }
        }
    }
}
