using System;

namespace PanTilt.Utils
{
    /// <summary>
    /// 单例基类：每个 T 一个实例，首次访问 Instance 时创建
    /// </summary>
    public class ManagedSingleton<T> where T : new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance => instance.Value;
    }
}
