namespace BrireToCamModel.Enums
{
    /// <summary>
    /// The explicit numbers keep each member's value fixed when members are added or reordered.
    /// </summary>
    public enum E_PropertyType : int
    {
        PixelFormatChange = 0,
        BandsChange = 1,
        ROIChange = 2,
        SamplesChange = 3,
        WaveLengthChange = 4,
        RemoveUnselectedCameraChart = 5,
        ClearCollectCamerasChart = 6,
        ClearAllChart = 7,
        AddSelection = 8,
        RemoveSelection = 9,
        SelectionColorChange = 10,
        /// <summary>
        /// Switches the spectral chart to the raw signal values.
        /// </summary>
        SwitchToORI = 11,//光谱图表强制转换为原始信号的光谱值
        CameraChannelChange = 12,
        WhiteCorrectFile = 13,
        BlackCorrectFile = 14,
        CameraConnectChange = 15
    }
}
