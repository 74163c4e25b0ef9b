/*
 * Only two values, 0 and 1; Manual and 单线 equal 点, Rect equals 矩形.
 */
namespace BrireToCamModel.Enums
{
    public enum E_SelectionType
    {
        点 = 0,
        矩形 = 1,
        Manual = 点,
        单线 = 点,
        Rect = 矩形
    }
}
