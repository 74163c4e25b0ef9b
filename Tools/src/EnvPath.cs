namespace Tools
{
    /// <summary>
    /// 环境路径（LensSetupCtrl 以 using static 引入，未使用其成员）
    /// </summary>
    public static class EnvPath
    {
    }
}
