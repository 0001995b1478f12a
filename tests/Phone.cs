using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using PhoneDevice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the app on the device stand-in, with isolated storage in a temporary folder
    /// that each start of a test begins empty.</summary>
    public static class Phone
    {
        [ModuleInitializer]
        internal static void PointStorageAtTemp()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "gradecalculator-tests-" + Environment.ProcessId));
        }

        public static void ClearStorage()
        {
            using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string file in isf.GetFileNames("*")) isf.DeleteFile(file);
        }

        /// <summary>A device on the app with empty storage, started and past the welcome box.</summary>
        public static Device Start(bool light = false)
        {
            ClearStorage();
            Device device = new Device(typeof(Grade_Calculator.App).Assembly, light, TextWriter.Null);
            device.Start("ok");
            return device;
        }
    }
}
