/*
 * Keeps state for frmWinToKhai in static fields, so every form instance shares one header
 * XmlDocument, loading file name, config row index, scroll dictionary and current scroll value.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities;
using TAX.HTKK.Utilities.Core;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Utilities.Entity;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
        /// <summary>
        /// Returns the Ten of x; a null x throws NullReferenceException.
        /// </summary>
        private static string sx(CoQuanThu x)
        {
            return x.Ten;
        }
        private static XmlDocument xmlConfigHeader = new XmlDocument();
        private static string FileNameLoading = string.Empty;
        private static int rowIndexConfig = 0;
        private static Dictionary<string, int> dicScroll = new Dictionary<string, int>();
        private static int scrollCurrent = 0;
    }
}
