/*
 * Three service change kinds with fixed values 0, 1 and 2.
 */
namespace BrireToCamModel.Enums
{
    public enum E_ServiceChangeType
    {
        /// <summary>
        /// 添加新的服务
        /// </summary>
        AddService = 0,

        /// <summary>
        /// 断开成功的服务
        /// </summary>
        RemoveService = 1,

        /// <summary>
        /// 更换服务所选择的相机
        /// </summary>
        ChangeCamera = 2,

        /// <summary>
        /// These aliases add no values, so Connected and AddService cannot both be case labels in
        /// one switch.
        /// </summary>
        Added = AddService,
        Connected = AddService,
        Remove = RemoveService,
        DisConnected = RemoveService,
        Exist = ChangeCamera
    }

}
