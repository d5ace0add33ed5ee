using System.Drawing;
using System.Windows.Forms;

namespace dalbeLix.UC
{
    /// <summary>
    /// The home panel that frm_Main shows on load and when no file is open: the logo, centred.
    /// One shared instance, made again once disposed.
    /// </summary>
    public class uc_main : UserControl
    {
        private static uc_main _instance;

        public static uc_main Instance
        {
            get
            {
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new uc_main();
                }
                return _instance;
            }
        }

        public uc_main()
        {
            this.BackColor = Color.White;
            this.Controls.Add(new PictureBox()
            {
                Dock = DockStyle.Fill,
                Image = Properties.Resources.logo,
                SizeMode = PictureBoxSizeMode.CenterImage
            });
        }
    }
}
