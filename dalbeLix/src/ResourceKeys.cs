/*
 * Holds three internal static strings, each obtained by calling StringTable2.ml with its own
 * integer key when the class is first initialized.
 */
using System.Runtime;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Security.Cryptography;

internal sealed class ResourceKeys
{
    // Variables
    internal static string PrimaryString = StringTable2.ml(1131734904);
    internal static string SecondaryString = StringTable2.ml(1131734715);
    internal static string TertiaryString = StringTable2.ml(1131734774);
}
