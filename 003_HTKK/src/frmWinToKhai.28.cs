using System.Windows.Forms;

namespace HTKK
{
    public partial class frmWinToKhai : Form
    {
    }
}
