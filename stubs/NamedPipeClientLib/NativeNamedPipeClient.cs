// Stand-in for the vendor's NamedPipeClientLib, the client library of the elevated "Feature Manager
// Service": a Windows service, reached over a named pipe, that drives the laptop's embedded
// controller. Neither can be had, so this stand-in does the service's work in-process, with only
// the members that Feature Manager calls.
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace NamedPipeClientLib
{
    public static class NativeNamedPipeClient
    {
        /// <summary>
        /// Both names mean HKEY_LOCAL_MACHINE.
        /// </summary>
        public enum RegistryRoot
        {
            LocalMachine,
            HKLM = LocalMachine
        }

        public static class WMI2
        {
            /// <summary>
            /// The embedded controller's WMI interface version is a device's value; the stand-in
            /// reports 1.
            /// </summary>
            public static int WmiMajorVersion
            {
                get { return 1; }
            }
        }

        private const int RunTimeOutMilliseconds = 10000;

        /// <summary>
        /// There is no service to connect to, since the stand-in does its work in-process, so it
        /// reports connected.
        /// </summary>
        public static bool ConnectNamedPipeServer(IntPtr handle)
        {
            return true;
        }

        /// <summary>
        /// Writes the string value, creating the key. False where it fails, such as without
        /// administrator rights.
        /// </summary>
        public static bool WriteRegistry(RegistryRoot root, string subKey, string name, string value)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(subKey))
                {
                    key.SetValue(name, value, RegistryValueKind.String);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts the process elevated, as the service would, and waits a bounded time for it.
        /// exitCode stays -1 where it is not known. Returns the error message where the process
        /// can't be started, else empty.
        /// </summary>
        public static string RunExecutableByService(ProcessStartInfo startInfo, out int exitCode, out bool isTimeOut)
        {
            exitCode = -1;
            isTimeOut = false;
            startInfo.UseShellExecute = true;
            startInfo.Verb = "runas";
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    isTimeOut = !process.WaitForExit(RunTimeOutMilliseconds);
                    if (!isTimeOut)
                    {
                        exitCode = process.ExitCode;
                    }
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
