using MileVo;

namespace SelneLix.Interface
{
    /// <summary>
    /// 切换当前相机时需要同步显示的面板
    /// </summary>
    public interface ICameraChange
    {
        /// <summary>
        /// 切换相机时，同步数据
        /// </summary>
        void SelectCamera(CameraService cameraService);
    }
}
