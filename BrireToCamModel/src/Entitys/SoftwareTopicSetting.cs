/*
 * Holds the chosen menu style and font-size index as plain settings with no logic.
 */
using BrireToCamModel.Enums;
using Newtonsoft.Json;

namespace BrireToCamModel.Entitys
{
    public class SoftwareTopicSetting
    {
        /// <summary>
        /// 菜单样式
        /// </summary>
        public E_SoftwareTopic softwareTopic { get; set; }

        /// <summary>
        /// 菜单字体大小索引
        /// </summary>
        public int FontSizeSelectIndex { get; set; }
    }

}
