// The device shell's program (part of the Android host stand-in): mono DeviceShell.exe <app assembly>
// starts the app and then reads one command a line from standard input (see Shell.Help).
using System;
using System.IO;
using System.Reflection;

namespace DeviceShell
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono DeviceShell.exe <app assembly>");
                Console.Error.WriteLine(Shell.Help);
                return 2;
            }

            var path = Path.GetFullPath(args[0]);
            var directory = Path.GetDirectoryName(path);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                var candidate = Path.Combine(directory, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            var shell = new Shell(Console.Out);
            shell.Start(Assembly.LoadFrom(path));
            shell.Run(Console.In);
            // The device is switched off: the app's process ends with its running services.
            Environment.Exit(0);
            return 0;
        }
    }
}
