/*
 * Plain holder pairing an integer offset and size, both defaulting to zero.
 */
namespace Cameras.Toupcam
{
    class ROIEntity
    {
        public int Offset { get; set; }

        public int Size { get; set; }
    }
}
