using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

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

        // Chooses the file in the file dialog a program shows next (types its name, Open or Save).
        public static Timer Choosing(string file)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (dialog == null) return;
                timer.Stop();
                Control[] all = dialog.Controls.Cast<Control>().ToArray();
                all.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            };
            timer.Start();
            return timer;
        }

        // A stand-in for a program that is started by another: it records that it ran (and with what).
        public static void FakeProgram(string path)
        {
            File.WriteAllText(path, "#!/bin/sh\necho \"$*\" > \"$0.started\"\n");
            Process.Start("chmod", $"+x \"{path}\"").WaitForExit();
        }
    }
}
