/*
 * Process-wide static state: one shared ApplyInfo and the current UserInfo, from which the
 * interface language is derived.
 */
using Globalization;

namespace BrireToCamModel.Settings
{
    public class GlobalSettings
    {
        public static ApplyInfo ApplyInfo = new ApplyInfo();

        /// <summary>
        /// 本机登录信息
        /// </summary>
        public static UserInfo UserInfo { get; set; }

        /// <summary>
        /// 当前语言
        /// </summary>
        public static EnumLanguage CurrentLanguage
        {
            get
            {
                // Only a stored Language equal to EnglishUS selects English; null UserInfo or any
                // other value gives Chinese Simplified.
                if (UserInfo == null) return EnumLanguage.ChinaSimplified;
                else if (UserInfo.Language == (int)EnumLanguage.EnglishUS) return EnumLanguage.EnglishUS;
                else return EnumLanguage.ChinaSimplified;
            }
        }
    }
}
