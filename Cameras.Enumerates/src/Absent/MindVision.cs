// Stand-in for the MindVision camera kit, which is not part of this program: no MindVision camera is ever found.
namespace Cameras.MindVision
{
    public class MindVisionEnumerate : AbsentKitEnumerate
    {
        public MindVisionEnumerate() : base("MindVision")
        {
        }
    }

    public class MindVisionCamera : AbsentKitCamera
    {
        public MindVisionCamera(ICameraInfo cameraInfo, BrireToInf inf) : base("MindVision", cameraInfo, inf)
        {
        }
    }
}
