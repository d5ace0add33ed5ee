using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Tests
{
    // Where the programs are built, and how a test starts one of them as a user would.
    static class Suite
    {
        public static string Bin => typeof(Suite).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "SuiteBin").Value;

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "suite-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Copies the built program and its libraries into a folder of its own.
        public static string Install(string folder, string exe)
        {
            foreach (string f in Directory.GetFiles(Bin).Where(f => f.EndsWith(".dll") || f.EndsWith(".config") || Path.GetFileName(f) == exe))
                File.Copy(f, Path.Combine(folder, Path.GetFileName(f)), true);
            return Path.Combine(folder, exe);
        }

        public static int Run(string exe, string args, int timeoutMs, params (string, string)[] env)
        {
            var psi = new ProcessStartInfo("mono", $"\"{exe}\" {args}") { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(exe) };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (var (k, v) in env) psi.EnvironmentVariables[k] = v;
            using (Process p = Process.Start(psi))
            {
                if (!p.WaitForExit(timeoutMs)) { p.Kill(); throw new TimeoutException(exe + " did not exit"); }
                return p.ExitCode;
            }
        }

        // A stand-in for a program that is started by another: it records that it ran.
        public static void FakeProgram(string path)
        {
            File.WriteAllText(path, "#!/bin/sh\ntouch \"$0.started\"\n");
            Process.Start("chmod", $"+x \"{path}\"").WaitForExit();
        }
    }
}
