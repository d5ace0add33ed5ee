/*
 * Holds static strings looked up from StringTable2 by integer key, plus two values built from the
 * local clock. All of them are set once, when the class is first used. So the timestamps record
 * that moment, not the time a field is later read.
 */
using System;

internal sealed class ConfigStrings
{
	internal static string ConfigValue01 = StringTable2.GetString(1131700028);

	internal static string ConfigValue02 = StringTable2.GetString(1131700077);

	internal static string ConfigValue03 = StringTable2.GetString(1131699848);

	internal static string ConfigValue04 = StringTable2.GetString(1131699877);

	internal static string ConfigValue05 = StringTable2.GetString(1131699940);

	internal static string ConfigValue06 = StringTable2.GetString(1131699733);

	internal static string ConfigValue07 = StringTable2.GetString(1131699806);

	/// <summary>
	/// Joins the text for key 1131698589 with the current local time, formatted by the current
	/// culture. ConfigValue18 reads that same key on its own.
	/// </summary>
	internal static string TimestampedLabel = string.Concat(StringTable2.GetString(1131698589), DateTime.Now.ToString());

	internal static string ConfigValue08 = StringTable2.GetString(1131698626);

	internal static string ConfigValue09 = StringTable2.GetString(1131698653);

	internal static string ConfigValue10 = StringTable2.GetString(1131698440);

	internal static string ConfigValue11 = StringTable2.GetString(1131698479);

	internal static string ConfigValue12 = StringTable2.GetString(1131698530);

	/// <summary>
	/// This value never advances after initialization. It can differ slightly from the time inside
	/// TimestampedLabel, because each calls DateTime.Now separately.
	/// </summary>
	internal static string CurrentTimestamp = DateTime.Now.ToString();

	internal static string ConfigValue13 = StringTable2.GetString(1131698323);

	internal static string ConfigValue14 = StringTable2.GetString(1131698346);

	internal static string ConfigValue15 = StringTable2.GetString(1131698375);

	/// <summary>
	/// Uses the same key as ConfigValue13, so both fields hold equal text.
	/// </summary>
	internal static string ConfigValue16 = StringTable2.GetString(1131698323);

	internal static string ConfigValue17 = StringTable2.GetString(1131698385);

	internal static string ConfigValue18 = StringTable2.GetString(1131698589);

	public ConfigStrings()
	{
	}
}
