// Stand-in for the Toupcam camera SDK (toupcam.cs): its types, as the Toupcam driver uses them.
namespace Cameras.Toupcam
{
    public sealed partial class ToupcamExtern
    {
        public enum eEVENT : uint
        {
            EVENT_EXPOSURE = 0x0001,
            EVENT_TEMPTINT = 0x0002,
            EVENT_CHROME = 0x0003,
            EVENT_IMAGE = 0x0004,
            EVENT_STILLIMAGE = 0x0005,
            EVENT_ERROR = 0x0080,
            EVENT_DISCONNECTED = 0x0081,
        }

        public enum eOPTION : uint
        {
            OPTION_RGB = 0x01,
            OPTION_BITDEPTH = 0x02,
            OPTION_TRIGGER = 0x03,
            OPTION_BINNING = 0x04,
            OPTION_ROTATE = 0x05,
            OPTION_UPSIDE_DOWN = 0x06,
            OPTION_BLACKLEVEL = 0x07,
            OPTION_BANDWIDTH = 0x08,
            OPTION_PIXEL_FORMAT = 0x09,
            OPTION_FLUSH = 0x0a,
            OPTION_PRECISE_FRAMERATE = 0x0b,
            OPTION_MAX_PRECISE_FRAMERATE = 0x0c,
            OPTION_MIN_PRECISE_FRAMERATE = 0x0d,
            OPTION_BACKEND_DEQUE_LENGTH = 0x0e,
            OPTION_CG = 0x0f,
            OPTION_OVERCLOCK = 0x10,
            OPTION_OVERCLOCK_MAX = 0x11,
            OPTION_ANTI_SHUTTER_EFFECT = 0x12,
            OPTION_MECHANICALSHUTTER = 0x13,
            OPTION_READOUT_MODE = 0x14,
        }

        /// <summary>I/O controls come in pairs: GET_x = 2k+1, SET_x = 2k+2.</summary>
        public enum eIoControType : uint
        {
            IOCONTROLTYPE_GET_GPIODIR = 0x01,
            IOCONTROLTYPE_SET_GPIODIR = 0x02,
            IOCONTROLTYPE_GET_TRIGGERSOURCE = 0x03,
            IOCONTROLTYPE_SET_TRIGGERSOURCE = 0x04,
            IOCONTROLTYPE_GET_INPUTACTIVATION = 0x05,
            IOCONTROLTYPE_SET_INPUTACTIVATION = 0x06,
            IOCONTROLTYPE_GET_DEBOUNCERTIME = 0x07,
            IOCONTROLTYPE_SET_DEBOUNCERTIME = 0x08,
            IOCONTROLTYPE_GET_TRIGGERDELAY = 0x09,
            IOCONTROLTYPE_SET_TRIGGERDELAY = 0x0a,
            IOCONTROLTYPE_GET_USERVALUE = 0x0b,
            IOCONTROLTYPE_SET_USERVALUE = 0x0c,
            IOCONTROLTYPE_GET_OUTPUTINVERTER = 0x0d,
            IOCONTROLTYPE_SET_OUTPUTINVERTER = 0x0e,
            IOCONTROLTYPE_GET_OUTPUTMODE = 0x0f,
            IOCONTROLTYPE_SET_OUTPUTMODE = 0x10,
        }

        public enum ePIXELFORMAT
        {
            PIXELFORMAT_RAW8 = 0x00,
            PIXELFORMAT_RAW10 = 0x01,
            PIXELFORMAT_RAW12 = 0x02,
            PIXELFORMAT_RAW14 = 0x03,
            PIXELFORMAT_RAW16 = 0x04,
            PIXELFORMAT_HDR12HL = 0x0d,
        }

        public delegate void DelegateEventCallback(eEVENT nEvent);

        /// <summary>
        /// Holds only name, flag, maxspeed and the pixel sizes; the SDK's model also carries
        /// preview and still resolution counts, maximum fan speed, I/O line count and the
        /// resolution list, which this stub leaves out.
        /// </summary>
        public struct ModelV2
        {
            public string name;
            /// <summary>Capability bits (connection, precise frame rate 0x4000000000, trigger 0x80000, ...)</summary>
            public ulong flag;
            public uint maxspeed;
            public float xpixsz;
            public float ypixsz;
        }

        public struct DeviceV2
        {
            public string displayname;
            public string id;
            public ModelV2 model;
        }

        /// <summary>
        /// The SDK's frame info also carries shutter sequence, exposure time, gain and black level,
        /// which this stub leaves out.
        /// </summary>
        public struct FrameInfoV3
        {
            public uint width;
            public uint height;
            public uint flag;
            public uint seq;
            public ulong timestamp;
        }

        public struct FrameInfoV4
        {
            public FrameInfoV3 v3;
        }
    }
}
