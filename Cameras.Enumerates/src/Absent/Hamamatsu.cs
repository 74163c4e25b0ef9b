// Stand-in for the Hamamatsu camera kit, which is not part of this program: no Hamamatsu camera is ever found.
namespace Cameras.Hamamatsu
{
    public class HamamatsuEnumerate : AbsentKitEnumerate
    {
        public HamamatsuEnumerate() : base("Hamamatsu")
        {
        }
    }

    public class HamamatsuCamera : AbsentKitCamera
    {
        public HamamatsuCamera(ICameraInfo cameraInfo, BrireToInf inf) : base("Hamamatsu", cameraInfo, inf)
        {
        }
    }
}
