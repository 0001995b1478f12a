// Stand-in for the Windows Phone 7.1 device: loads the app assembly and lets a person use it from
// a terminal. Usage: Device [--light] [path of the app assembly]
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PhoneDevice
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            bool light = args.Contains("--light");
            string path = args.FirstOrDefault(a => a != "--light") ?? Path.Combine(AppContext.BaseDirectory, "Grade Calculator.dll");
            new Device(Assembly.LoadFrom(Path.GetFullPath(path)), light, Console.Out, Console.In).Run();
        }
    }
}
