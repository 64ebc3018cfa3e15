/*
 * Loads native libraries by absolute path: LoadUnmanagedLibrary calls the overridden
 * LoadUnmanagedDll, which treats the given name as a file path.
 */
using System;
using System.Runtime.Loader;

namespace eForms.WebAPI
{
    public class CustomAssemblyLoadContext : AssemblyLoadContext
    {
        public IntPtr LoadUnmanagedLibrary(string absolutePath)
        {
            return LoadUnmanagedDll(absolutePath);
        }
        protected override IntPtr LoadUnmanagedDll(String unmanagedDllName)
        {
            return LoadUnmanagedDllFromPath(unmanagedDllName);
        }
    }
}
