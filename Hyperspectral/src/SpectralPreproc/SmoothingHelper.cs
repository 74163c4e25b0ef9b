/*
 * Declares an empty internal class with no members and no behaviour.
 */
namespace Hyperspectral.SpectralPreproc
{
    class SmoothingHelper
    {
    }
}
