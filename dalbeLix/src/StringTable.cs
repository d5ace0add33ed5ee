/// <summary>
/// Every field is filled once, the first time the type is used. Instances carry no state.
/// </summary>
internal sealed class StringTable
{
    public StringTable()
    {
    }

    internal static string FileFilterName = StringTable2.ml(1131699660);

    internal static string DefaultExtension = StringTable2.ml(1131699704);

    internal static string SaveTitle = StringTable2.ml(1131699485);

    internal static string OpenTitle = StringTable2.ml(1131699523);

    internal static string FileNameLabel = StringTable2.ml(1131699549);

    internal static string MessageCaption = StringTable2.ml(1131699576);

    internal static string ErrorMessage = StringTable2.ml(1131699371);

    internal static string WarningMessage = StringTable2.ml(1131699393);

    internal static string InfoMessage = StringTable2.ml(1131699423);

    internal static string ConfirmMessage = StringTable2.ml(1131699444);

    /// <summary>
    /// This name is combined with the roaming application-data folder to locate the settings file.
    /// </summary>
    internal static string SettingsFileName = StringTable2.ml(1131699215);
}
