/*
 * Reads version numbers from two XML sources, a downloaded document and a file beside the
 * executable, and compares versions. Both readers deserialize with DTD processing prohibited and
 * no resolver. Each takes the number of the last item in its list and falls back to a fixed
 * default version from the string table on any exception or an empty list. GetInstalledVersion
 * also creates the local file when it is absent, seeding it with the executing assembly's version.
 * IsNewerVersion compares two such versions.
 */
using dalbeLix.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

public sealed class VersionChecker
{
	public VersionChecker()
	{
	}

	public static Version GetLatestVersion()
	{
		Version version;

		try
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(UpdateApp));
			WebClient webClient = new WebClient();
			UpdateApp updateApp = null;
			string str = string.Empty;
			try
			{
				// A failed download is swallowed and leaves str empty. Deserializing the empty
				// text then throws, so the outer catch returns the default version.
				str = webClient.DownloadString(AppConstants.oc).Trim();
			}
			catch
			{
			}
			using (StringReader stringReader = new StringReader(str))
			{
				updateApp = (UpdateApp)xmlSerializer.Deserialize(XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
			}
			if (updateApp != null && updateApp.item.Count > 0)
			{
				// The list only ever holds the one deserialized object, so updateApps[Count - 1]
				// is updateApp itself.
				List<UpdateApp> updateApps = new List<UpdateApp>();
				Version version2 = new Version(StringTable2.ml(1131677620));
				updateApps.Add(updateApp);
				// Each pass overwrites version2, so the last item's number wins. For example,
				// items 1.0 and 1.2 give 1.2. An unparseable number throws into the outer catch.
				foreach (VersionApp versionApp in updateApps[updateApps.Count - 1].item)
				{
					version2 = new Version(versionApp.number);
				}
				version = version2;
				return version;
			}
			else
			{
				version = new Version(StringTable2.ml(1131677620));
			}
		}
		catch
		{
			version = new Version(StringTable2.ml(1131677620));
		}
		return version;
	}

	public static bool IsNewerVersion(Version version1, Version version)
	{
		// Returns true only when version1 is strictly lower. Version compares each component
		// numerically, so 1.2 against 1.10 gives true, and equal versions give false.
		if (version1.CompareTo(version) < 0)
		{
			return true;
		}
		return false;
	}

	public static Version GetInstalledVersion()
	{
		Version version2;

		try
		{
			UpdateAppLocal updateAppLocal;
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(UpdateAppLocal));
			// The local file path joins the directory of the first command-line argument with a
			// string-table entry and AppConstants.od. The same path is rebuilt below for saving.
			FileInfo fileInfo = new FileInfo(string.Concat(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), StringTable2.ml(1131677612), AppConstants.od));
			if (fileInfo.Exists)
			{
				using (StreamReader streamReader = new StreamReader(fileInfo.FullName))
				{
					updateAppLocal = (UpdateAppLocal)xmlSerializer.Deserialize(XmlReader.Create(streamReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
					if (updateAppLocal != null && updateAppLocal.item.Count > 0)
					{
						List<UpdateAppLocal> updateAppLocals = new List<UpdateAppLocal>();
						Version version = new Version(StringTable2.ml(1131677620));
						updateAppLocals.Add(updateAppLocal);
						// Same last-item rule as GetLatestVersion: the final entry's number is
						// returned.
						foreach (VersionAppLocal versionAppLocal in updateAppLocals[updateAppLocals.Count - 1].item)
						{
							version = new Version(versionAppLocal.number);
						}
						version2 = version;
						return version2;
					}
					version2 = new Version(StringTable2.ml(1131677620));
					return version2;
				}
			}
			// With no local file, the version comes from assembly metadata and is written out for
			// later calls. If saving throws, the catch returns the default version instead of this
			// one.
			Version version1 = Assembly.GetExecutingAssembly().GetName().Version;
			VersionAppLocal versionAppLocal1 = new VersionAppLocal()
			{
				number = version1.ToString(),
				dateModified = Application.ExecutablePath
			};
			FileUtilities.SaveAsXml(new UpdateAppLocal()
			{
				item = new List<VersionAppLocal>()
				{
					versionAppLocal1
				}
			}, string.Concat(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]), StringTable2.ml(1131677612), AppConstants.od));
			version2 = version1;
			return version2;
		}
		catch
		{
			version2 = new Version(StringTable2.ml(1131677620));
		}
		return version2;
	}
}
