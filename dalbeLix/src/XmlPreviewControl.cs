/*
 * A user control that shows an XML file in a docked WebBrowser and counts the tables a DataSet
 * reads from it. Setting DataFilePath stores the path and calls LoadFile, which navigates the
 * browser and then parses the file; a parse failure sets loadFailed, zeroes tableCount and forces
 * the browser visible. ApplyViewMode shows the browser for XML and hides it otherwise, unless
 * loadFailed forces XML. DataSetTableIndex accepts only indexes below tableCount and reloads the
 * file.
 */
using System.Data;
using System.Xml.XPath;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;

public sealed class XmlGridview : System.Windows.Forms.UserControl
{
    bool loadFailed = false;
    int tableIndex;
    int tableCount;
    public XmlGridview()
    {
        InitializeComponent();
    }
    #region Windows Form Designer generated code
    private IContainer components;
    private WebBrowser wb;
    #region Component Designer generated code
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
        this.wb = new System.Windows.Forms.WebBrowser();
        this.SuspendLayout();
        // 
        // wbv
        // 
        this.wb.Dock = System.Windows.Forms.DockStyle.Fill;
        this.wb.Location = new System.Drawing.Point(0, 0);
        this.wb.MinimumSize = new System.Drawing.Size(20, 20);
        this.wb.Name = "wbv";
        this.wb.Size = new System.Drawing.Size(479, 542);
        this.wb.TabIndex = 0;
        // 
        // WebBrowserViewer
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.wb);
        this.Name = "WebBrowserViewer";
        this.Size = new System.Drawing.Size(479, 542);
        this.ResumeLayout(false);

    }
    #endregion
    #endregion
    string filePath = string.Empty;
    public VIEW_MODE ViewMode
    {
        // The mode is read back from browser visibility: visible means XML, hidden means TheWebp.
        get { return wb.Visible ? VIEW_MODE.XML : VIEW_MODE.TheWebp; }
        set { ApplyViewMode(value); }
    }
    public string DataFilePath//the current xml file path; setting it loads the file
    {
        get { return filePath; }
        set { this.filePath = value; LoadFile(); }
    }
    public int DataSetTableIndex//the current index of tables
    {
        get { return tableIndex; }
        set { SelectTable(value); }
    }
    public int GetTableCount()//only get the amount of tables
    {
        return tableCount;
    }
    public void Reset()
    {
        this.Controls.Remove(this.wb);
        this.wb.Dispose();
        // InitializeComponent creates a new browser and adds it to Controls, so the old one is
        // removed and disposed first to leave a single docked browser.
        InitializeComponent();
        ApplyViewMode(VIEW_MODE.XML);
    }
    private void ApplyViewMode(VIEW_MODE mode)
    {
        // While the last parse has failed, every requested mode becomes XML (the browser view).
        if(loadFailed){ mode = VIEW_MODE.XML; }
        if (mode == VIEW_MODE.XML)
        {
            wb.Visible = true;
        }
        else
        {
            wb.Visible = false;
        }
    }
    private void LoadFile()
    {
        loadFailed = false;
        wb.Navigate(this.filePath);
        // Navigate runs even for an empty or missing path, but parsing needs an existing file;
        // otherwise tableCount keeps its previous value.
        if (filePath != string.Empty && System.IO.File.Exists(filePath))//load tables when the exist
        {
            try
            {
                System.Data.DataSet dataset = new DataSet();
                dataset.ReadXml(filePath, System.Data.XmlReadMode.Auto);
                tableCount = dataset.Tables.Count;
            }
            catch //load failed
            {
                loadFailed = true;
                tableCount = 0;
                wb.Navigate(filePath);
                ApplyViewMode(VIEW_MODE.XML);
            }
        }
    }
    private void SelectTable(int index)
    {
        // With tableCount 3, index 3 is ignored, while negative values pass this check.
        if (index >= tableCount) return;
        tableIndex = index;
        LoadFile();
    }
    public enum VIEW_MODE
    {
        XML,
        TheWebp
    }
}
