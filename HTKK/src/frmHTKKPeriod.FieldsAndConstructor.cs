/*
 * Holds the fields of the frmHTKKPeriod form and builds it: the constructor stores the owning
 * frmHTKKSystems form and the passed XML node in static fields, then calls SetDataFile,
 * InitializeComponent, ControlInit with the same node, and FormInit, in that order. The control
 * fields below have no initializers, so they stay null until something assigns them. Each instance
 * creates its own empty lists of check boxes, masked text boxes, combo boxes and radio buttons.
 * The node fields, the owner form, menuID and periodTypeValue are static, so every instance shares
 * them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using System.Data.OleDb;
using Ionic.Zip;

using TAX.HTKK.Utilities.Core;

using TAX.HTKK.Business;

using FarPoint.Win.Spread;
using FarPoint.Excel;
using TAX.HTKK.ComputeHash;

namespace HTKK
{
    public partial class frmHTKKPeriod : Form
    {
        #region Khai bao bien

        /// <summary>
        /// Static, as is the node below, so constructing another frmHTKKPeriod overwrites both for
        /// every instance; the constructor sets both to the same passed node.
        /// </summary>
        private static XmlNode xmlNode; // Node dang duoc su dung
        private static XmlNode xmlNodeGoc; // Node goc dau tien
        /// <summary>
        /// The menu entry shown (ID, PeriodTypeValue; read from the menu node in ControlInit), static like
        /// xmlNode: the period code reads it through the class name.
        /// </summary>
        private static string menuID, periodTypeValue;
        /// <summary>
        /// Instance fields, unlike menuID and periodTypeValue above, so each form object keeps its
        /// own values.
        /// </summary>
        private string parentMenuID, startDate;

        string strKieuKy;
        string strDanhMucNgheFile;

        //các giá trị mặc định lấy ra từ máy tính
        private int defaultYear = 0;
        private int defaultMonth = 0;
        private int defaultDay = 0;

        /// <summary>
        /// None of these five strings has an initializer, so each is null until assigned elsewhere
        /// in the class.
        /// </summary>
        private string strDataFileToKhaiChinh;
        private string strDataFileToKHBS;
        private string strVersionXML;
        private string strSheetNameHeader;
        private string strSheetNameKHBS;

        /// <summary>
        /// Static and replaced by every construction. The field has the same name as its type,
        /// which C# allows, and static members of that type stay reachable through the same name.
        /// </summary>
        private static frmHTKKSystems frmHTKKSystems;

        private XmlNodeList elemList;
        private string strFileNameExtend;
        private string fullNameDataFileToKhaiChinh;

        private RadioButton OptTKThang;
        private RadioButton OptTKLanPS;
        private CheckBox chkDauTho;
        private CheckBox chkKhiThien;
        private CheckBox chkCondensate;
        private Panel pnVT3Button;
        private Button btnDongY;
        private Button cmdClose;
        private Panel pnVT2_PhuLucKeKhai;
        private FpSpread axfpsPhuLuc;
        private SheetView axfpsPhuLuc_Sheet1;
        private CheckBox chkChonPhuLucKeKhaiAll;
        private Panel f;
        private Panel pnVT1;
        private Panel pnVT1_1CheckBox;
        private CheckBox chkTKLanPS;
        private CheckBox ckNam;
        private CheckBox chkTKhaiLanXB;
        private CheckBox chkTKKy;
        private CheckBox chkTKQuy;
        private CheckBox chkTuThangDenThang;
        private CheckBox chkTkhaiThang;
        private Panel pnVT1_4LanDauBoXung;
        private Panel pnQuyetToan_LienTuc;
        private CheckBox chkQTNamDau_KhongHoatDongLienTuc;
        private CheckBox chkQTTungNam_HoatDongLienTuc;
        private Panel pnNgayLap;
        private MaskedTextBox mskNgayLapKHBS;
        private Label lblNgayLapKHBS;
        private Panel pnRDLanDauBoXung;
        private RadioButton OptBosung;
        private Panel pnLan;
        private Label lblLan;
        private RadioButton OptChinhthuc;
        private Panel pnVT1_2NgayThangQuyNam;
        private Panel pnKy;
        private ComboBox cbbKy;
        private Label lblKy;
        private Panel pnNam;
        private MaskedTextBox mskYear;
        private Label lblYear;
        private Panel pnNgay;
        private Label lblNgay;
        private MaskedTextBox mskDay;
        private Panel pnQuy;
        private ComboBox cbbQuy;
        private Label lblQuy;
        private Panel pnThang;
        private MaskedTextBox mskMonth;
        private Label lblMonth;
        private Panel pnVT1_5DanhMucNghe;
        private Label lblNganhKD;
        private ComboBox cboNganhKD;
        private Panel pnVT1_3TuNgayDenNgay;
        private Panel pnDenThang;
        private MaskedTextBox mskDenThang;
        private Label lblDenThang;
        private Panel pnLanXuatBan;
        private Label lblLanXuat;
        private Panel pnDenNgay;
        private MaskedTextBox mskDenNgay;
        private Label lblDenNgay;
        private Panel pnTuThang;
        private MaskedTextBox mskTuThang;
        private Label lblTuThang;
        private Panel pnTuNgay;
        private MaskedTextBox mskTuNgay;
        private Label lblTuNgay;
        private PictureBox pbHeader;
        private TextBox txtLanXuatBan;
        private TextBox txtLan;
        private CheckBox chkToChucKhaiThay;
        private CheckBox chk_CoSoThanhLap;
        private Label lbNgayPS;
        private MaskedTextBox mskNgayPS;
        private CheckBox cbxLNDC;
        private CheckBox cbxCTDC;
        private CheckBox chkTuQuyDenQuy;
        private Panel pnMaHSDNHT;
        private TextBox txtMaHSDNHT_DADT;
        private Label label1;
        private Label lblChuDADT;
        private Panel pnThuHo;
        private CheckBox chkThuHo;
        private ComboBox cbbMaHSDADT;
        private Panel pnPPhapNopThue;
        private CheckBox chkMSTCaNhan;
        private CheckBox chkMSTToChuc;
        private Panel pnMSTCaNhanToChuc;
        private Panel pnTinhCQT;
        private ComboBox cboCQTChiCuc;
        private ComboBox cboCQTCuc;
        private Panel pnKhaiTheoPLuatDanSuThue;
        private CheckBox chkKhaiTheoPLuatThue;
        private CheckBox chkKhaiTheoPLuatDanSu;
        private ComboBox cboTinh;
        private Label lblCQTChiCuc;
        private Label lblCQTCuc;
        private Label lblTinh;
        private Panel pnChuyenNhuong;
        private CheckBox chkDoanhNghiepChuyenNhuong;
        private CheckBox chkToChucCaNhanChuyenNhuong;
        private Panel pnCCT;
        private Panel pnCQTCuc;
        private Panel pnTinh;
        private Panel pnLoaiKyHoan;
        private ComboBox cboKieuKy;
        private Label label2;
        private Panel pnTruongHopQT;
        private ComboBox cboTruongHopQT;
        private Label label3;
        private Panel pnRDLanDauBoXung1;
        private Label label4;
        private ComboBox cboLoaiToKhai;
        private Panel pnLan1;
        private TextBox txtLan1;
        private Label label5;
        private Panel pnNgayLap1;
        private MaskedTextBox mskNgayLapKHBS1;
        private Label lblNgayLapKHBS1;
        private ComboBox cbMaHSDNHT_DADT;
        private TextBox txtMst;
        private Label lblMst;
        private Panel pnMst;
        private Panel pnLoaiTien;
        private ComboBox cboLoaiTien;
        private Label lblLoaiTien;
        private Panel pnThongBao;
        private MaskedTextBox mskNgayTb;
        private Label lblNgayTb;
        private TextBox txtSoTb;
        private Label lblSoTB;
        private Panel panel1;
        private ComboBox cboXa;
        private Label lblXa;

        private int ckbPadL = 5;
        private int ctrPadR = 10;
        /// <summary>
        /// Created per instance, so each form starts with its own empty lists and adding to them
        /// leaves other instances' lists untouched.
        /// </summary>
        private List<CheckBox> listCheckBox = new List<CheckBox>();
        private List<MaskedTextBox> listMaskedTextBox = new List<MaskedTextBox>();
        private List<ComboBox> listComboBox = new List<ComboBox>();
        private List<RadioButton> listRadioButton = new List<RadioButton>();
        private int numberColCheckBox = 2;
        private bool isCheckOptions = false;
        private int widthPeriod = 0;
        /// <summary>
        /// These four lists start as null, not empty, so code that reads them before they are
        /// filled has to allow for null; dataCboDADT below starts as an empty dictionary instead.
        /// </summary>
        private List<KeyValuePair<string, string>> dataCboCQTCapCuc = null;
        private List<KeyValuePair<string, string>> dataCboCQTChiCuc = null;
        private List<KeyValuePair<string, string>> dataCboTinh = null;
        private List<KeyValuePair<string, string>> dataCboHuyen = null;
        private Dictionary<string, string> dataCboDADT = new Dictionary<string, string>();
        /// <summary>
        /// Start as empty strings rather than null, so they can be read or concatenated before any
        /// value is assigned.
        /// </summary>
        private string _maCQTCapCuc = "";
        private string _tenCQTCapCuc = "";
        private string _maCQTNoiNop = "";
        private string _tenCQTNoiNop = "";

        private IContainer components = null;
        #endregion

        #region Khởi tạo
        /// <summary>
        /// Builds the form from the owning frmHTKKSystems and an XML node. The node is stored
        /// twice, in the current and the first-node fields, and is also handed straight to
        /// ControlInit. The third argument is not read anywhere in this constructor.
        /// </summary>
        public frmHTKKPeriod(frmHTKKSystems _frmHTKKSystems, XmlNode _xmlNode, int _frmThemPhuLuc)
        {
            // The static fields are set before any init call, so SetDataFile and the calls after
            // it run with the owner form and node already in place.
            frmHTKKSystems = _frmHTKKSystems;
            xmlNode = _xmlNode;
            xmlNodeGoc = _xmlNode;
            SetDataFile();
            // The standard WinForms method that creates the designer controls declared above. It
            // runs before ControlInit and FormInit; any use of those control fields before it
            // would see null.
            InitializeComponent();
            ControlInit(_xmlNode);
            FormInit();
        }
        #endregion
    }
}
