namespace BrireToCamModel
{
    /// <summary>
    /// 软件保持信息配置
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 最后一次保存文件夹路径
        /// </summary>
        public string LastSavePath { get; set; }

        /// <summary>
        /// 语言
        /// </summary>
        public int Language { get; set; } = -1;

        /// <summary>
        /// 数据库文件名
        /// </summary>
        public string WhiteSpectralFileName { get; set; } = " WhiteSpectralData.xlsx";

        /// <summary>
        /// 跳过的版本号
        /// </summary>
        public int IgnoreBuild { get; set; }

        /// <summary>
        /// 不在提醒更新
        /// </summary>
        public bool KeepRemind { get; set; }
    }
}
