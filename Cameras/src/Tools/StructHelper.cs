using System;
using System.Runtime.InteropServices;

namespace Cameras.Tools
{
    /// <summary>结构体与字节数组互转（按封送布局）</summary>
    public static class StructHelper
    {
        public static byte[] ToBytes<T>(T value) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            var bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // false because the block is freshly allocated, so there is no earlier content to
                // release.
                Marshal.StructureToPtr(value, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        public static T ToStruct<T>(this byte[] bytes) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            // Bytes past the struct size are ignored.
            if (bytes == null || bytes.Length < size) throw new ArgumentException($"需要 {size} 字节", nameof(bytes));
            // Pinned so the GC cannot move the array while it is read.
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
