/*
 * Each method resolves the drive holding the given path through its root and reads the free space
 * available to the current user; a drive that is not ready yields false or null instead of a size,
 * so neither method reports a number for an unreadable drive.
 */
using System.IO;

namespace MileVo
{
    /// <summary>
    /// 磁盘空间检查帮助类
    /// </summary>
    public class DiskSpaceHelper
    {
        /// <summary>
        /// 检查两次拍摄之间磁盘空间是否够存储
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="needSpace">需要的存储空间（以b为单位）</param>
        /// <returns>是否有足够的空间</returns>
        public static bool CheckDiskSpece(string filePath, long needSpace)
        {
            //检查路径所在磁盘的可用空间
            DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(filePath));
            if (!driveInfo.IsReady)
            {
                return false; // 磁盘不可用
            }
            // The comparison is strict, so equal amounts fail: with needSpace 1000 and 1000 bytes
            // free the result is false, while 1001 bytes free gives true.
            return driveInfo.AvailableFreeSpace > needSpace;
        }
        /// <summary>
        /// 获取指定磁盘的剩余可用空间
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>剩余可用空间（以b为单位）</returns>
        public static long? GetAvailableDiskSpace(string filePath)
        {
            DriveInfo driveInfo = new DriveInfo(Path.GetPathRoot(filePath));
            if (!driveInfo.IsReady)
            {
                return null; // 磁盘不可用
            }
            // 返回该磁盘的可用空间
            return driveInfo.AvailableFreeSpace;
        }
    }
}
