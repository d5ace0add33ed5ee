using System;
using System.IO;
using System.Linq;
using System.Xml;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace Tests.HTKK
{
    // The save, export and import of a declaration sheet and the data-file names, through
    // WinDoWorkEvent as the declaration window calls it, on data folders of their own.
    public class CoreTests
    {
        const string Mst = "0100000001";
        readonly string root = Suite.NewFolder();

        // A sheet with two static cells above a table (row 5, three columns) and one below it.
        const string Template =
            "<Sections tieuMucHachToan=\"\">" +
            "<Section Dynamic=\"0\"><Cells>" +
            "<Cell CellID=\"C_2\" CellID2=\"C_2\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct21\" Value=\"\" Controltype=\"0\"><Validate MaxLen=\"5\" /></Cell>" +
            "<Cell CellID=\"D_2\" CellID2=\"D_2\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ngayLap\" Value=\"\" Controltype=\"14\" />" +
            "<Cell CellID=\"C_8\" CellID2=\"C_8\" Path=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct30\" Value=\"\" Controltype=\"0\" />" +
            "</Cells></Section>" +
            "<Section Dynamic=\"1\" TableName=\"BK\" TablePath=\"HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/BangKe/ChiTiet\">" +
            "<Location><TableTemplateRowStart>4</TableTemplateRowStart><DataLocationTemplateRowStart>5</DataLocationTemplateRowStart>" +
            "<TableReportRowStart>4</TableReportRowStart><DataLocationReportRowStart>5</DataLocationReportRowStart></Location>" +
            "<Header><Cell CellID=\"C_4\" CellID2=\"C_4\" Path=\"\" Value=\"Số tiền\" Controltype=\"0\" /></Header>" +
            "<RowInfo><Cell CellID=\"A_5\" CellID2=\"A_5\" Path=\"stt\" Controltype=\"0\" />" +
            "<Cell CellID=\"B_5\" CellID2=\"B_5\" Path=\"ten\" Controltype=\"0\" />" +
            "<Cell CellID=\"C_5\" CellID2=\"C_5\" Path=\"soTien\" Controltype=\"0\"><Validate MinValue=\"0\" /></Cell></RowInfo>" +
            "<RowData RowDisplay=\"1\">1######</RowData></Section></Sections>";

        const string Skeleton =
            "<HSoThueDTu><HSoKhaiThue><TTinChung /><CTieuTKhaiChinh><ct21 /><ngayLap /><BangKe><ChiTiet><stt /><ten /><soTien /></ChiTiet><tongCong /></BangKe><ct30 /></CTieuTKhaiChinh><PLuc /></HSoKhaiThue></HSoThueDTu>";

        public CoreTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "InterfaceTemplates", "Xml"));
            Directory.CreateDirectory(Path.Combine(root, "DataFiles", Mst));
            HTKKConfig.INTERFACE_TEMPLATES = Path.Combine(root, "InterfaceTemplates");
            HTKKConfig.DATAFILES = Path.Combine(root, "DataFiles");
            WinSettings.HTKKHeaderInfo = new HTKKHeaderInfo { mst = Mst };
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo { KieuKy = "M", Thang = "05", Nam = "2024", VersionXML = "2.0.1", menuID = "T1", LoaiToKhai = "C" };
            WinSettings.ToKhaiInfo = new HTKKCMCToKhaiInfo { MenuID = "T1", VersionXML = "2.0.1", InterfaceTemplateXml = HTKKConfig.INTERFACE_TEMPLATES + "\\Xml\\" };
            WinSettings.InstanceClass = null;
        }

        static string Local(string path) => path.Replace('\\', Path.DirectorySeparatorChar);

        HTKKCMCSheetInfo NewSheet()
        {
            var sInfo = new HTKKCMCSheetInfo { SheetID = "01", SheetName = "01/TEST", DataFile = "01_TEST" };
            string template = GeneralFunctions.GetXMLFileName(WinSettings.ToKhaiInfo.InterfaceTemplateXml, sInfo.DataFile, "2.0.1", "xml");
            File.WriteAllText(Local(template), Template);
            File.WriteAllText(Local(WinDoWorkEvent.GetExportTemplateFile(sInfo)), Skeleton);
            sInfo.GetDetailSheetInfo(template);
            return sInfo;
        }

        // The grid as the user leaves it: a second table row added with F5 (InsertTableRow moves
        // ct30 from row 8 to 9), values typed into the cells.
        static SheetView FillSheet(HTKKCMCSheetInfo sInfo)
        {
            var sView = new SheetView { RowCount = 20, ColumnCount = 6 };
            WinSpreadProcess.InsertTableRow(sView, 5, 0, 5, 0, 6, sInfo, 0);
            sView.Cells[1, 2].Text = "100";
            sView.Cells[1, 3].Text = "05/03/2024";
            sView.Cells[4, 0].Text = "1"; sView.Cells[4, 1].Text = "Hàng A"; sView.Cells[4, 2].Text = "10";
            sView.Cells[5, 0].Text = "2"; sView.Cells[5, 1].Text = "Hàng B"; sView.Cells[5, 2].Text = "20";
            sView.Cells[8, 2].Text = "999";
            return sView;
        }

        [Fact]
        public void DataFileNames_OriginalSupplementAndPreviousFiling()
        {
            var p = WinSettings.TTPeriodInfo;
            string folder = "DF\\";
            Assert.Equal("DF\\01_TEST_052024_201.xml", WinDoWorkEvent.GetFileNameBySheet(p, "01_TEST", folder, "2.0.1"));
            p.LoaiToKhai = "B"; p.SoLan = "3";
            Assert.Equal("DF\\bs3_01_TEST_052024_201.xml", WinDoWorkEvent.GetFileNameBySheet(p, "01_TEST", folder, "2.0.1"));
            Assert.Equal("DF\\01_TEST_052024_201.xml", WinDoWorkEvent.GetFileNameToKhaiCt(p, "01_TEST", folder, "2.0.1"));
            Assert.Equal("DF\\bs2_01_TEST_052024_201.xml", WinDoWorkEvent.GetFileNameLoadKhbs(p, "01_TEST", folder, true));
            Assert.Equal("DF\\01_TEST_052024_201.xml", WinDoWorkEvent.GetFileNameLoadKhbs(p, "01_TEST", folder, false));
            Assert.Equal("DF\\bs2_01_TEST_052024_201.xml", WinDoWorkEvent.GetFileNameLoadKhbsNew(p, "X\\bs3_01_TEST_052024_201.xml", folder, true));
            p.SoLan = "1";
            Assert.Equal("DF\\01_TEST_052024_201.xml", WinDoWorkEvent.GetFileNameLoadKhbs(p, "01_TEST", folder, true));
            // Declarations filed per tax office carry the office in the name.
            p.LoaiToKhai = "C"; p.maCQTQuanLy = "10100";
            WinSettings.ToKhaiInfo.NopTheoTinhCQT = "2";
            Assert.Equal("DF\\01_TEST_CQTQL10100_052024_201.xml", WinDoWorkEvent.GetFileNameBySheet(p, "01_TEST", folder, "2.0.1"));
            // The menus that put the sub-item (hạch toán) in the name: 98, the first of their list, too.
            p.menuID = "98"; p.TieuMucHachToanVal = "1";
            Assert.Equal("DT_052024_201", WinFnProcess.GetDataFileNameExtend(p));
        }

        [Fact]
        public void Save_WritesTheDataFileTheSheetIsReadBackFrom()
        {
            HTKKCMCSheetInfo sInfo = NewSheet();
            SheetView sView = FillSheet(sInfo);
            WinDoWorkEvent.WinDoWorkSheetSave(sView, sInfo);

            string file = WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, "01_TEST", HTKKConfig.DATAFILES + "\\" + Mst + "\\", "2.0.1");
            Assert.True(File.Exists(Local(file)));
            var back = new HTKKCMCSheetInfo();
            back.GetDetailSheetInfo(file);
            Assert.Equal("100", back.StaticCells.Single(c => c.Path.EndsWith("ct21")).Value);
            HTKKCMCCellInfo ct30 = back.StaticCells.Single(c => c.Path.EndsWith("ct30"));
            Assert.Equal("999", ct30.Value);
            Assert.Equal(9, ct30.CellTemplate.RowIndex);
            Assert.Equal(new[] { "1", "Hàng A", "10" }, back.Tables[0].RowsValues[0].RowValue.ToArray());
            Assert.Equal(new[] { "2", "Hàng B", "20" }, back.Tables[0].RowsValues[1].RowValue.ToArray());
            Assert.Equal(5, back.Tables[0].Location.DataLocationTemplateRowStart);
        }

        [Fact]
        public void A_row_deleted_with_F6_is_gone_from_the_saved_file_and_what_lay_below_moves_back()
        {
            HTKKCMCSheetInfo sInfo = NewSheet();
            SheetView sView = FillSheet(sInfo);
            // F6 on the first row (0-based grid row 4), as frmWinToKhai.ProcessCmdKey does it.
            sInfo.Tables[0].RowsValues.RemoveAt(4 + 1 - sInfo.Tables[0].Location.DataLocationTemplateRowStart);
            WinSpreadProcess.RemoveDataRows(sView, 4, 1, sInfo);
            WinDoWorkEvent.WinDoWorkSheetSave(sView, sInfo);

            var back = new HTKKCMCSheetInfo();
            back.GetDetailSheetInfo(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, "01_TEST", HTKKConfig.DATAFILES + "\\" + Mst + "\\", "2.0.1"));
            Assert.Equal(new[] { "2", "Hàng B", "20" }, back.Tables[0].RowsValues.Single().RowValue.ToArray());
            HTKKCMCCellInfo ct30 = back.StaticCells.Single(c => c.Path.EndsWith("ct30"));
            Assert.Equal((8, "999"), (ct30.CellTemplate.RowIndex, ct30.Value));
        }

        [Fact]
        public void Deleting_the_declaration_removes_its_saved_files()
        {
            HTKKCMCSheetInfo sInfo = NewSheet();
            SheetView sView = FillSheet(sInfo);
            var spread = new FpSpread();
            spread.Sheets.Add(sView);
            WinSettings.ToKhaiInfo.SheetInfos.Add(sInfo);
            WinSettings.DicSheet = new System.Collections.Generic.Dictionary<string, int> { { sInfo.SheetName, 1 } };
            WinDoWorkEvent.WinDoWorkSave(spread);
            string file = Local(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, "01_TEST", HTKKConfig.DATAFILES + "\\" + Mst + "\\", "2.0.1"));
            Assert.True(File.Exists(file));

            WinDoWorkEvent.WinDoWorkDelete(spread, WinSettings.DicSheet, 0);
            Assert.False(File.Exists(file));
            Assert.Null(WinSettings.ToKhaiInfo.SheetInfos[0]);
        }

        [Fact]
        public void Save_KeepsATableAddedWithF7_AsASectionOfItsOwn()
        {
            HTKKCMCSheetInfo sInfo = NewSheet();
            SheetView sView = FillSheet(sInfo);
            // F7 on the table: a copy of it (one row) goes under its two rows.
            WinSpreadProcess.InsertTable(sView, 0, sInfo);
            HTKKCMCTableInfo copy = sInfo.Tables[1];
            sView.Cells[copy.Location.DataLocationTemplateRowStart - 1, 1].Text = "Bảng hai";
            int ct30Row = sInfo.StaticCells.Single(c => c.Path.EndsWith("ct30")).CellTemplate.RowIndex;
            WinDoWorkEvent.WinDoWorkSheetSave(sView, sInfo);

            var back = new HTKKCMCSheetInfo();
            back.GetDetailSheetInfo(WinDoWorkEvent.GetFileNameBySheet(WinSettings.TTPeriodInfo, "01_TEST", HTKKConfig.DATAFILES + "\\" + Mst + "\\", "2.0.1"));
            Assert.Equal(new[] { "BK", "BK" }, back.Tables.Select(t => t.TableName));
            Assert.Equal(copy.Location.DataLocationTemplateRowStart, back.Tables[1].Location.DataLocationTemplateRowStart);
            Assert.Equal("Bảng hai", back.Tables[1].RowsValues.Single().RowValue[1]);
            Assert.Equal(2, back.Tables[0].RowsValues.Count);
            Assert.Equal(ct30Row, back.StaticCells.Single(c => c.Path.EndsWith("ct30")).CellTemplate.RowIndex);
        }

        [Fact]
        public void Check_MarksTheCellsThatBreakTheirRules_AndTheSheet()
        {
            HTKKCMCSheetInfo sInfo = NewSheet();
            SheetView sView = FillSheet(sInfo);
            var spread = new FpSpread();
            spread.Sheets.Add(sView);
            WinSettings.ToKhaiInfo.SheetInfos.Add(sInfo);
            WinSettings.DicSheet = new System.Collections.Generic.Dictionary<string, int> { { sInfo.SheetName, 1 } };

            sView.Cells[1, 2].Text = "1234567";   // ct21 longer than MaxLen 5
            sView.Cells[5, 2].Text = "-5";        // second row's amount under MinValue 0
            WinDoWorkEvent.WinDoWorkKiemTra(spread);
            Assert.False(sInfo.isValidData);
            Assert.Equal(0, WinDoWorkEvent.firstSheetErr);
            Assert.Equal(System.Drawing.Color.Pink, sView.Cells[1, 2].BackColor);
            Assert.Equal(System.Drawing.Color.Pink, sView.Cells[5, 2].BackColor);
            Assert.NotEqual(System.Drawing.Color.Pink, sView.Cells[4, 2].BackColor);
            Assert.Equal(System.Drawing.Color.Pink, spread.TabStrip[0].BackColor);

            sView.Cells[1, 2].Text = "12345";
            sView.Cells[5, 2].Text = "5";
            WinDoWorkEvent.WinDoWorkKiemTra(spread);
            Assert.True(sInfo.isValidData);
            Assert.Equal(-1, WinDoWorkEvent.firstSheetErr);
            Assert.NotEqual(System.Drawing.Color.Pink, sView.Cells[1, 2].BackColor);
            Assert.NotEqual(System.Drawing.Color.Pink, spread.TabStrip[0].BackColor);
        }

        // The main sheet's part of the schema: ct21 a whole number, ct30 a number.
        const string Xsd =
            "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\" xmlns=\"http://kekhaithue.gdt.gov.vn/TKhaiThue\" elementFormDefault=\"qualified\">" +
            "<xs:element name=\"HSoThueDTu\"><xs:complexType><xs:sequence><xs:element name=\"HSoKhaiThue\"><xs:complexType><xs:sequence>" +
            "<xs:element name=\"TTinChung\"><xs:complexType><xs:sequence><xs:any processContents=\"skip\" minOccurs=\"0\" maxOccurs=\"unbounded\" /></xs:sequence></xs:complexType></xs:element>" +
            "<xs:element name=\"CTieuTKhaiChinh\"><xs:complexType><xs:sequence>" +
            "<xs:element name=\"ct21\" type=\"xs:integer\" /><xs:element name=\"ngayLap\" type=\"xs:string\" />" +
            "<xs:element name=\"BangKe\"><xs:complexType><xs:sequence><xs:any processContents=\"skip\" minOccurs=\"0\" maxOccurs=\"unbounded\" /></xs:sequence></xs:complexType></xs:element>" +
            "<xs:element name=\"ct30\" type=\"xs:decimal\" /></xs:sequence></xs:complexType></xs:element>" +
            "</xs:sequence></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>";

        [Fact]
        public void Export_WritesWhatTheSchemaAccepts_AndRefusesWithTheReason()
        {
            HTKKCMCSheetInfo sInfo = NewSheet();
            // The main sheet's skeleton with the common block the export fills (TTinChung).
            File.WriteAllText(Local(WinDoWorkEvent.GetExportTemplateFile(sInfo)), Skeleton.Replace("<TTinChung />",
                "<TTinChung><TTinDVu><maDVu /><ttinNhaCCapDVu /></TTinDVu><TTinTKhaiThue><TKhaiThue><maTKhai /><soLan /><ngayLapTKhai /></TKhaiThue>" +
                "<NNT><mst /></NNT><DLyThue><mstDLyThue /><ngayKyHDDLyThue /></DLyThue></TTinTKhaiThue></TTinChung>"));
            Directory.CreateDirectory(Path.Combine(root, "XMLSchema"));
            File.WriteAllText(Path.Combine(root, "XMLSchema", "TEST_201.xsd"), Xsd);
            WinSettings.ToKhaiInfo.XsdFileName = Path.Combine(root, "XMLSchema", "TEST_201.xsd");
            WinSettings.ToKhaiInfo.SheetInfos.Add(sInfo);
            WinSettings.DicSheet = new System.Collections.Generic.Dictionary<string, int> { { sInfo.SheetName, 1 } };
            WinSettings.MenuID = "T1";
            WinSettings.TTinChung = new HTKKCMCTTinChungInfo { mst = Mst };
            var spread = new FpSpread();
            SheetView sView = FillSheet(sInfo);
            spread.Sheets.Add(sView);

            string file = Path.Combine(root, "ToKhai.xml");
            Assert.Equal("", WinDoWorkEvent.WinDoWorkExportXML(spread, file));
            var xml = new XmlDocument();
            xml.Load(file);
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("t", "http://kekhaithue.gdt.gov.vn/TKhaiThue");
            Assert.Equal("100", xml.SelectSingleNode("/t:HSoThueDTu/t:HSoKhaiThue/t:CTieuTKhaiChinh/t:ct21", ns).InnerText);
            Assert.Equal(Mst, xml.SelectSingleNode("//t:NNT/t:mst", ns).InnerText);
            // No tax agent: its block is left out.
            Assert.Null(xml.SelectSingleNode("//t:DLyThue", ns));

            // A value the schema refuses: no file, the reason in log_valid.txt.
            sView.Cells[1, 2].Text = "một trăm";
            string refused = Path.Combine(root, "ToKhai2.xml");
            Assert.Equal("0279", WinDoWorkEvent.WinDoWorkExportXML(spread, refused));
            Assert.False(File.Exists(refused));
            Assert.Contains("ct21", File.ReadAllText(Local(HTKKConfig.DATAFILES + "\\" + Mst + "\\log_valid.txt")));
        }

        [Fact]
        public void An_exported_declaration_imports_back_into_a_blank_one()
        {
            HTKKCMCSheetInfo sInfo = NewSheet();
            File.WriteAllText(Local(WinDoWorkEvent.GetExportTemplateFile(sInfo)), Skeleton.Replace("<TTinChung />",
                "<TTinChung><TTinTKhaiThue><TKhaiThue><maTKhai /><loaiTKhai /><KyKKhaiThue><kieuKy /><kyKKhai /><kyKKhaiTuNgay /><kyKKhaiDenNgay />" +
                "<kyKKhaiTuThang /><kyKKhaiDenThang /></KyKKhaiThue></TKhaiThue><NNT><mst /></NNT><DLyThue><mstDLyThue /><ngayKyHDDLyThue /></DLyThue></TTinTKhaiThue></TTinChung>"));
            WinSettings.ToKhaiInfo.SheetInfos.Add(sInfo);
            WinSettings.DicSheet = new System.Collections.Generic.Dictionary<string, int> { { sInfo.SheetName, 1 } };
            WinSettings.MenuID = "T1";
            WinSettings.xmlMenuNode = new XmlDocument().CreateElement("Menu");
            WinSettings.TTinChung = new HTKKCMCTTinChungInfo { mst = Mst, maTKhai = "01", loaiTKhai = "C", kieuKy = "M", kyKKhai = "05/2024",
                kyKKhaiTuNgay = "01/05/2024", kyKKhaiDenNgay = "31/05/2024", kyKKhaiTuThang = "", kyKKhaiDenThang = "" };
            var spread = new FpSpread();
            spread.Sheets.Add(FillSheet(sInfo));
            string file = Path.Combine(root, "ToKhai.xml");
            Assert.Equal("", WinDoWorkEvent.WinDoWorkExportXML(spread, file));

            // Nhập từ XML into the blank declaration, as cmdImportXML does after the XSD check.
            WinSettings.ToKhaiInfo.SheetInfos[0] = NewSheet();
            Assert.True(WinDoWorkEvent.WinDoWorkImportFormXml(spread, file));
            HTKKCMCSheetInfo back = WinSettings.ToKhaiInfo.SheetInfos[0];
            Assert.True(back.IsReadDataFile);
            Assert.Equal("100", back.StaticCells.Single(c => c.Path.EndsWith("ct21")).Value);
            Assert.Equal("05/03/2024", back.StaticCells.Single(c => c.Path.EndsWith("ngayLap")).Value);
            Assert.Equal(new[] { "Hàng A", "Hàng B" }, back.Tables[0].RowsValues.Select(r => r.RowValue[1]));
            // the cell under the table moves down with its second row
            Assert.Equal(9, back.StaticCells.Single(c => c.Path.EndsWith("ct30")).CellTemplate.RowIndex);
        }

        [Fact]
        public void A_catalogue_lists_the_codes_and_names_of_its_items_and_the_taxpayers_copy_wins()
        {
            HTKKConfig.INTERFACE_INI = Path.Combine(root, "InterfaceIni");
            Directory.CreateDirectory(HTKKConfig.INTERFACE_INI);
            WinSettings.xmlDocMenu = new XmlDataDocument();
            File.WriteAllText(Path.Combine(HTKKConfig.INTERFACE_INI, "Catalogue_loai_HD.xml"),
                "<Root><Item Value=\"01GTKT###Hóa đơn GTGT\" /><Item Value=\"02GTTT###Hóa đơn bán hàng\" /><Item Value=\"khong_ma\" /><Item Value=\"01GTKT###Lặp\" /></Root>");
            var dm = WinSpreadProcess.GetDanhMuc("GetDMHoaDon");
            Assert.Equal(new[] { "01GTKT", "02GTTT" }, dm.Keys.ToArray());
            Assert.Equal("Hóa đơn GTGT", dm["01GTKT"]);

            File.WriteAllText(Path.Combine(root, "DataFiles", Mst, "Catalogue_loai_HD.xml"), "<Root><Item Ma=\"03XKNB\" Ten=\"Phiếu xuất kho\" /></Root>");
            dm = WinSpreadProcess.GetDanhMuc("GetDMHoaDon");
            Assert.Equal("Phiếu xuất kho", dm.Single().Value);
        }

        // A managing tax office's department code (type 9) fills the empty department name cell
        // with the department's name from the catalogue (name -> code).
        [Fact]
        public void A_department_code_fills_the_empty_department_name()
        {
            var saved = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc;
            HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc = new System.Collections.Generic.Dictionary<string, string> { { "Cục Thuế TP Hà Nội", "10100" } };
            try
            {
                var name = new HTKKCMCCellInfo { Value = "" };
                WinDoWorkEvent.GetParentNameFromChildCell(name, "9", "10100");
                Assert.Equal("Cục Thuế TP Hà Nội", name.Value);
            }
            finally
            {
                HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc = saved;
            }
        }

        [Theory]
        [InlineData("5/3/24", "05/03/2024")]
        [InlineData("05032024", "05/03/2024")]
        [InlineData("29/02/2023", "")]
        [InlineData("abc", "")]
        public void TypedDates_AreNormalisedOrRefused(string typed, string expected)
        {
            Assert.Equal(expected, WinDoWorkEvent.CheckFormatDateOnChange(typed));
        }
    }
}
