using BrireToCamModel.Enums;
using Newtonsoft.Json;
using System;
namespace BrireToCamModel.Entitys
{
    /// <summary>
    /// Only the persisted options are serialized; CompletedCount and ExpirationTime are run-time
    /// progress and are skipped by JsonIgnore.
    /// </summary>
    public class ContinuousSetting
    {
        /// <summary>
        /// 连续文件保存路径
        /// </summary>
        public string SaveDirectory { get; set; }

        /// <summary>
        /// 是否不限制连续采集的次数
        /// </summary>
        public bool UnlimitedNumber { get; set; } = true;

        /// <summary>
        /// 连续采集的次数
        /// </summary>
        public int CollectNumber { get; set; } = 1000;

        /// <summary>
        /// 是否不限制连续采集的时间
        /// </summary>
        public bool UnlimitedTime { get; set; } = true;

        /// <summary>
        /// 连续采集的时间长度
        /// </summary>
        public int ContinuousTime { get; set; } = 600;

        /// <summary>
        /// 采集时间的单位
        /// </summary>
        public E_TimeUnit TimeUnit { get; set; }

        /// <summary>
        /// 每次完成后等待的时间
        /// </summary>
        public int CompletedWaitSeconds { get; set; } = 1;

        /// <summary>
        /// 已经完成此次连续采集次数
        /// </summary>
        [JsonIgnore]
        public int CompletedCount { get; set; }

        /// <summary>
        /// 连续采集到点后停止运行的时间
        /// </summary>
        [JsonIgnore]
        public DateTime ExpirationTime { get; set; }
    }
}
