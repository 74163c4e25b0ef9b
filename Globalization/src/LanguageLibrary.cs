using System.Collections.Generic;

namespace Globalization
{
    /// <summary>
    /// 语言库：一种语言的全部文本
    /// </summary>
    public class LanguageLibrary
    {
        /// <summary>
        /// 窗体和用户控件的标题，按名称查找
        /// </summary>
        public List<FormItem> Forms { get; set; } = new List<FormItem>();

        /// <summary>
        /// 代码中的中文文本 → 当前语言的文本
        /// </summary>
        public Dictionary<string, string> Texts { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 编号消息 → 当前语言的文本
        /// </summary>
        public Dictionary<int, string> Messages { get; set; } = new Dictionary<int, string>();
    }

    /// <summary>
    /// 窗体（或用户控件）：Key 为名称，Value 为标题，Controls 为其中控件的文本
    /// </summary>
    public class FormItem
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public List<Item> Controls { get; set; } = new List<Item>();
    }

    /// <summary>
    /// 控件：Key 为名称，Value 为文本
    /// </summary>
    public class Item
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
