namespace Globalization
{
    /// <summary>
    /// 语言（值为 LCID）
    /// </summary>
    public enum EnumLanguage
    {
        /// <summary>
        /// 简体中文
        /// </summary>
        ChinaSimplified = 2052,

        /// <summary>
        /// 英语（美国）
        /// </summary>
        EnglishUS = 1033
    }
}
