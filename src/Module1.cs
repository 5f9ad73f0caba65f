/*
 * Each native object lives in unmanaged memory from Marshal.AllocHGlobal, reached by raw pointers.
 * PCFormat_Manager and std::wstring keep, in their first 8 bytes, the address of a separately
 * allocated string copy, and the three command pointers are themselves 8-byte blocks. Callers pair
 * each allocation with its free. The globals use null to mean not allocated, so initializing twice
 * keeps existing blocks and freeing twice does nothing.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

// The native side of the C++/CLI modules: allocation, the format managers' native part,
// std::wstring copies, and the global objects of the plug-in.
public static unsafe class Module1
{
    #region VARIABLES DECLARATION

    public static bool DialogSaveBPC;

    public static ArrayList Elist = new ArrayList();

    public static void* MgdTriangulator;
    public static void* CmdSetter;
    public static void* CmdSelector;

    #endregion

    #region MEMORY

    public static void* @new(ulong size)
    {
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
    }

    /// <summary>
    /// The size is ignored: FreeHGlobal needs only the address.
    /// </summary>
    public static void delete(void* ptr, ulong size)
    {
        Module1.delete(ptr);
    }

    public static void delete(void* ptr)
    {
        Marshal.FreeHGlobal((IntPtr)ptr);
    }

    #endregion

    #region PCFormat_Manager

    /// <summary>
    /// The ANSI copy belongs to this object, and the destructor must free it exactly once.
    /// </summary>
    public static void PCFormat_Manager_constructor(PCFormat_Manager* pThis, string exeName)
    {
        *(long*)pThis = (long)Marshal.StringToHGlobalAnsi(exeName);
    }

    public static void PCFormat_Manager_destructor(PCFormat_Manager* pThis)
    {
        Marshal.FreeHGlobal((IntPtr)(*(long*)pThis));
    }

    // Writes the full path of this library's file, as GetModuleFileName gives it.
    public static void PCFormat_Manager_getDirPath(PCFormat_Manager* pThis, char* buffer)
    {
        // CodeBase is a file URI, and LocalPath turns it into a plain path; buffer must have room
        // for path.Length + 1 chars, the terminating zero included.
        string path = new Uri(typeof(Module1).Assembly.CodeBase).LocalPath;
        for (int i = 0; i < path.Length; ++i)
            buffer[i] = path[i];
        buffer[path.Length] = '\0';
    }

    #endregion

    #region std::wstring

    /// <summary>
    /// str must be zero-terminated; the text is copied into a fresh Unicode block, so the wstring
    /// does not point at the caller's memory.
    /// </summary>
    public static void FromCStr(std.wstring* pThis, char* str)
    {
        *(long*)pThis = (long)Marshal.StringToHGlobalUni(new string(str));
    }

    public static void CopyConstruct(std.wstring* destination, std.wstring* source)
    {
        // The source's stored address is read back as a char pointer and copied again, so the
        // destination gets a block of its own.
        Module1.FromCStr(destination, (char*)*(long*)source);
    }

    #endregion

    #region GLOBALS

    public static void ResetElist()
    {
        Module1.Elist.Clear();
    }

    /// <summary>
    /// A pointer is allocated only while null, so a second call keeps the blocks it already has.
    /// </summary>
    public static void InitializeManagers()
    {
        if (Module1.MgdTriangulator == null)
            Module1.MgdTriangulator = Module1.@new(8UL);
        if (Module1.CmdSetter == null)
            Module1.CmdSetter = Module1.@new(8UL);
        if (Module1.CmdSelector == null)
            Module1.CmdSelector = Module1.@new(8UL);
    }

    public static void FinalizeManagers()
    {
        Module1.DeallocateMgdTriangulator();
        Module1.DeallocateCmdSetter();
        Module1.DeallocateCmdSelector();
    }

    public static void DeallocateMgdTriangulator()
    {
        if (Module1.MgdTriangulator == null)
            return;
        Module1.delete(Module1.MgdTriangulator, 8UL);
        // Nulling after the free makes a later call return early and lets InitializeManagers
        // allocate anew.
        Module1.MgdTriangulator = null;
    }

    public static void DeallocateCmdSetter()
    {
        if (Module1.CmdSetter == null)
            return;
        Module1.delete(Module1.CmdSetter, 8UL);
        Module1.CmdSetter = null;
    }

    public static void DeallocateCmdSelector()
    {
        if (Module1.CmdSelector == null)
            return;
        Module1.delete(Module1.CmdSelector, 8UL);
        Module1.CmdSelector = null;
    }

    #endregion
}
