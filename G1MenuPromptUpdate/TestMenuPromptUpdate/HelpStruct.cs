/*
 * Converts between structures and byte arrays by copying through a block of unmanaged memory sized
 * by Marshal.SizeOf. This is how GlobalStruct turns a codeplug dump into a _Codeplug.
 */
using System;
using System.Runtime.InteropServices;

namespace TestMenuPromptUpdate
{
    /// <summary>
    /// BytesToStruct copies only the first SizeOf(type) bytes and ignores any extra bytes. An array
    /// shorter than the structure yields null instead of an exception, so callers must handle a
    /// null result.
    /// </summary>
    public class HelpStruct
    {
        /// <summary>
        ///  结构体转换为byte数组
        /// </summary>
        /// <param name="stObj">要转换的结构体</param>
        /// <returns>转换后的byte数组</returns>
        public static byte[] StructToBytes(object stObj)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(stObj);
            //创建byte数组
            byte[] bytes = new byte[size];
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将结构体拷到分配好的内存空间
            Marshal.StructureToPtr(stObj, structPtr, false);
            //从内存空间拷到byte数组
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回byte数组
            return bytes;
        }

        /// <summary>
        ///  byte数组转换为结构体
        /// </summary>
        /// <param name="bytes">byte数组</param>
        /// <param name="type">结构体类型</param>
        /// <returns>转换后的结构体</returns>
        public static object BytesToStruct(byte[] bytes, Type type)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(type);
            //byte数组长度小于结构体的大小
            if (size > bytes.Length)
            {
                //返回空
                return null;
            }
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将byte数组拷到分配好的内存空间
            Marshal.Copy(bytes, 0, structPtr, size);
            //将内存空间转换为目标结构体
            object obj = Marshal.PtrToStructure(structPtr, type);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回结构体
            return obj;
        }
    }
}
