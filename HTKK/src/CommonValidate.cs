using System.Windows.Forms;


namespace HTKK
{
}
