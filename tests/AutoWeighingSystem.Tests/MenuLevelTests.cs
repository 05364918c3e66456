using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AutoScale.BLL.AWS;
using Xunit;

namespace AutoWeighingSystem.Tests
{
    public class MenuLevelTests
    {
        /// <summary>
        /// ucMenu.bindMenuLevel tags each item with its LevelID from B_MainForm.GetMenuLevel (no row:
        /// "0", open to all) and bindUserRights int.Parses it: every item the menu names has a level.
        /// </summary>
        [Fact]
        public void EveryMenuItemHasAnIntegerLevel()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "AutoWeighingSystem.csproj"))) dir = Path.GetDirectoryName(dir);
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XDocument menu = XDocument.Load(Path.Combine(dir, "src", "UserControls", "ucMenu.xaml"));
            // 两层：顶层与其子项（语言子项保留语系 Tag）
            var items = menu.Descendants().Where(e => e.Name.LocalName == "MenuItem")
                .Where(e => e.Parent.Name.LocalName == "Menu" || e.Parent.Parent.Name.LocalName == "Menu")
                .Select(e => (string)e.Attribute(x + "Name")).ToList();

            DataTable dt = new B_MainForm().GetMenuLevel();
            foreach (string name in items)
            {
                DataRow row = dt.Select("MenuName='" + name + "'").FirstOrDefault();
                Assert.True(row != null, name);
                int.Parse(row["LevelID"].ToString());
            }
            Assert.Contains("mFactoryParaConf", items);
        }
    }
}
