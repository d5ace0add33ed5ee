// Stand-in for MetroFramework (a styled Windows Forms control set), which can't be had: plain
// Windows Forms controls with the style properties the program's designers set.
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework
{
    public enum MetroColorStyle { Default, Blue, Teal }

    public enum MetroThemeStyle { Default, Light }
}

namespace MetroFramework.Forms
{
    public class MetroForm : Form
    {
        public bool Resizable { get; set; } = true;
        public MetroColorStyle Style { get; set; }
    }
}

namespace MetroFramework.Drawing.Html
{
    public class HtmlLabel : Label
    {
        public bool AutoScroll { get; set; }
        public System.Drawing.Size AutoScrollMinSize { get; set; }
    }
}

namespace MetroFramework.Controls
{
    public class MetroButton : Button
    {
        public bool UseSelectable { get; set; }
        public MetroColorStyle Style { get; set; }
        public MetroThemeStyle Theme { get; set; }
    }

    public class MetroTextBox : TextBox
    {
        public MetroButton CustomButton { get; } = new MetroButton();
        public bool UseSelectable { get; set; }
        public string WaterMark { get; set; }
        public Color WaterMarkColor { get; set; }
        public Font WaterMarkFont { get; set; }
    }

    public class MetroGrid : DataGridView
    {
        public MetroColorStyle Style { get; set; }
    }

    public class MetroTabControl : TabControl
    {
        public MetroColorStyle Style { get; set; }
        public bool UseSelectable { get; set; }
    }

    public class MetroTabPage : TabPage
    {
        public bool HorizontalScrollbarBarColor { get; set; }
        public bool HorizontalScrollbarHighlightOnWheel { get; set; }
        public int HorizontalScrollbarSize { get; set; }
        public bool VerticalScrollbarBarColor { get; set; }
        public bool VerticalScrollbarHighlightOnWheel { get; set; }
        public int VerticalScrollbarSize { get; set; }
    }

    /// <summary>
    /// A marquee bar only; Speed is never read here, while MetroFramework draws a spinning circle
    /// whose pace Speed sets.
    /// </summary>
    public class MetroProgressSpinner : ProgressBar
    {
        public MetroProgressSpinner()
        {
            Style = ProgressBarStyle.Marquee;
        }

        public float Speed { get; set; }
        public bool UseSelectable { get; set; }
    }
}
