/*
 * Reads a bool switch from the executable's appSettings. GetUriByKey returns the value for a key,
 * or an empty string when anything fails, and ValidationRole parses that value as a bool.
 */
using System;
using System.Configuration;
using Microsoft.Practices.Prism;


namespace Zennolio.Common.BaseClasses
{
    public class ModuleBase
    {
       /// <summary>
       /// 权限校验
       /// </summary>
       /// <param name="SName"></param>
       /// <returns></returns>
        public bool ValidationRole(string SName)
        {
            bool IsOk = false;
            try
            {               
                //获取配置值
                string value = GetUriByKey(SName);
                if (!string.IsNullOrEmpty(value))
                {
                    // Boolean.Parse accepts only true or false, in any case and with surrounding
                    // spaces. Any other text throws and ends as false in the catch.
                    IsOk = Boolean.Parse(value);
                }
            }
            catch (Exception)
            {
                IsOk = false;
            }
            return IsOk;
        }

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetUriByKey(string key)
        { 
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                AppSettingsSection appSection = (AppSettingsSection)config.GetSection("appSettings");
                // A key missing from appSettings makes Settings[key] null, and the exception this
                // causes returns the empty string below.
                return appSection.Settings[key].Value;
            }
            catch (Exception)
            {
                return "";
            }
        }

    }
}
