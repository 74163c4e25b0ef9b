/*
 * Drives one camera's motorized lens (focus and aperture) and reads its laser range finder. Each
 * operation opens a LensPort by serial number through GetLens, which yields null when the camera
 * is disconnected or reports no lens support. Send turns a null port, a false command result or
 * any exception into false, and logs the exceptions. GetLaserDistance follows the same pattern but
 * returns 0.
 */
using LensDevice;
using Log;
using System;

namespace MileVo
{
    /// <summary>
    /// 相机的电动镜头（对焦、光圈）与激光测距。相机不支持镜头时各操作返回 false。
    /// </summary>
    public class LensHelper
    {
        private readonly CameraService service;

        public LensHelper(CameraService service)
        {
            this.service = service;
        }

        private LensPort GetLens()
        {
            if (!service.Connected || !service.Camera.GetLensSupport())
                return null;
            // A port is opened on every call, and the helper keeps no reference to it.
            return LensPort.Open(service.CameraInfo.SerialNumber);
        }

        private bool Send(Func<LensPort, bool> command)
        {
            try
            {
                var lens = GetLens();
                // The command runs only when a port was obtained.
                return lens != null && command(lens);
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("镜头操作异常", ex);
                return false;
            }
        }

        /// <summary>激光自动对焦</summary>
        public bool SetLaserAutofocus() => Send(lens => lens.Autofocus());

        /// <summary>对焦向远处移动 value 步</summary>
        public bool SetLensFocusIncrease(short value) => Send(lens => lens.MoveFocus(value));

        /// <summary>对焦向近处移动 value 步</summary>
        public bool SetLensFocusReduction(short value) => Send(lens => lens.MoveFocus(-value));

        /// <summary>最远对焦</summary>
        public bool SetLensFocusMax() => Send(lens => lens.MoveFocusTo(LensPort.FocusMax));

        /// <summary>最近对焦</summary>
        public bool SetLensFocusMin() => Send(lens => lens.MoveFocusTo(LensPort.FocusMin));

        /// <summary>开大光圈 value 步</summary>
        public bool SetLensApertureIncrease(byte value) => Send(lens => lens.MoveAperture(value));

        /// <summary>关小光圈 value 步</summary>
        public bool SetLensApertureReduction(byte value) => Send(lens => lens.MoveAperture(-value));

        /// <summary>光圈开到最大</summary>
        public bool SetLensApertureMax() => Send(lens => lens.MoveApertureTo(LensPort.ApertureMax));

        /// <summary>激光测得的距离（米），不可用时为 0</summary>
        public float GetLaserDistance()
        {
            try
            {
                // A missing port yields 0, the same value returned on an exception.
                return GetLens()?.MeasureDistance() ?? 0;
            }
            catch (Exception ex)
            {
                LogTool.WriteLog("激光测距异常", ex);
                return 0;
            }
        }
    }
}
