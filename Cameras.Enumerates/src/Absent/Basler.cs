// Stand-in for the Basler camera kit, which is not part of this program: no Basler camera is ever found.
namespace Cameras.Basler
{
    public class BaslerEnumerate : AbsentKitEnumerate
    {
        public BaslerEnumerate() : base("Basler")
        {
        }
    }

    public class BaslerCamera : AbsentKitCamera
    {
        public BaslerCamera(ICameraInfo cameraInfo, BrireToInf inf) : base("Basler", cameraInfo, inf)
        {
        }
    }
}
