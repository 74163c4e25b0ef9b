/*
 * Turns an error code into the message shown to the user: a short text per code followed by the
 * code's number in parentheses. For example, CameraIsNotConnect gives "相机未连接 (9)".
 */
namespace Cameras.Enum
{
    /// <summary>错误码对应的提示文字</summary>
    public static class ResultErrorMessages
    {
        public static string Get(EnumResultErrorCode code)
        {
            string text;
            // Aliases share their code's value, so OPEN_CAMERA_FAIL, CameraInit and
            // OpenCameraFailed all reach the same case.
            switch (code)
            {
                case EnumResultErrorCode.OpenCameraFailed: text = "打开相机失败"; break;
                case EnumResultErrorCode.CloseCameraFailed: text = "关闭相机失败"; break;
                case EnumResultErrorCode.CreateDeviceFail: text = "创建设备失败"; break;
                case EnumResultErrorCode.SetPackageSizeFail: text = "设置网络包大小失败"; break;
                case EnumResultErrorCode.GetPackageSizeFail: text = "获取网络包大小失败"; break;
                case EnumResultErrorCode.StartGrabbingFail: text = "开始采集失败"; break;
                case EnumResultErrorCode.StopGrabbingFail: text = "停止采集失败"; break;
                case EnumResultErrorCode.ERR_SYSTEM_STOP_NO_START: text = "未开始采集"; break;
                case EnumResultErrorCode.CameraIsNotConnect: text = "相机未连接"; break;
                case EnumResultErrorCode.ApplyParamObtainFail: text = "获取参数失败"; break;
                case EnumResultErrorCode.QueryParametersFail: text = "查询参数失败"; break;
                case EnumResultErrorCode.CONFIGPATH: text = "配置文件不存在"; break;
                case EnumResultErrorCode.COM_INIT: text = "串口初始化失败"; break;
                case EnumResultErrorCode.COM_OPEN: text = "打开串口失败"; break;
                case EnumResultErrorCode.SET_EXPOSURETIME_FAIL: text = "设置曝光时间失败"; break;
                case EnumResultErrorCode.ERR_IMAGE_PARSER_FRAME: text = "图像帧解析失败"; break;
                // Every named code from 1 to 16 has its own case. Only numbers outside that range
                // reach this generic text, which is still followed by the number.
                default: text = "相机错误"; break;
            }
            return $"{text} ({(int)code})";
        }
    }
}
