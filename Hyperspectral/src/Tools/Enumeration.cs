using System.ComponentModel;

namespace Hyperspectral.Tools
{
    /// <summary>
    /// 照明体
    /// </summary>
    public enum LightSource
    {
        /// <summary>
        /// (1931)钨灯
        /// </summary>
        A,
        /// <summary>
        /// (1931)平均日光
        /// </summary>
        C,
        /// <summary>
        /// (1976)色温为5003K的标准光源
        /// </summary>
        D50,
        /// <summary>
        /// (1976)色温为5500K的标准光源
        /// </summary>
        D55,
        /// <summary>
        /// (1976)色温为6504K的标准光源
        /// </summary>
        D65,
        /// <summary>
        /// (1976)色温为7504K的标准光源
        /// </summary>
        D75,
        /// <summary>
        /// 萤光源1,普通日光荧光灯
        /// </summary>
        F1,
        /// <summary>
        /// 萤光源2,冷白荧光灯
        /// </summary>
        F2,
        /// <summary>
        /// 萤光源3,白色荧光灯
        /// </summary>
        F3,
        /// <summary>
        /// 萤光源4,暖白荧光灯
        /// </summary>
        F4,
        /// <summary>
        /// 萤光源5,日光色荧光灯
        /// </summary>
        F5,
        /// <summary>
        /// 萤光源6,冷白色柔和荧光灯
        /// </summary>
        F6,
        /// <summary>
        /// 萤光源7,D65模拟器,日光灯
        /// </summary>
        F7,
        /// <summary>
        /// 萤光源8,D50模拟器,日光灯
        /// </summary>
        F8,
        /// <summary>
        /// 萤光源9,超级冷白荧光灯
        /// </summary>
        F9,
        /// <summary>
        /// 萤光源10,充三波长光的荧光灯
        /// </summary>
        F10,
        /// <summary>
        /// 萤光源11,窄频率白色荧光灯
        /// </summary>
        F11,
        /// <summary>
        /// 萤光源12,充三波长光-窄频率白色荧光灯
        /// </summary>
        F12,
        /// <summary>
        /// 冷白荧光灯(CWF)
        /// </summary>
        CWF,
        /// <summary>
        /// 三波段光源组成
        /// </summary>
        U30,
        /// <summary>
        /// 日光灯(DLF)
        /// </summary>
        DLF,
        /// <summary>
        /// 窄频率白色荧光灯(NBF)
        /// </summary>
        NBF,
        /// <summary>
        /// 荧光灯(TL83)
        /// </summary>
        TL83,
        /// <summary>
        /// 柔和冷白荧光灯(Ultralume40)(TL84)
        /// </summary>
        TL84,
        /// <summary>
        /// 日光光谱(UL35)(U35)
        /// </summary>
        U35,
        /// <summary>
        /// (1931)直射阳光
        /// </summary>
        B,
        /// <summary>
        /// (2015)色温为5003K的标准光源
        /// </summary>
        ID50,
        /// <summary>
        /// (2015)色温为6504K的标准光源
        /// </summary>
        ID65,
        /// <summary>
        /// (2015)LED-B1
        /// </summary>
        [Description("LED-B1")]
        LED_B1,
        /// <summary>
        /// (2015)LED-B2
        /// </summary>
        [Description("LED-B2")]
        LED_B2,
        /// <summary>
        /// (2015)LED-B3
        /// </summary>
        [Description("LED-B3")]
        LED_B3,
        /// <summary>
        /// (2015)LED-B4
        /// </summary>
        [Description("LED-B4")]
        LED_B4,
        /// <summary>
        /// (2015)LED-B5
        /// </summary>
        [Description("LED-B5")]
        LED_B5,
        /// <summary>
        /// (2015)LED-BH1
        /// </summary>
        [Description("LED-BH1")]
        LED_BH1,
        /// <summary>
        /// (2015)RGB-BH1
        /// </summary>
        [Description("LED-RGB1")]
        LED_RGB1,
        /// <summary>
        /// (2015)V1-BH1
        /// </summary>
        [Description("LED-V1")]
        LED_V1,
        /// <summary>
        /// (2015)V2-BH1
        /// </summary>
        [Description("LED-V2")]
        LED_V2,
        /// <summary>
        /// (1997)光效率为10.4lm/W,有韵律性的颜色随时间改变(0-100%的亮度)
        /// </summary>
        LEDT8G,
    }

    /// <summary>
    /// 视角类型
    /// </summary>
    public enum Angle
    {
        /// <summary>
        /// 2°
        /// </summary>
        [Description("2°")]
        TwoDegree = 2,
        /// <summary>
        /// 10°
        /// </summary>
        [Description("10°")]
        TenDegree = 10
    }
}
