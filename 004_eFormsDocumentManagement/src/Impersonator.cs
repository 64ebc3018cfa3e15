using Microsoft.Win32.SafeHandles;
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace eForms.DocumentManagement
{
    /// <summary>
    /// Logs on the given account and impersonates it on the calling thread, so the file work inside
    /// the using block runs as that account. Dispose reverts to the process identity and releases
    /// the token.
    /// </summary>
    public class Impersonator : IDisposable
    {
        public SafeAccessTokenHandle safeAccessTokenHandle; 
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LogonUser(String lpszUsername, String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, out SafeAccessTokenHandle phToken);
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ImpersonateLoggedOnUser(SafeAccessTokenHandle hToken);
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool RevertToSelf();

        public Impersonator(string domainName, string userName, string password)
        {
            // advapi32 and WindowsIdentity exist only on Windows: elsewhere no logon is made and the file work
            // inside the using block runs under the process's own account.
            if (!OperatingSystem.IsWindows())
            {
                return;
            }
            const int LOGON32_PROVIDER_DEFAULT = 0;
            const int LOGON32_LOGON_INTERACTIVE = 2;
            // LogonUser reports failure by returning false. SetLastError on the import keeps the
            // error code readable by GetLastWin32Error, which must run before any other call
            // overwrites it.
            if (!LogonUser(
                userName,
                domainName,
                password,
                LOGON32_LOGON_INTERACTIVE,                    
                LOGON32_PROVIDER_DEFAULT,
                out safeAccessTokenHandle))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            string user = "";
            // Code inside the delegate runs as the logged-on account; the identity reverts when it
            // returns.
            WindowsIdentity.RunImpersonated(
                safeAccessTokenHandle,
                // User action
                () =>
                {
                    // retrieving current user based on current execution scope, 
                    user = WindowsIdentity.GetCurrent().Name;
                }
            );
            // retrieving current user based on current execution scope, 
            user = WindowsIdentity.GetCurrent().Name;
            if (!ImpersonateLoggedOnUser(safeAccessTokenHandle))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        public void Dispose()
        {
            // The handle is set only where the logon was made, and a failed logon throws before then.
            if (safeAccessTokenHandle != null)
            {
                RevertToSelf();
            }
            safeAccessTokenHandle?.Dispose();
        }
    }

}
