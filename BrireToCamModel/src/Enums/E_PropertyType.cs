/*
 * Names the kinds of change a notification can carry, each as a fixed integer from 0 to 18, and
 * gives further names that share those integers. An alias and its target are the same value, so
 * code that compares or switches on this enum cannot tell them apart, and ToString on such a value
 * may return any of its names.
 */
namespace BrireToCamModel.Enums
{
    /// <summary>
    /// The explicit numbers keep each member's value fixed when members are added or reordered.
    /// </summary>
    public enum E_PropertyType : int
    {
        /// <summary>
        /// The values run from 0 to 18 with no gaps, so any integer in that range cast to this enum
        /// lands on a named member.
        /// </summary>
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
        CameraConnectChange = 15,
        ROISelectionClear = 16,
        ResetCalibration = 17,
        ReferenceStarting = 18,

        // Names the callers (001, 010) use for the same notifications.
        可选位深 = PixelFormatChange,
        LensAreaZone = BandsChange,
        WaveBandZones = ROIChange,
        LineZones = SamplesChange,
        DisplaySetting = WaveLengthChange,
        ClearPanel = RemoveUnselectedCameraChart,
        /// <summary>
        /// ClearPanel and 相机移除成功 are both 5, so a switch can hold a case label for only one of
        /// them.
        /// </summary>
        相机移除成功 = RemoveUnselectedCameraChart,
        ClearChart = ClearCollectCamerasChart,
        实时图表显示在线相机信息 = ClearCollectCamerasChart,
        SeriesInfoListClear = ClearAllChart,
        清空实时图表 = ClearAllChart,
        SeriesInfoListAdd = AddSelection,
        新增实时图表显示 = AddSelection,
        SeriesInfoListRemove = RemoveSelection,
        移除实时图表显示 = RemoveSelection,
        SeriesInfoColorChange = SelectionColorChange,
        更换实时图表显示颜色 = SelectionColorChange,
        /// <summary>
        /// ImageType and 切换相机 are both 11 and compare equal to SwitchToORI.
        /// </summary>
        ImageType = SwitchToORI,
        切换相机 = SwitchToORI,
        WhiteCorrect = WhiteCorrectFile,
        Collection_White = WhiteCorrectFile,
        BlackCorrect = BlackCorrectFile,
        Collection_Black = BlackCorrectFile,
        ShowColdBalanceResult = ResetCalibration,
        /// <summary>
        /// AutoBlack here is 18, while E_GrabType.AutoBlack is 6; the two enums are separate types,
        /// and their numbers do not match.
        /// </summary>
        AutoBlack = ReferenceStarting
    }
}
