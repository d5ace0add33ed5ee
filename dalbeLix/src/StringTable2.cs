/// <summary>
/// The table of hidden strings that the root-level forms look up by number. The table itself is not
/// part of the sources, and its strings are not decoded here: every lookup gives an empty string.
/// </summary>
internal static class StringTable2
{
    internal static string ml(int key)
    {
        return string.Empty;
    }

    internal static string GetString(int key)
    {
        return string.Empty;
    }
}
