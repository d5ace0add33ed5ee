using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using FarPoint.Win.Spread;
using HTKK;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace Tests.HTKK
{
    // A declaration is opened as the program opens it (WinFnProcess.GetToKhaiInfo from the menu
    // entry and the period): its template XML becomes the sheet's static cells and tables, which
    // then follow the rows added to the grid.
    public class DeclarationTemplateTests
    {
        const string Menu = @"<Root><Menu ID='T1' Caption='Tờ khai thử' VersionXML='2.0.1' XsdSchema='01_TEST' MaToKhai='999'>
  <Validity FolderName='01_TEST' StartDate='01/01/2020'><Sheet ID='01' SheetName='TK' DataFile='01_TEST' Active='1'/></Validity></Menu></Root>";

        // Static cells above and below one table: a header row, a row template of three cells and two rows.
        const string Template = @"<Sections tieuMucHachToan=''>
  <Section Dynamic='0'><Cells>
    <Cell CellID='P_5' CellID2='P_6' Path='HSoThueDTu/ct21' Value='12' Controltype='16'/>
    <Cell CellID='C_20' CellID2='C_22' Path='HSoThueDTu/ct40' Value='' Controltype='16' ParentCell='P_5'/>
  </Cells></Section>
  <Section Dynamic='1' TableName='BANG_1' TablePath='HSoThueDTu/ChiTiet' TableSTTLocation='A_9'>
    <Header><Cell CellID='B_9' CellID2='B_10' Path='tieuDe' Value='NA' Controltype='0'/></Header>
    <Location><TableTemplateRowStart>9</TableTemplateRowStart><DataLocationTemplateRowStart>10</DataLocationTemplateRowStart>
      <TableReportRowStart>11</TableReportRowStart><DataLocationReportRowStart>12</DataLocationReportRowStart></Location>
    <RowInfo RowDisplay='1'>
      <Cell CellID='B_10' CellID2='B_12' Path='ten' Value='' Controltype='0'/>
      <Cell CellID='D_10' CellID2='D_12' Path='ngay' Value='' Controltype='14'/>
      <Cell CellID='AA_10' CellID2='AA_12' Path='soTien' Value='0' Controltype='16' SelectedValue='B'/>
    </RowInfo>
    <RowData RowDisplay='1'>Hàng một###01/02/2024###100</RowData>
    <RowData RowDisplay='0'>Hàng hai######</RowData>
    <Footer><Cell CellID='AA_13' CellID2='AA_15' Path='tong' Value='' Controltype='16'/></Footer>
  </Section>
</Sections>";

        static HTKKCMCToKhaiInfo Open(out string root, string saved = null, string versionXml = null)
        {
            root = Suite.NewFolder();
            if (saved != null)
            {
                // Saved as the program names a quarter's file: DATAFILES\<mst>\<DataFile>_Q0<q><yyyy>_<version digits>.xml
                Directory.CreateDirectory(Path.Combine(root, "DataFiles", "0100231226"));
                File.WriteAllText(Path.Combine(root, "DataFiles", "0100231226", "01_TEST_Q012024_201.xml"), saved);
            }
            Directory.CreateDirectory(Path.Combine(root, "InterfaceTemplates", "Xml"));
            File.WriteAllText(Path.Combine(root, "InterfaceTemplates", "Xml", "01_TEST_201.xml"), Template);
            HTKKConfig.INTERFACE_TEMPLATES = Path.Combine(root, "InterfaceTemplates");
            HTKKConfig.DATAFILES = Path.Combine(root, "DataFiles");
            HTKKConfig.INTERFACE_INI = Path.Combine(root, "InterfaceIni");
            HTKKConfig.XMLSCHEMA = Path.Combine(root, "XMLSchema");
            WinSettings.xmlDocMenu = new XmlDataDocument();
            WinSettings.xmlDocMenu.LoadXml(Menu);
            WinSettings.xmlMenuNode = WinSettings.xmlDocMenu.SelectSingleNode("/Root/Menu[@ID='T1']");
            WinSettings.MenuID = "T1";
            WinSettings.DicSheet = new Dictionary<string, int> { { "TK", 1 } };
            WinSettings.HTKKHeaderInfo = new HTKKHeaderInfo { mst = "0100231226" };
            WinSettings.ToKhaiInfo = new HTKKCMCToKhaiInfo();
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo { menuID = "T1", KieuKy = "Q", Quy = "1", Nam = "2024", LoaiToKhai = "C", VersionXML = versionXml };
            return WinFnProcess.GetToKhaiInfo(WinSettings.xmlMenuNode, WinSettings.TTPeriodInfo);
        }

        [Fact]
        public void Opening_a_declaration_reads_its_template_into_cells_and_tables()
        {
            HTKKCMCToKhaiInfo info = Open(out string root);

            Assert.Equal("01_TEST", info.FolderName);
            Assert.EndsWith(Path.Combine("Excel", "01_TEST_201.xls").Replace('/', '\\'), info.InterfaceTemplateExcel.Replace('/', '\\'));
            Assert.EndsWith("01_TEST_201.xsd", info.XsdFileName);
            HTKKCMCSheetInfo sheet = Assert.Single(info.SheetInfos);
            Assert.False(sheet.IsReadDataFile);

            // Static cells: CellID is the input sheet's place, CellID2 the report's, both 1-based.
            Assert.Equal(2, sheet.StaticCells.Count);
            HTKKCMCCellInfo ct21 = sheet.StaticCells[0];
            Assert.Equal((5, 16), (ct21.CellTemplate.RowIndex, ct21.CellTemplate.ColIndex));
            Assert.Equal((6, 16), (ct21.CellReport.RowIndex, ct21.CellReport.ColIndex));
            Assert.Equal("12", ct21.Value);
            Assert.True(sheet.StaticCells[1].ParentCell == ct21.CellRefIndex);

            // The table: its places, header, row template and the rows split on "###".
            HTKKCMCTableInfo table = Assert.Single(sheet.Tables);
            Assert.Equal("HSoThueDTu/ChiTiet", table.TablePath);
            Assert.Equal((9, 10, 11, 12), (table.Location.TableTemplateRowStart, table.Location.DataLocationTemplateRowStart, table.Location.TableReportRowStart, table.Location.DataLocationReportRowStart));
            Assert.Equal(1, table.TableLength);
            Assert.Equal(new[] { 2, 4, 27 }, table.RowsInfo.Cells.Select(c => c.CellTemplate.ColIndex));
            Assert.Equal("B", table.RowsInfo.Cells[2].indexColumnSelectedValue);
            Assert.Equal(new[] { "Hàng một", "01/02/2024", "100" }, table.RowsValues[0].RowValue);
            Assert.Equal(new[] { "Hàng hai", "", "" }, table.RowsValues[1].RowValue);
            Assert.Equal(new[] { "1", "0" }, table.RowsValues.Select(r => r.RowDisplay));
            Assert.Equal(1, table.iColumnSTT);
            Assert.Equal("1", table.CellTableSTT.Value);
            Assert.Equal(13, Assert.Single(table.Footer.StaticCells).CellTemplate.RowIndex);

            // The grid asks which table a cell (1-based) belongs to.
            Assert.Equal(0, sheet.GetTableIndex(9, 2));
            Assert.Equal(0, sheet.GetTableIndex(13, 27));
            Assert.Equal(-1, sheet.GetTableIndex(5, 16));
            Assert.Equal("ngay", sheet.GetTableCellInfo(11, 4).Path);
            Assert.Null(sheet.GetTableCellInfo(12, 4));
            // A 0-based grid cell finds its static cell.
            Assert.Same(ct21, WinFnProcess.GetStaticCell(4, 15, sheet.StaticCells));
        }

        // A filing reopened from the look-up carries the version it was saved under, which
        // outranks the menu's current one: its templates and XSD keep that version.
        [Fact]
        public void A_declaration_saved_under_an_older_version_opens_with_that_version()
        {
            HTKKCMCToKhaiInfo info = Open(out _, versionXml: "2.0.0");

            Assert.Equal("2.0.0", info.VersionXML);
            Assert.EndsWith("01_TEST_200.xsd", info.XsdFileName);
        }

        [Fact]
        public void A_row_added_to_a_table_moves_what_lies_below_it()
        {
            HTKKCMCSheetInfo sheet = Open(out _).SheetInfos[0];
            HTKKCMCTableInfo table = sheet.Tables[0];
            SheetView view = new SheetView();
            view.RowCount = 30;
            view.ColumnCount = 30;

            // F5 under the second row (row 11, 0-based 11 = the place of the new row).
            WinSpreadProcess.InsertTableRow(view, 11, -1, 11, -1, -1, sheet, 0);

            Assert.Equal(3, table.RowsValues.Count);
            Assert.Equal(new[] { "", "", "0" }, table.RowsValues[2].RowValue);
            Assert.Equal(10, table.Location.DataLocationTemplateRowStart);
            Assert.Equal(14, table.Footer.StaticCells[0].CellTemplate.RowIndex);
            Assert.Equal(21, sheet.StaticCells[1].CellTemplate.RowIndex);
            Assert.Equal(5, sheet.StaticCells[0].CellTemplate.RowIndex);
            Assert.Equal(31, view.RowCount);
        }

        [Fact]
        public void A_table_added_with_F7_starts_under_the_table_with_one_default_row()
        {
            HTKKCMCSheetInfo sheet = Open(out _).SheetInfos[0];
            SheetView view = new SheetView();
            view.RowCount = 30;
            view.ColumnCount = 30;

            WinSpreadProcess.InsertTable(view, 0, sheet);

            Assert.Equal(2, sheet.Tables.Count);
            HTKKCMCTableInfo copy = sheet.Tables[1];
            // The first table (header row 9, rows 10-11) is copied under itself; the copy keeps one row.
            Assert.Equal((12, 13), (copy.Location.TableTemplateRowStart, copy.Location.DataLocationTemplateRowStart));
            Assert.Equal(new[] { "", "", "0" }, Assert.Single(copy.RowsValues).RowValue);
            Assert.Equal(12, copy.Header.StaticCells[0].CellTemplate.RowIndex);
            Assert.Equal("2", copy.CellTableSTT.Value);
            Assert.Equal(10, sheet.Tables[0].Location.DataLocationTemplateRowStart);
            Assert.Equal(2, sheet.Tables[0].RowsValues.Count);
            // What lies below moves by the copy's two rows.
            Assert.Equal(22, sheet.StaticCells[1].CellTemplate.RowIndex);
            Assert.Equal(32, view.RowCount);
        }

        [Fact]
        public void Numbering_a_large_tables_rows_at_once_leaves_the_row_under_them()
        {
            HTKKCMCTableInfo table = Open(out _).SheetInfos[0].Tables[0];
            SheetView view = new SheetView();
            view.RowCount = 30;
            view.ColumnCount = 30;
            // The table's two rows are rows 10-11; row 12 under them holds a formula in the STT column.
            view.Cells[11, 0].Formula = "B12+1";

            WinSpreadProcess.fpSpQuickReindexingTableTemplate(view, table, 2);

            Assert.Equal(new[] { "1", "2" }, new[] { view.Cells[9, 0].Text, view.Cells[10, 0].Text });
            Assert.Equal("B12+1", view.Cells[11, 0].Formula);
        }

        [Fact]
        public void A_saved_declaration_is_read_instead_of_the_template_with_its_table_copies()
        {
            // The table and one copy of it (F7), saved as two Sections of the same name: the copy
            // starts under the first one's two rows.
            string saved = Template.Replace("<Footer><Cell CellID='AA_13' CellID2='AA_15' Path='tong' Value='' Controltype='16'/></Footer>", "")
                .Replace("</Sections>", @"<Section Dynamic='1' TableName='BANG_1' TablePath='HSoThueDTu/ChiTiet' TableSTTLocation='A_12'>
    <Header><Cell CellID='B_12' CellID2='B_14' Path='tieuDe' Value='NA' Controltype='0'/></Header>
    <Location><TableTemplateRowStart>12</TableTemplateRowStart><DataLocationTemplateRowStart>13</DataLocationTemplateRowStart></Location>
    <RowInfo><Cell CellID='B_13' Path='ten' Value='' Controltype='0'/></RowInfo>
    <RowData>Bảng hai</RowData></Section></Sections>");
            HTKKCMCSheetInfo sheet = Open(out _, saved).SheetInfos[0];

            Assert.True(sheet.IsReadDataFile);
            Assert.Equal(new[] { "1", "2" }, sheet.Tables.Select(t => t.TableID));
            Assert.Equal(new[] { "1", "2" }, sheet.Tables.Select(t => t.CellTableSTT.Value));
            Assert.Equal(1, sheet.GetTableIndex(13, 2));

            // Shown on the grid: the copy's rows (header and one row) are put under the first table's.
            SheetView view = new SheetView();
            view.RowCount = 30;
            view.ColumnCount = 30;
            WinSpreadProcess.fpSpViewDisplayTemplate(view, sheet);
            Assert.Equal(33, view.RowCount);
        }
    }
}
