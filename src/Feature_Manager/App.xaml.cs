/*
 * Starts the program only after it reaches a named pipe server, which it uses to run processes
 * through a service and to write the registry. The constructor tries up to ten times, one second
 * apart, and shuts down if none succeeds. It then sets isNewEC and HookName and asks the service
 * to run the service executable with "/disable". An unelevated process asks the service to
 * relaunch this executable with HookName as its argument, then exits. An elevated one uses the
 * IsAlreadyRunning mutex check to write "1" (duplicate, then exit) or "0" under
 * UserScenarioSubKey, in a value named by HookName.
 */
using Feature_Manager.UC_Dynamic;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using NamedPipeClientLib;

namespace Feature_Manager
{
    ///<summary>
    ///App.xaml  
    ///Interaction logic Application
    ///</summary>
    public partial class App : Application
	{

		/// <summary>
		/// Hive-qualified form of the same key that UserScenarioSubKey names relative to
		/// LocalMachine.
		/// </summary>
		public static string UserScenarioRegistryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\PELRAVEL\Feature Manager\Component\Base Module\User Scenario";

        public static string UserScenarioSubKey = @"SOFTWARE\Wow6432Node\PELRAVEL\Feature Manager\Component\Base Module\User Scenario";

        /// <summary>
        /// Set in the constructor to true when the WMI2 major version reported through the pipe
        /// client is above 1.
        /// </summary>
        public static bool isNewEC = false;

        /// <summary>
        /// Registry value name for this run: the cleaned user name, "FW_CH" if that is blank, or
        /// the single command-line argument in the elevated process.
        /// </summary>
        public static string HookName = null;

        private static Mutex mutex;

        internal static bool IsAlreadyRunning
        {
            get
            {
                string assemblyLocation = Assembly.GetEntryAssembly().Location;
                FileSystemInfo fileInfo = new FileInfo(assemblyLocation);
                string mutexName = fileInfo.Name.Replace(".exe", "");
                bool mutexOwnership;
                // The Mutex stays referenced by the static field, so the named object lives on
                // after ownership is released and a later instance sees createdNew as false.
                mutex = new Mutex(true, mutexName, out mutexOwnership);
                if (mutexOwnership)
                {
                    mutex.ReleaseMutex();
                }
                return !mutexOwnership;
            }
        }

        /// <summary>
        /// Strips every character other than word characters, '.', '@' and '-', so "my user$"
        /// becomes "myuser"; a regex timeout of 1.5 seconds yields an empty string.
        /// </summary>
        static string CleanInput(string strIn)
        {
            // Replace invalid characters with empty strings.
            try
            {
                return Regex.Replace(strIn, @"[^\w\.@-]", "",
                                     RegexOptions.None, TimeSpan.FromSeconds(1.5));
            }
            // If we timeout when replacing invalid characters, 
            // we should return Empty.
            catch (RegexMatchTimeoutException)
            {
                return String.Empty;
            }
        }

        public App()
        {           
            string[] args = Environment.GetCommandLineArgs();

            bool isConnect = NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            int ErrorCount = 0;
            // Ten attempts in all: ErrorCount 1 to 9 each wait about a second and retry, and at 10
            // the app shuts down without another try.
            while (!isConnect)
            {
                ErrorCount++;
                // The condition is never true, so this only spins for the full 1000 ms timeout.
                System.Threading.SpinWait.SpinUntil(() => false, 1000);
                if (ErrorCount == 10)
                {
                    this.Shutdown();
                    return;
                }
                isConnect = NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
            }

            isNewEC = NativeNamedPipeClient.WMI2.WmiMajorVersion > 1;

            HookName = CleanInput(System.Environment.UserName);

            // An empty result from CleanInput, including after a timeout, falls back to this fixed
            // name.
            if (string.IsNullOrWhiteSpace(HookName)) {

                HookName = "FW_CH";
            }

            int exit_code_st = -1;
            bool isTimeOut_st = false;

            string path = System.Windows.Forms.Application.StartupPath + "\\Feature Manager Service.exe";
            ProcessStartInfo serviceStartInfo = new ProcessStartInfo();
            serviceStartInfo.FileName = path;
            serviceStartInfo.Arguments = "/disable";
            // Exit code and timeout flag are returned but not examined; startup continues either
            // way.
            NativeNamedPipeClient.RunExecutableByService(serviceStartInfo, out exit_code_st, out isTimeOut_st);


            // The relaunch passes HookName as its only argument, which is what the args.Count() ==
            // 2 branch below reads.
            if (!IsElevated)
            {
                int exit_code = -1;
                bool isTimeOut = false;
                ProcessStartInfo selfStartInfo = new ProcessStartInfo();
                selfStartInfo.FileName = args[0];
                selfStartInfo.Arguments = HookName;
                NativeNamedPipeClient.RunExecutableByService(selfStartInfo, out exit_code, out isTimeOut);
                this.Shutdown();
            }
            else
            {
                // args[0] is the executable path, so a count of 2 means exactly one user argument,
                // which replaces HookName.
                if (args.Count() == 2)
                {
                    HookName = args[1];

                    if (IsAlreadyRunning)
                    {
                        NativeNamedPipeClient.WriteRegistry(NativeNamedPipeClient.RegistryRoot.LocalMachine, UserScenarioSubKey, HookName, "1");
                        Shutdown();
                    }
                    else
                        NativeNamedPipeClient.WriteRegistry(NativeNamedPipeClient.RegistryRoot.LocalMachine, UserScenarioSubKey, HookName, "0");

                }
                else
                {

                    if (IsAlreadyRunning)
                    {
                        NativeNamedPipeClient.WriteRegistry(NativeNamedPipeClient.RegistryRoot.LocalMachine, UserScenarioSubKey, HookName, "1");
                        Shutdown();
                    }
                    else
                        NativeNamedPipeClient.WriteRegistry(NativeNamedPipeClient.RegistryRoot.LocalMachine, UserScenarioSubKey, HookName, "0");

                }

            }


        }


        private static bool IsElevated
        {
            // Under UAC a filtered administrator token is not in the Administrator role, so this
            // is false until the process runs elevated.
            get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
        }
	}
}
