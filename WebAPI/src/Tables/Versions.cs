using System;

namespace WebAPI.Tables
{
    /// <summary>
    /// 版本信息（更新服务器返回）
    /// </summary>
    public class Versions
    {
        /// <summary>
        /// 平台编码
        /// </summary>
        public int platform_code { get; set; }

        /// <summary>
        /// 构建版本号
        /// </summary>
        public int build_version { get; set; }

        /// <summary>
        /// 版本名称
        /// </summary>
        public string version_name { get; set; }

        /// <summary>
        /// 更新说明
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 发布日期
        /// </summary>
        public DateTime release_date { get; set; }

        /// <summary>
        /// 下载地址
        /// </summary>
        public string download_url { get; set; }
    }
}
