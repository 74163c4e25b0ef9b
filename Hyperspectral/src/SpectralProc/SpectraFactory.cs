/*
 * Hands out line, point, whole-SPE and surface processors, each as a new BIL implementation behind
 * its abstract base type.
 */
namespace Hyperspectral.SpectralProc
{
    public class SpectraFactory
    {
        /// <summary>
        /// The interleave argument is not read, so every interleave gets the BIL variant.
        /// </summary>
        public static SpectraOfLine SpectraOfLine(SpectralFile.EnumInterleave interleave)
        {
            return new BIL.LineBIL();
        }
        public static SpectraOfPoint SpectraOfPoint(SpectralFile.EnumInterleave interleave)
        {
            return new BIL.PointBIL();
        }
        public static SpectraOfSPE SpectraOfSPE(SpectralFile.EnumInterleave interleave)
        {
            return new BIL.SPEBIL();
        }
        public static SpectraOfSurface SpectraOfSurface(SpectralFile.EnumInterleave interleave)
        {
            return new BIL.SurfaceBIL();
        }
    }

}
