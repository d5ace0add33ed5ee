using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;

public sealed class UpdateLauncher
{
	public UpdateLauncher()
	{
	}

	public static bool LaunchUpdateIfNewer()
	{
		bool flag;

		try
		{
			string str = StringTable2.ml(1131802565);
			if (string.IsNullOrEmpty(str)) {
				flag = false;
			}
			else
			{
				string directoryName = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]);
				if (File.Exists(string.Concat(directoryName, StringTable2.ml(1131802578), AppConstants.oe)))
				{
					File.SetAttributes(directoryName, FileAttributes.Normal);
					DirectorySecurity accessControl = Directory.GetAccessControl(directoryName);
					SecurityIdentifier securityIdentifier = WindowsIdentity.GetCurrent().User;
					accessControl.AddAccessRule(new FileSystemAccessRule(securityIdentifier, FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
					Directory.SetAccessControl(directoryName, accessControl);
					string str1 = string.Concat(directoryName, StringTable2.ml(1131677612), AppConstants.oe);
					FileSecurity fileSecurity = File.GetAccessControl(str1);
					SecurityIdentifier securityIdentifier1 = WindowsIdentity.GetCurrent().User;
					fileSecurity.AddAccessRule(new FileSystemAccessRule(securityIdentifier1, FileSystemRights.FullControl, AccessControlType.Allow));
					File.SetAccessControl(str1, fileSecurity);
					if (FileUtilities.TryExtractArchive(str1, Application.StartupPath))
					{
						File.Delete(string.Concat(directoryName, StringTable2.ml(1131677612), AppConstants.oe));
					}
				}
				Version version = VersionChecker.GetLatestVersion();
				Version version1 = VersionChecker.GetInstalledVersion();
				if (version != new Version(StringTable2.ml(1131677620)) && VersionChecker.IsNewerVersion(version1, version) && str == StringTable2.ml(1131802565))
				{
					Process process = new Process();
					if (File.Exists(string.Concat(Application.StartupPath, StringTable2.ml(1131677612), AppConstants.of)))
					{
						process.StartInfo.FileName = string.Concat(Application.StartupPath, StringTable2.ml(1131677612), AppConstants.of);
						process.Start();
						flag = true;
						return flag;
					}
					else
					{
						MessageBox.Show(string.Concat(StringTable2.ml(1131802586), AppConstants.of, StringTable2.ml(1131802605)));
						Application.Exit();
					}
				}
				return false;
			}
		}
		catch {
			return false;
		}
		return flag;
	}

	public static bool IsProcessRunning(string process)
	{
		Process.GetCurrentProcess();
		Process[] processes = Process.GetProcesses();
		foreach (Process process1 in processes)
		{
			if (process1.ProcessName.Contains(process))
			{
				return true;
			}
		}
		return false;
	}
}
