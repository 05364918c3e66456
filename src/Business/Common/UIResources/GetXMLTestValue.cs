/*
 * Reads interface settings from the application's appSettings through one shared instance, with
 * keys looked up as given.
 */
using System.Configuration;

namespace AutoWeighingSystem.Business.Common.UIResources
{
    /// <summary>
    /// 界面设定值（App.config 的 appSettings，键如 "Common.aConvOn"）；未设定为 ""
    /// </summary>
    public class GetXMLTestValue
    {
        /// <summary>
        /// Built once when the type initialises; GetIns hands back this same instance every time.
        /// </summary>
        private static readonly GetXMLTestValue ins = new GetXMLTestValue();

        public static GetXMLTestValue GetIns()
        {
            return ins;
        }

        public string gettext(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }
}
