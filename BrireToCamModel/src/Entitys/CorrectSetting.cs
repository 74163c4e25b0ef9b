using BrireToCamModel.Enums;
using Newtonsoft.Json;

namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// 校准设置信息
    /// </summary>
    public class CorrectSetting
    {
        /// <summary>
        /// 白板校正类型
        /// </summary>
        public E_WhiteCorrectType WhiteCorrectType { get; set; } = E_WhiteCorrectType.Surface;

        /// <summary>
        /// 是否扣除暗电流
        /// </summary>
        public bool DeductDarkcurrent { get; set; } = false;

        /// <summary>
        /// 是否开启镜头校正
        /// </summary>
        public bool IsLensCorrect { get; set; } = false;

        /// <summary>
        /// 镜头校准文件名
        /// </summary>
        public string LensCorrectFileName { get; set; }
    }
}
