using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Globalization
{
    /// <summary>
    /// 当前语言的语言库
    /// </summary>
    public static class GlobalLanguage
    {
        /// <summary>
        /// 当前加载的语言
        /// </summary>
        public static EnumLanguage Language { get; private set; } = EnumLanguage.ChinaSimplified;

        /// <summary>
        /// 当前语言的语言库；未加载或无语言文件时为空，界面保持代码中的中文
        /// </summary>
        public static LanguageLibrary LanguageLibrary { get; private set; } = new LanguageLibrary();

        /// <summary>
        /// 语言文件所在目录（程序目录下的 Language）
        /// </summary>
        public static string LanguagePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language");

        /// <summary>
        /// 加载语言文件 Language\&lt;区域名&gt;.json（如 en-US.json），须在显示第一个窗体之前调用
        /// </summary>
        public static void Load(EnumLanguage language)
        {
            // Language is set before the file is read, so it changes even if reading or parsing
            // the file then throws.
            Language = language;
            // The enum value is used as a culture identifier, and its culture name gives the file
            // name, for example en-US.json.
            string file = Path.Combine(LanguagePath, new CultureInfo((int)language).Name + ".json");
            // A missing file, or JSON that deserializes to null, leaves an empty library, so all
            // text stays as written in code.
            LanguageLibrary = File.Exists(file)
                ? JsonConvert.DeserializeObject<LanguageLibrary>(File.ReadAllText(file)) ?? new LanguageLibrary()
                : new LanguageLibrary();
        }
    }
}
