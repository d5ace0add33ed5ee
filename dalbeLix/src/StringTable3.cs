/*
 * Holds fixed string settings: one service base address, stored in both ValueOne and ValueFour,
 * and two relative temp folder paths.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using log4net;


internal sealed class StringTable3
{
    // paths and urls
    internal static string ValueOne = @"http://nsignservice.example/";
    internal static string ValueTwo = @"temp/brivaDorDoc/";
    internal static string ValueThree = @"temp/nSigned/";
    internal static string ValueFour = @"http://nsignservice.example/";
}
