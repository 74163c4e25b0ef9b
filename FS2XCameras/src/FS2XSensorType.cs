namespace FS2XCameras
{
    /// <summary>
    /// 相机类型。数值与 Cameras.EnumSensorType 相同；有驱动安装包的品牌以驱动类型命名
    /// （DriverInstallHelper："CamB" Basler、"CamH" Hikrobot、"CamTCL" Toupcam CameraLink）。
    /// </summary>
    public enum FS2XSensorType
    {
        None = 0,
        CamB = 1,
        CamH = 2,
        Toupcam = 3,
        CamTCL = 4,
        Hamamatsu = 5,
        MindVision = 6,
        Zenlano = 7,
        ZenlanoCameraLink = 8,
        Garlalin = 9,
        ThermoGroup = 10,
        VOT = 11,
    }
}
