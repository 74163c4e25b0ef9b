using BrireToCamModel.Enums;

namespace MileVo
{
    /// <summary>
    /// 属性变更通知：类型与附带的对象（可为 null）
    /// </summary>
    public delegate void PropertyChangedHandler(E_PropertyType type, object obj);
}
