/*
 * Looks up screen text and word lists in the language held by Mtd.Language.
 */
using System.Data;
using AutoScale.DAL;
using Mtd = AutoWeighingSystem.Common.Mtd;

namespace AutoScale.BLL
{
    public class B_WordBank
    {
        /// <summary>
        /// 窗体在当前语言下的文字：ControlName, ControlText（无资料时为空表）
        /// </summary>
        public DataTable GetMultiLanguageWords(string formName)
        {
            return DbHelper.Query("SELECT ControlName, ControlText FROM MultiLanguage WHERE FormName=@FormName AND Language=@Language",
                new { FormName = formName, Language = Mtd.Language });
        }

        /// <summary>
        /// 某类词在当前语言下的前 count 项：WordCode, WordName（按 Sort）
        /// </summary>
        public DataTable GetWords(string wordType, int count)
        {
            // The row cap is a bound parameter, so a count of 0 returns no rows.
            return DbHelper.Query("SELECT WordCode, WordName FROM WordBank WHERE WordType=@WordType AND Language=@Language ORDER BY Sort LIMIT @Count",
                new { WordType = wordType, Language = Mtd.Language, Count = count });
        }
    }
}
