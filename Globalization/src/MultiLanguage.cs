namespace Globalization
{
    /// <summary>
    /// 文本多语言转换
    /// </summary>
    public static class MultiLanguage
    {
        /// <summary>
        /// 代码中的中文文本转为当前语言；语言库中没有的文本原样返回
        /// </summary>
        public static string ToMultiLanguage(this string text)
        {
            // Null comes back as null instead of throwing.
            if (text == null) return null;
            return GlobalLanguage.LanguageLibrary.Texts.TryGetValue(text, out string value) ? value : text;
        }

        /// <summary>
        /// 编号消息转为当前语言；没有该编号的消息时返回编号本身
        /// </summary>
        public static string ToMultiLanguage(this int number)
        {
            // An unknown number comes back as its decimal text, for example 1203 gives "1203".
            return GlobalLanguage.LanguageLibrary.Messages.TryGetValue(number, out string value) ? value : number.ToString();
        }
    }
}
