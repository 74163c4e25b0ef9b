using System;

/// <summary>
/// Driver name and ID for one serial device.
/// </summary>
public struct ZenlanoCom_Device
{
    public string driverName;       // 驱动名
    public string driverId;  // ID
}

/// <summary>
/// Header fields as laid out by the camera, all 32-bit wide; field order matters if the struct is
/// filled from raw bytes.
/// </summary>
public struct ZenlanoCom_HeaderParam
{
    public UInt32   pImageData;					//图像数据指针
    public UInt32   Moving_Roi_Fid;//移动roi帧
    public UInt32   Moving_Roi_Cid;//移动roi列
    public UInt32   WinAddrx;					//图像显示窗x
    public UInt32   WinAddry;					//图像显示窗y
    public UInt32   WinWidth;						//图像宽度
    public UInt32   WinHeight;						//图像高度
    public float SensorTemp;				//传感器温度
    public UInt32   AGCEnable;						//自动增益状态
    public UInt32   AECEnable;						//自动曝光状态
    public UInt32   GainNum;						//增益倍数
    public float IntTime;						//积分时间
    public UInt32   Cam_Imx_Mode;
    public UInt32 AutoTemp;       //自动温控标志位
    public float fPIDOutput;       //自动温控PID输出参数
    public UInt32 Cmos_Reg_Vsize;       //寄存器帧信息
    public UInt32 CameraNo;//相机硬件编号
    public UInt32 LogicVer;//逻辑版本信息
}
