/*
 * Turns raw bytes into managed values: a struct of type T or an ANSI string, each copied through a
 * temporary unmanaged buffer that is freed after conversion, or a raw block read from a binary
 * stream.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using UnityEngine;

public class ImportUtilities
{
    public static void ConvertToType<T>(byte[] byteArray, ref T typeIn)
    {
        int size = Marshal.SizeOf(typeIn);
        IntPtr ptr = Marshal.AllocHGlobal(size);
        
        Marshal.Copy(byteArray, 0, ptr, size);

        typeIn = (T)Marshal.PtrToStructure(ptr, typeof(T));
        Marshal.FreeHGlobal(ptr);
    }

    public static void ConvertToString(byte[] byteArray, ref string stringIn, int bytesToRead)
    {
        IntPtr ptr = Marshal.AllocHGlobal(bytesToRead);

        Marshal.Copy(byteArray, 0, ptr, bytesToRead);

        stringIn = Marshal.PtrToStringAnsi(ptr, bytesToRead);
        Marshal.FreeHGlobal(ptr);
    }

    public static byte[] ReadBinaryStream(BinaryReader binReader, int size)
    {
        byte[] bytesOut = new byte[size];

        // Read can return fewer bytes than asked near the end of the stream; the rest of the array
        // stays zero.
        binReader.Read(bytesOut, 0, size);

        return bytesOut;
    }
}
