namespace HTKK
{
    partial class frmHTKKPeriod
    {
        private System.Windows.Forms.Panel pnPhanTrenCho;

        /// <summary>
        /// The period screen: every control the code names, in the panels the layout code arranges
        /// (pnVT1 rows, pnVT2 appendix list, pnVT3 buttons inside pnPhanTrenCho), and the events wired.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OptTKThang = new System.Windows.Forms.RadioButton();
            this.OptTKLanPS = new System.Windows.Forms.RadioButton();
            this.chkDauTho = new System.Windows.Forms.CheckBox();
            this.chkKhiThien = new System.Windows.Forms.CheckBox();
            this.chkCondensate = new System.Windows.Forms.CheckBox();
            this.pnVT3Button = new System.Windows.Forms.Panel();
            this.btnDongY = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.pnVT2_PhuLucKeKhai = new System.Windows.Forms.Panel();
            this.axfpsPhuLuc = new FarPoint.Win.Spread.FpSpread();
            this.chkChonPhuLucKeKhaiAll = new System.Windows.Forms.CheckBox();
            this.f = new System.Windows.Forms.Panel();
            this.pnVT1 = new System.Windows.Forms.Panel();
            this.pnVT1_1CheckBox = new System.Windows.Forms.Panel();
            this.chkTKLanPS = new System.Windows.Forms.CheckBox();
            this.ckNam = new System.Windows.Forms.CheckBox();
            this.chkTKhaiLanXB = new System.Windows.Forms.CheckBox();
            this.chkTKKy = new System.Windows.Forms.CheckBox();
            this.chkTKQuy = new System.Windows.Forms.CheckBox();
            this.chkTuThangDenThang = new System.Windows.Forms.CheckBox();
            this.chkTkhaiThang = new System.Windows.Forms.CheckBox();
            this.pnVT1_4LanDauBoXung = new System.Windows.Forms.Panel();
            this.pnQuyetToan_LienTuc = new System.Windows.Forms.Panel();
            this.chkQTNamDau_KhongHoatDongLienTuc = new System.Windows.Forms.CheckBox();
            this.chkQTTungNam_HoatDongLienTuc = new System.Windows.Forms.CheckBox();
            this.pnNgayLap = new System.Windows.Forms.Panel();
            this.mskNgayLapKHBS = new System.Windows.Forms.MaskedTextBox();
            this.lblNgayLapKHBS = new System.Windows.Forms.Label();
            this.pnRDLanDauBoXung = new System.Windows.Forms.Panel();
            this.OptBosung = new System.Windows.Forms.RadioButton();
            this.pnLan = new System.Windows.Forms.Panel();
            this.lblLan = new System.Windows.Forms.Label();
            this.OptChinhthuc = new System.Windows.Forms.RadioButton();
            this.pnVT1_2NgayThangQuyNam = new System.Windows.Forms.Panel();
            this.pnKy = new System.Windows.Forms.Panel();
            this.cbbKy = new System.Windows.Forms.ComboBox();
            this.lblKy = new System.Windows.Forms.Label();
            this.pnNam = new System.Windows.Forms.Panel();
            this.mskYear = new System.Windows.Forms.MaskedTextBox();
            this.lblYear = new System.Windows.Forms.Label();
            this.pnNgay = new System.Windows.Forms.Panel();
            this.lblNgay = new System.Windows.Forms.Label();
            this.mskDay = new System.Windows.Forms.MaskedTextBox();
            this.pnQuy = new System.Windows.Forms.Panel();
            this.cbbQuy = new System.Windows.Forms.ComboBox();
            this.lblQuy = new System.Windows.Forms.Label();
            this.pnThang = new System.Windows.Forms.Panel();
            this.mskMonth = new System.Windows.Forms.MaskedTextBox();
            this.lblMonth = new System.Windows.Forms.Label();
            this.pnVT1_5DanhMucNghe = new System.Windows.Forms.Panel();
            this.lblNganhKD = new System.Windows.Forms.Label();
            this.cboNganhKD = new System.Windows.Forms.ComboBox();
            this.pnVT1_3TuNgayDenNgay = new System.Windows.Forms.Panel();
            this.pnDenThang = new System.Windows.Forms.Panel();
            this.mskDenThang = new System.Windows.Forms.MaskedTextBox();
            this.lblDenThang = new System.Windows.Forms.Label();
            this.pnLanXuatBan = new System.Windows.Forms.Panel();
            this.lblLanXuat = new System.Windows.Forms.Label();
            this.pnDenNgay = new System.Windows.Forms.Panel();
            this.mskDenNgay = new System.Windows.Forms.MaskedTextBox();
            this.lblDenNgay = new System.Windows.Forms.Label();
            this.pnTuThang = new System.Windows.Forms.Panel();
            this.mskTuThang = new System.Windows.Forms.MaskedTextBox();
            this.lblTuThang = new System.Windows.Forms.Label();
            this.pnTuNgay = new System.Windows.Forms.Panel();
            this.mskTuNgay = new System.Windows.Forms.MaskedTextBox();
            this.lblTuNgay = new System.Windows.Forms.Label();
            this.pbHeader = new System.Windows.Forms.PictureBox();
            this.txtLanXuatBan = new System.Windows.Forms.TextBox();
            this.txtLan = new System.Windows.Forms.TextBox();
            this.chkToChucKhaiThay = new System.Windows.Forms.CheckBox();
            this.chk_CoSoThanhLap = new System.Windows.Forms.CheckBox();
            this.lbNgayPS = new System.Windows.Forms.Label();
            this.mskNgayPS = new System.Windows.Forms.MaskedTextBox();
            this.cbxLNDC = new System.Windows.Forms.CheckBox();
            this.cbxCTDC = new System.Windows.Forms.CheckBox();
            this.chkTuQuyDenQuy = new System.Windows.Forms.CheckBox();
            this.pnMaHSDNHT = new System.Windows.Forms.Panel();
            this.txtMaHSDNHT_DADT = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblChuDADT = new System.Windows.Forms.Label();
            this.pnThuHo = new System.Windows.Forms.Panel();
            this.chkThuHo = new System.Windows.Forms.CheckBox();
            this.cbbMaHSDADT = new System.Windows.Forms.ComboBox();
            this.pnPPhapNopThue = new System.Windows.Forms.Panel();
            this.chkMSTCaNhan = new System.Windows.Forms.CheckBox();
            this.chkMSTToChuc = new System.Windows.Forms.CheckBox();
            this.pnMSTCaNhanToChuc = new System.Windows.Forms.Panel();
            this.pnTinhCQT = new System.Windows.Forms.Panel();
            this.cboCQTChiCuc = new System.Windows.Forms.ComboBox();
            this.cboCQTCuc = new System.Windows.Forms.ComboBox();
            this.pnKhaiTheoPLuatDanSuThue = new System.Windows.Forms.Panel();
            this.chkKhaiTheoPLuatThue = new System.Windows.Forms.CheckBox();
            this.chkKhaiTheoPLuatDanSu = new System.Windows.Forms.CheckBox();
            this.cboTinh = new System.Windows.Forms.ComboBox();
            this.lblCQTChiCuc = new System.Windows.Forms.Label();
            this.lblCQTCuc = new System.Windows.Forms.Label();
            this.lblTinh = new System.Windows.Forms.Label();
            this.pnChuyenNhuong = new System.Windows.Forms.Panel();
            this.chkDoanhNghiepChuyenNhuong = new System.Windows.Forms.CheckBox();
            this.chkToChucCaNhanChuyenNhuong = new System.Windows.Forms.CheckBox();
            this.pnCCT = new System.Windows.Forms.Panel();
            this.pnCQTCuc = new System.Windows.Forms.Panel();
            this.pnTinh = new System.Windows.Forms.Panel();
            this.pnLoaiKyHoan = new System.Windows.Forms.Panel();
            this.cboKieuKy = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pnTruongHopQT = new System.Windows.Forms.Panel();
            this.cboTruongHopQT = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pnRDLanDauBoXung1 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.cboLoaiToKhai = new System.Windows.Forms.ComboBox();
            this.pnLan1 = new System.Windows.Forms.Panel();
            this.txtLan1 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.pnNgayLap1 = new System.Windows.Forms.Panel();
            this.mskNgayLapKHBS1 = new System.Windows.Forms.MaskedTextBox();
            this.lblNgayLapKHBS1 = new System.Windows.Forms.Label();
            this.cbMaHSDNHT_DADT = new System.Windows.Forms.ComboBox();
            this.txtMst = new System.Windows.Forms.TextBox();
            this.lblMst = new System.Windows.Forms.Label();
            this.pnMst = new System.Windows.Forms.Panel();
            this.pnLoaiTien = new System.Windows.Forms.Panel();
            this.cboLoaiTien = new System.Windows.Forms.ComboBox();
            this.lblLoaiTien = new System.Windows.Forms.Label();
            this.pnThongBao = new System.Windows.Forms.Panel();
            this.mskNgayTb = new System.Windows.Forms.MaskedTextBox();
            this.lblNgayTb = new System.Windows.Forms.Label();
            this.txtSoTb = new System.Windows.Forms.TextBox();
            this.lblSoTB = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cboXa = new System.Windows.Forms.ComboBox();
            this.lblXa = new System.Windows.Forms.Label();
            this.pnPhanTrenCho = new System.Windows.Forms.Panel();
            this.axfpsPhuLuc_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.pnPhanTrenCho.SuspendLayout();
            this.pnVT1.SuspendLayout();
            this.pnMst.SuspendLayout();
            this.pnVT1_1CheckBox.SuspendLayout();
            this.pnVT1_2NgayThangQuyNam.SuspendLayout();
            this.pnNgay.SuspendLayout();
            this.pnThang.SuspendLayout();
            this.pnQuy.SuspendLayout();
            this.pnNam.SuspendLayout();
            this.pnKy.SuspendLayout();
            this.pnVT1_3TuNgayDenNgay.SuspendLayout();
            this.pnTuNgay.SuspendLayout();
            this.pnDenNgay.SuspendLayout();
            this.pnTuThang.SuspendLayout();
            this.pnDenThang.SuspendLayout();
            this.pnLanXuatBan.SuspendLayout();
            this.pnVT1_4LanDauBoXung.SuspendLayout();
            this.pnRDLanDauBoXung.SuspendLayout();
            this.pnLan.SuspendLayout();
            this.pnNgayLap.SuspendLayout();
            this.pnQuyetToan_LienTuc.SuspendLayout();
            this.pnRDLanDauBoXung1.SuspendLayout();
            this.pnLan1.SuspendLayout();
            this.pnNgayLap1.SuspendLayout();
            this.pnVT1_5DanhMucNghe.SuspendLayout();
            this.pnMaHSDNHT.SuspendLayout();
            this.pnThuHo.SuspendLayout();
            this.pnPPhapNopThue.SuspendLayout();
            this.pnMSTCaNhanToChuc.SuspendLayout();
            this.pnKhaiTheoPLuatDanSuThue.SuspendLayout();
            this.pnChuyenNhuong.SuspendLayout();
            this.pnTinhCQT.SuspendLayout();
            this.pnTinh.SuspendLayout();
            this.pnCQTCuc.SuspendLayout();
            this.pnCCT.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnLoaiKyHoan.SuspendLayout();
            this.pnTruongHopQT.SuspendLayout();
            this.pnLoaiTien.SuspendLayout();
            this.pnThongBao.SuspendLayout();
            this.pnVT2_PhuLucKeKhai.SuspendLayout();
            this.pnVT3Button.SuspendLayout();
            this.SuspendLayout();
            //
            // pnPhanTrenCho
            //
            this.pnPhanTrenCho.Name = "pnPhanTrenCho";
            this.pnPhanTrenCho.Location = new System.Drawing.Point(0, 42);
            this.pnPhanTrenCho.Size = new System.Drawing.Size(540, 600);
            this.pnPhanTrenCho.Controls.AddRange(new System.Windows.Forms.Control[] { this.pnVT1, this.pnVT2_PhuLucKeKhai, this.pnVT3Button });
            //
            // pbHeader
            //
            this.pbHeader.Name = "pbHeader";
            this.pbHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pbHeader.Height = 40;
            //
            // f
            //
            this.f.Name = "f";
            this.f.Size = new System.Drawing.Size(1, 1);
            this.f.Visible = false;
            //
            // pnVT1
            //
            this.pnVT1.Name = "pnVT1";
            this.pnVT1.Location = new System.Drawing.Point(5, 5);
            this.pnVT1.Size = new System.Drawing.Size(520, 400);
            this.pnVT1.Controls.AddRange(new System.Windows.Forms.Control[] { this.pnMst, this.pnVT1_1CheckBox, this.pnVT1_2NgayThangQuyNam, this.pnVT1_3TuNgayDenNgay, this.pnVT1_4LanDauBoXung, this.pnVT1_5DanhMucNghe, this.pnMaHSDNHT, this.pnThuHo, this.pnPPhapNopThue, this.pnMSTCaNhanToChuc, this.pnKhaiTheoPLuatDanSuThue, this.pnChuyenNhuong, this.pnTinhCQT, this.pnLoaiKyHoan, this.pnTruongHopQT, this.pnLoaiTien, this.pnThongBao });
            //
            // pnVT2_PhuLucKeKhai
            //
            this.pnVT2_PhuLucKeKhai.Name = "pnVT2_PhuLucKeKhai";
            this.pnVT2_PhuLucKeKhai.Location = new System.Drawing.Point(5, 407);
            this.pnVT2_PhuLucKeKhai.Size = new System.Drawing.Size(520, 140);
            this.pnVT2_PhuLucKeKhai.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkChonPhuLucKeKhaiAll, this.axfpsPhuLuc });
            //
            // pnVT3Button
            //
            this.pnVT3Button.Name = "pnVT3Button";
            this.pnVT3Button.Location = new System.Drawing.Point(5, 549);
            this.pnVT3Button.Size = new System.Drawing.Size(520, 30);
            this.pnVT3Button.Controls.AddRange(new System.Windows.Forms.Control[] { this.btnDongY, this.cmdClose });
            //
            // pnMst
            //
            this.pnMst.Name = "pnMst";
            this.pnMst.Location = new System.Drawing.Point(5, 5);
            this.pnMst.Size = new System.Drawing.Size(520, 30);
            this.pnMst.Visible = false;
            this.pnMst.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblMst, this.txtMst });
            //
            // pnVT1_1CheckBox
            //
            this.pnVT1_1CheckBox.Name = "pnVT1_1CheckBox";
            this.pnVT1_1CheckBox.Location = new System.Drawing.Point(5, 37);
            this.pnVT1_1CheckBox.Size = new System.Drawing.Size(520, 50);
            this.pnVT1_1CheckBox.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkTkhaiThang, this.chkTKQuy, this.ckNam, this.chkTKLanPS, this.chkTKhaiLanXB, this.chkTKKy, this.chkTuThangDenThang, this.chkTuQuyDenQuy });
            //
            // pnVT1_2NgayThangQuyNam
            //
            this.pnVT1_2NgayThangQuyNam.Name = "pnVT1_2NgayThangQuyNam";
            this.pnVT1_2NgayThangQuyNam.Location = new System.Drawing.Point(5, 89);
            this.pnVT1_2NgayThangQuyNam.Size = new System.Drawing.Size(520, 30);
            this.pnVT1_2NgayThangQuyNam.Controls.AddRange(new System.Windows.Forms.Control[] { this.pnNgay, this.pnThang, this.pnQuy, this.pnNam, this.pnKy, this.OptTKThang, this.OptTKLanPS, this.lbNgayPS, this.mskNgayPS, this.chk_CoSoThanhLap, this.chkToChucKhaiThay });
            //
            // pnVT1_3TuNgayDenNgay
            //
            this.pnVT1_3TuNgayDenNgay.Name = "pnVT1_3TuNgayDenNgay";
            this.pnVT1_3TuNgayDenNgay.Location = new System.Drawing.Point(5, 121);
            this.pnVT1_3TuNgayDenNgay.Size = new System.Drawing.Size(520, 30);
            this.pnVT1_3TuNgayDenNgay.Controls.AddRange(new System.Windows.Forms.Control[] { this.pnTuNgay, this.pnDenNgay, this.pnTuThang, this.pnDenThang, this.pnLanXuatBan });
            //
            // pnVT1_4LanDauBoXung
            //
            this.pnVT1_4LanDauBoXung.Name = "pnVT1_4LanDauBoXung";
            this.pnVT1_4LanDauBoXung.Location = new System.Drawing.Point(5, 153);
            this.pnVT1_4LanDauBoXung.Size = new System.Drawing.Size(520, 30);
            this.pnVT1_4LanDauBoXung.Controls.AddRange(new System.Windows.Forms.Control[] { this.pnRDLanDauBoXung, this.pnLan, this.pnNgayLap, this.pnQuyetToan_LienTuc, this.pnRDLanDauBoXung1, this.pnLan1, this.pnNgayLap1 });
            //
            // pnVT1_5DanhMucNghe
            //
            this.pnVT1_5DanhMucNghe.Name = "pnVT1_5DanhMucNghe";
            this.pnVT1_5DanhMucNghe.Location = new System.Drawing.Point(5, 185);
            this.pnVT1_5DanhMucNghe.Size = new System.Drawing.Size(520, 30);
            this.pnVT1_5DanhMucNghe.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblNganhKD, this.cboNganhKD });
            //
            // pnMaHSDNHT
            //
            this.pnMaHSDNHT.Name = "pnMaHSDNHT";
            this.pnMaHSDNHT.Location = new System.Drawing.Point(5, 217);
            this.pnMaHSDNHT.Size = new System.Drawing.Size(520, 30);
            this.pnMaHSDNHT.Visible = false;
            this.pnMaHSDNHT.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.txtMaHSDNHT_DADT, this.lblChuDADT, this.cbbMaHSDADT, this.cbMaHSDNHT_DADT });
            //
            // pnThuHo
            //
            this.pnThuHo.Name = "pnThuHo";
            this.pnThuHo.Location = new System.Drawing.Point(5, 249);
            this.pnThuHo.Size = new System.Drawing.Size(520, 30);
            this.pnThuHo.Visible = false;
            this.pnThuHo.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkThuHo });
            //
            // pnPPhapNopThue
            //
            this.pnPPhapNopThue.Name = "pnPPhapNopThue";
            this.pnPPhapNopThue.Location = new System.Drawing.Point(5, 281);
            this.pnPPhapNopThue.Size = new System.Drawing.Size(520, 30);
            this.pnPPhapNopThue.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkDauTho, this.chkKhiThien, this.chkCondensate });
            //
            // pnMSTCaNhanToChuc
            //
            this.pnMSTCaNhanToChuc.Name = "pnMSTCaNhanToChuc";
            this.pnMSTCaNhanToChuc.Location = new System.Drawing.Point(5, 313);
            this.pnMSTCaNhanToChuc.Size = new System.Drawing.Size(520, 30);
            this.pnMSTCaNhanToChuc.Visible = false;
            this.pnMSTCaNhanToChuc.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkMSTCaNhan, this.chkMSTToChuc });
            //
            // pnKhaiTheoPLuatDanSuThue
            //
            this.pnKhaiTheoPLuatDanSuThue.Name = "pnKhaiTheoPLuatDanSuThue";
            this.pnKhaiTheoPLuatDanSuThue.Location = new System.Drawing.Point(5, 345);
            this.pnKhaiTheoPLuatDanSuThue.Size = new System.Drawing.Size(520, 30);
            this.pnKhaiTheoPLuatDanSuThue.Visible = false;
            this.pnKhaiTheoPLuatDanSuThue.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkKhaiTheoPLuatThue, this.chkKhaiTheoPLuatDanSu });
            //
            // pnChuyenNhuong
            //
            this.pnChuyenNhuong.Name = "pnChuyenNhuong";
            this.pnChuyenNhuong.Location = new System.Drawing.Point(5, 377);
            this.pnChuyenNhuong.Size = new System.Drawing.Size(520, 30);
            this.pnChuyenNhuong.Visible = false;
            this.pnChuyenNhuong.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkDoanhNghiepChuyenNhuong, this.chkToChucCaNhanChuyenNhuong });
            //
            // pnTinhCQT
            //
            this.pnTinhCQT.Name = "pnTinhCQT";
            this.pnTinhCQT.Location = new System.Drawing.Point(5, 409);
            this.pnTinhCQT.Size = new System.Drawing.Size(520, 30);
            this.pnTinhCQT.Visible = false;
            this.pnTinhCQT.Controls.AddRange(new System.Windows.Forms.Control[] { this.pnTinh, this.pnCQTCuc, this.pnCCT, this.panel1 });
            //
            // pnLoaiKyHoan
            //
            this.pnLoaiKyHoan.Name = "pnLoaiKyHoan";
            this.pnLoaiKyHoan.Location = new System.Drawing.Point(5, 441);
            this.pnLoaiKyHoan.Size = new System.Drawing.Size(520, 30);
            this.pnLoaiKyHoan.Visible = false;
            this.pnLoaiKyHoan.Controls.AddRange(new System.Windows.Forms.Control[] { this.label2, this.cboKieuKy });
            //
            // pnTruongHopQT
            //
            this.pnTruongHopQT.Name = "pnTruongHopQT";
            this.pnTruongHopQT.Location = new System.Drawing.Point(5, 473);
            this.pnTruongHopQT.Size = new System.Drawing.Size(520, 30);
            this.pnTruongHopQT.Visible = false;
            this.pnTruongHopQT.Controls.AddRange(new System.Windows.Forms.Control[] { this.label3, this.cboTruongHopQT });
            //
            // pnLoaiTien
            //
            this.pnLoaiTien.Name = "pnLoaiTien";
            this.pnLoaiTien.Location = new System.Drawing.Point(5, 505);
            this.pnLoaiTien.Size = new System.Drawing.Size(520, 30);
            this.pnLoaiTien.Visible = false;
            this.pnLoaiTien.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblLoaiTien, this.cboLoaiTien });
            //
            // pnThongBao
            //
            this.pnThongBao.Name = "pnThongBao";
            this.pnThongBao.Location = new System.Drawing.Point(5, 537);
            this.pnThongBao.Size = new System.Drawing.Size(520, 30);
            this.pnThongBao.Visible = false;
            this.pnThongBao.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblSoTB, this.txtSoTb, this.lblNgayTb, this.mskNgayTb });
            //
            // lblMst
            //
            this.lblMst.Name = "lblMst";
            this.lblMst.Location = new System.Drawing.Point(5, 5);
            this.lblMst.Size = new System.Drawing.Size(110, 20);
            this.lblMst.Text = "Mã số thuế";
            //
            // txtMst
            //
            this.txtMst.Name = "txtMst";
            this.txtMst.Location = new System.Drawing.Point(120, 5);
            this.txtMst.Size = new System.Drawing.Size(120, 20);
            this.txtMst.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMst_KeyPress);
            //
            // chkTkhaiThang
            //
            this.chkTkhaiThang.Name = "chkTkhaiThang";
            this.chkTkhaiThang.Location = new System.Drawing.Point(5, 5);
            this.chkTkhaiThang.Size = new System.Drawing.Size(170, 20);
            this.chkTkhaiThang.Text = "Tờ khai tháng";
            this.chkTkhaiThang.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // chkTKQuy
            //
            this.chkTKQuy.Name = "chkTKQuy";
            this.chkTKQuy.Location = new System.Drawing.Point(180, 5);
            this.chkTKQuy.Size = new System.Drawing.Size(170, 20);
            this.chkTKQuy.Text = "Tờ khai quý";
            this.chkTKQuy.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // ckNam
            //
            this.ckNam.Name = "ckNam";
            this.ckNam.Location = new System.Drawing.Point(355, 5);
            this.ckNam.Size = new System.Drawing.Size(170, 20);
            this.ckNam.Text = "Tờ khai năm";
            this.ckNam.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // chkTKLanPS
            //
            this.chkTKLanPS.Name = "chkTKLanPS";
            this.chkTKLanPS.Location = new System.Drawing.Point(530, 5);
            this.chkTKLanPS.Size = new System.Drawing.Size(170, 20);
            this.chkTKLanPS.Text = "Tờ khai lần phát sinh";
            this.chkTKLanPS.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // chkTKhaiLanXB
            //
            this.chkTKhaiLanXB.Name = "chkTKhaiLanXB";
            this.chkTKhaiLanXB.Location = new System.Drawing.Point(705, 5);
            this.chkTKhaiLanXB.Size = new System.Drawing.Size(170, 20);
            this.chkTKhaiLanXB.Text = "Tờ khai lần xuất bản";
            this.chkTKhaiLanXB.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // chkTKKy
            //
            this.chkTKKy.Name = "chkTKKy";
            this.chkTKKy.Location = new System.Drawing.Point(880, 5);
            this.chkTKKy.Size = new System.Drawing.Size(170, 20);
            this.chkTKKy.Text = "Tờ khai theo kỳ";
            this.chkTKKy.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // chkTuThangDenThang
            //
            this.chkTuThangDenThang.Name = "chkTuThangDenThang";
            this.chkTuThangDenThang.Location = new System.Drawing.Point(1055, 5);
            this.chkTuThangDenThang.Size = new System.Drawing.Size(170, 20);
            this.chkTuThangDenThang.Text = "Từ tháng đến tháng";
            this.chkTuThangDenThang.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // chkTuQuyDenQuy
            //
            this.chkTuQuyDenQuy.Name = "chkTuQuyDenQuy";
            this.chkTuQuyDenQuy.Location = new System.Drawing.Point(1230, 5);
            this.chkTuQuyDenQuy.Size = new System.Drawing.Size(170, 20);
            this.chkTuQuyDenQuy.Text = "Từ quý đến quý";
            this.chkTuQuyDenQuy.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            //
            // pnNgay
            //
            this.pnNgay.Name = "pnNgay";
            this.pnNgay.Location = new System.Drawing.Point(5, 5);
            this.pnNgay.Size = new System.Drawing.Size(150, 26);
            this.pnNgay.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblNgay, this.mskDay });
            //
            // pnThang
            //
            this.pnThang.Name = "pnThang";
            this.pnThang.Location = new System.Drawing.Point(160, 5);
            this.pnThang.Size = new System.Drawing.Size(150, 26);
            this.pnThang.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblMonth, this.mskMonth });
            //
            // pnQuy
            //
            this.pnQuy.Name = "pnQuy";
            this.pnQuy.Location = new System.Drawing.Point(315, 5);
            this.pnQuy.Size = new System.Drawing.Size(150, 26);
            this.pnQuy.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblQuy, this.cbbQuy });
            //
            // pnNam
            //
            this.pnNam.Name = "pnNam";
            this.pnNam.Location = new System.Drawing.Point(470, 5);
            this.pnNam.Size = new System.Drawing.Size(150, 26);
            this.pnNam.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblYear, this.mskYear });
            //
            // pnKy
            //
            this.pnKy.Name = "pnKy";
            this.pnKy.Location = new System.Drawing.Point(625, 5);
            this.pnKy.Size = new System.Drawing.Size(150, 26);
            this.pnKy.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblKy, this.cbbKy });
            //
            // OptTKThang
            //
            this.OptTKThang.Name = "OptTKThang";
            this.OptTKThang.Location = new System.Drawing.Point(780, 5);
            this.OptTKThang.Size = new System.Drawing.Size(150, 20);
            this.OptTKThang.Visible = false;
            this.OptTKThang.Text = "Tháng";
            //
            // OptTKLanPS
            //
            this.OptTKLanPS.Name = "OptTKLanPS";
            this.OptTKLanPS.Location = new System.Drawing.Point(935, 5);
            this.OptTKLanPS.Size = new System.Drawing.Size(150, 20);
            this.OptTKLanPS.Visible = false;
            this.OptTKLanPS.Text = "Lần phát sinh";
            //
            // lbNgayPS
            //
            this.lbNgayPS.Name = "lbNgayPS";
            this.lbNgayPS.Location = new System.Drawing.Point(1090, 5);
            this.lbNgayPS.Size = new System.Drawing.Size(110, 20);
            this.lbNgayPS.Visible = false;
            this.lbNgayPS.Text = "Ngày phát sinh";
            //
            // mskNgayPS
            //
            this.mskNgayPS.Name = "mskNgayPS";
            this.mskNgayPS.Location = new System.Drawing.Point(1205, 5);
            this.mskNgayPS.Size = new System.Drawing.Size(90, 20);
            this.mskNgayPS.Visible = false;
            this.mskNgayPS.Mask = "00/00/0000";
            this.mskNgayPS.Leave += new System.EventHandler(this.mskNgayPS_Leave);
            //
            // chk_CoSoThanhLap
            //
            this.chk_CoSoThanhLap.Name = "chk_CoSoThanhLap";
            this.chk_CoSoThanhLap.Location = new System.Drawing.Point(1300, 5);
            this.chk_CoSoThanhLap.Size = new System.Drawing.Size(150, 20);
            this.chk_CoSoThanhLap.Visible = false;
            this.chk_CoSoThanhLap.Text = "Cơ sở mới thành lập";
            this.chk_CoSoThanhLap.CheckedChanged += new System.EventHandler(this.chk_CoSoThanhLap_CheckedChanged);
            //
            // chkToChucKhaiThay
            //
            this.chkToChucKhaiThay.Name = "chkToChucKhaiThay";
            this.chkToChucKhaiThay.Location = new System.Drawing.Point(1475, 5);
            this.chkToChucKhaiThay.Size = new System.Drawing.Size(150, 20);
            this.chkToChucKhaiThay.Visible = false;
            this.chkToChucKhaiThay.Text = "Tổ chức khai thay";
            //
            // lblNgay
            //
            this.lblNgay.Name = "lblNgay";
            this.lblNgay.Location = new System.Drawing.Point(5, 5);
            this.lblNgay.Size = new System.Drawing.Size(50, 20);
            this.lblNgay.Text = "Ngày";
            //
            // mskDay
            //
            this.mskDay.Name = "mskDay";
            this.mskDay.Location = new System.Drawing.Point(60, 5);
            this.mskDay.Size = new System.Drawing.Size(90, 20);
            this.mskDay.Mask = "00";
            this.mskDay.Leave += new System.EventHandler(this.mskDay_Leave);
            //
            // lblMonth
            //
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Location = new System.Drawing.Point(5, 5);
            this.lblMonth.Size = new System.Drawing.Size(50, 20);
            this.lblMonth.Text = "Tháng";
            //
            // mskMonth
            //
            this.mskMonth.Name = "mskMonth";
            this.mskMonth.Location = new System.Drawing.Point(60, 5);
            this.mskMonth.Size = new System.Drawing.Size(90, 20);
            this.mskMonth.Mask = "00";
            this.mskMonth.Leave += new System.EventHandler(this.mskMonth_Leave);
            //
            // lblQuy
            //
            this.lblQuy.Name = "lblQuy";
            this.lblQuy.Location = new System.Drawing.Point(5, 5);
            this.lblQuy.Size = new System.Drawing.Size(50, 20);
            this.lblQuy.Text = "Quý";
            //
            // cbbQuy
            //
            this.cbbQuy.Name = "cbbQuy";
            this.cbbQuy.Location = new System.Drawing.Point(60, 5);
            this.cbbQuy.Size = new System.Drawing.Size(200, 21);
            this.cbbQuy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbQuy.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbbQuy_KeyPress);
            this.cbbQuy.SelectedIndexChanged += new System.EventHandler(this.cbbQuy_SelectedIndexChanged);
            this.cbbQuy.MouseLeave += new System.EventHandler(this.cbbQuy_MouseLeave);
            this.cbbQuy.Leave += new System.EventHandler(this.cbbQuy_Leave);
            //
            // lblYear
            //
            this.lblYear.Name = "lblYear";
            this.lblYear.Location = new System.Drawing.Point(5, 5);
            this.lblYear.Size = new System.Drawing.Size(50, 20);
            this.lblYear.Text = "Năm";
            //
            // mskYear
            //
            this.mskYear.Name = "mskYear";
            this.mskYear.Location = new System.Drawing.Point(60, 5);
            this.mskYear.Size = new System.Drawing.Size(90, 20);
            this.mskYear.Mask = "0000";
            this.mskYear.Leave += new System.EventHandler(this.mskYear_Leave);
            //
            // lblKy
            //
            this.lblKy.Name = "lblKy";
            this.lblKy.Location = new System.Drawing.Point(5, 5);
            this.lblKy.Size = new System.Drawing.Size(50, 20);
            this.lblKy.Text = "Kỳ";
            //
            // cbbKy
            //
            this.cbbKy.Name = "cbbKy";
            this.cbbKy.Location = new System.Drawing.Point(60, 5);
            this.cbbKy.Size = new System.Drawing.Size(200, 21);
            this.cbbKy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbKy.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbbKy_KeyPress);
            this.cbbKy.SelectedIndexChanged += new System.EventHandler(this.cbbKy_SelectedIndexChanged);
            //
            // pnTuNgay
            //
            this.pnTuNgay.Name = "pnTuNgay";
            this.pnTuNgay.Location = new System.Drawing.Point(5, 5);
            this.pnTuNgay.Size = new System.Drawing.Size(150, 26);
            this.pnTuNgay.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblTuNgay, this.mskTuNgay });
            //
            // pnDenNgay
            //
            this.pnDenNgay.Name = "pnDenNgay";
            this.pnDenNgay.Location = new System.Drawing.Point(160, 5);
            this.pnDenNgay.Size = new System.Drawing.Size(150, 26);
            this.pnDenNgay.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblDenNgay, this.mskDenNgay });
            //
            // pnTuThang
            //
            this.pnTuThang.Name = "pnTuThang";
            this.pnTuThang.Location = new System.Drawing.Point(315, 5);
            this.pnTuThang.Size = new System.Drawing.Size(150, 26);
            this.pnTuThang.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblTuThang, this.mskTuThang });
            //
            // pnDenThang
            //
            this.pnDenThang.Name = "pnDenThang";
            this.pnDenThang.Location = new System.Drawing.Point(470, 5);
            this.pnDenThang.Size = new System.Drawing.Size(150, 26);
            this.pnDenThang.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblDenThang, this.mskDenThang });
            //
            // pnLanXuatBan
            //
            this.pnLanXuatBan.Name = "pnLanXuatBan";
            this.pnLanXuatBan.Location = new System.Drawing.Point(625, 5);
            this.pnLanXuatBan.Size = new System.Drawing.Size(150, 26);
            this.pnLanXuatBan.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblLanXuat, this.txtLanXuatBan });
            //
            // lblTuNgay
            //
            this.lblTuNgay.Name = "lblTuNgay";
            this.lblTuNgay.Location = new System.Drawing.Point(5, 5);
            this.lblTuNgay.Size = new System.Drawing.Size(50, 20);
            this.lblTuNgay.Text = "Từ ngày";
            //
            // mskTuNgay
            //
            this.mskTuNgay.Name = "mskTuNgay";
            this.mskTuNgay.Location = new System.Drawing.Point(60, 5);
            this.mskTuNgay.Size = new System.Drawing.Size(90, 20);
            this.mskTuNgay.Mask = "00/00/0000";
            this.mskTuNgay.Leave += new System.EventHandler(this.mskTuNgay_Leave);
            //
            // lblDenNgay
            //
            this.lblDenNgay.Name = "lblDenNgay";
            this.lblDenNgay.Location = new System.Drawing.Point(5, 5);
            this.lblDenNgay.Size = new System.Drawing.Size(50, 20);
            this.lblDenNgay.Text = "Đến ngày";
            //
            // mskDenNgay
            //
            this.mskDenNgay.Name = "mskDenNgay";
            this.mskDenNgay.Location = new System.Drawing.Point(60, 5);
            this.mskDenNgay.Size = new System.Drawing.Size(90, 20);
            this.mskDenNgay.Mask = "00/00/0000";
            this.mskDenNgay.Leave += new System.EventHandler(this.mskDenNgay_Leave);
            //
            // lblTuThang
            //
            this.lblTuThang.Name = "lblTuThang";
            this.lblTuThang.Location = new System.Drawing.Point(5, 5);
            this.lblTuThang.Size = new System.Drawing.Size(50, 20);
            this.lblTuThang.Text = "Từ tháng";
            //
            // mskTuThang
            //
            this.mskTuThang.Name = "mskTuThang";
            this.mskTuThang.Location = new System.Drawing.Point(60, 5);
            this.mskTuThang.Size = new System.Drawing.Size(90, 20);
            this.mskTuThang.Mask = "00/0000";
            this.mskTuThang.Leave += new System.EventHandler(this.mskTuThang_Leave);
            this.mskTuThang.TextChanged += new System.EventHandler(this.mskTuThang_TextChanged);
            //
            // lblDenThang
            //
            this.lblDenThang.Name = "lblDenThang";
            this.lblDenThang.Location = new System.Drawing.Point(5, 5);
            this.lblDenThang.Size = new System.Drawing.Size(50, 20);
            this.lblDenThang.Text = "Đến tháng";
            //
            // mskDenThang
            //
            this.mskDenThang.Name = "mskDenThang";
            this.mskDenThang.Location = new System.Drawing.Point(60, 5);
            this.mskDenThang.Size = new System.Drawing.Size(90, 20);
            this.mskDenThang.Mask = "00/0000";
            this.mskDenThang.Leave += new System.EventHandler(this.mskDenThang_Leave);
            //
            // lblLanXuat
            //
            this.lblLanXuat.Name = "lblLanXuat";
            this.lblLanXuat.Location = new System.Drawing.Point(5, 5);
            this.lblLanXuat.Size = new System.Drawing.Size(50, 20);
            this.lblLanXuat.Text = "Lần xuất bản";
            //
            // txtLanXuatBan
            //
            this.txtLanXuatBan.Name = "txtLanXuatBan";
            this.txtLanXuatBan.Location = new System.Drawing.Point(60, 5);
            this.txtLanXuatBan.Size = new System.Drawing.Size(120, 20);
            this.txtLanXuatBan.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLanXuatBan_KeyPress);
            this.txtLanXuatBan.TextChanged += new System.EventHandler(this.txtLanXuatBan_TextChanged);
            this.txtLanXuatBan.Leave += new System.EventHandler(this.txtLanXuatBan_Leave);
            //
            // pnRDLanDauBoXung
            //
            this.pnRDLanDauBoXung.Name = "pnRDLanDauBoXung";
            this.pnRDLanDauBoXung.Location = new System.Drawing.Point(5, 5);
            this.pnRDLanDauBoXung.Size = new System.Drawing.Size(520, 30);
            this.pnRDLanDauBoXung.Controls.AddRange(new System.Windows.Forms.Control[] { this.OptChinhthuc, this.OptBosung });
            //
            // pnLan
            //
            this.pnLan.Name = "pnLan";
            this.pnLan.Location = new System.Drawing.Point(5, 37);
            this.pnLan.Size = new System.Drawing.Size(520, 30);
            this.pnLan.Visible = false;
            this.pnLan.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblLan, this.txtLan });
            //
            // pnNgayLap
            //
            this.pnNgayLap.Name = "pnNgayLap";
            this.pnNgayLap.Location = new System.Drawing.Point(5, 69);
            this.pnNgayLap.Size = new System.Drawing.Size(520, 30);
            this.pnNgayLap.Visible = false;
            this.pnNgayLap.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblNgayLapKHBS, this.mskNgayLapKHBS });
            //
            // pnQuyetToan_LienTuc
            //
            this.pnQuyetToan_LienTuc.Name = "pnQuyetToan_LienTuc";
            this.pnQuyetToan_LienTuc.Location = new System.Drawing.Point(5, 101);
            this.pnQuyetToan_LienTuc.Size = new System.Drawing.Size(520, 30);
            this.pnQuyetToan_LienTuc.Visible = false;
            this.pnQuyetToan_LienTuc.Controls.AddRange(new System.Windows.Forms.Control[] { this.chkQTNamDau_KhongHoatDongLienTuc, this.chkQTTungNam_HoatDongLienTuc, this.cbxLNDC, this.cbxCTDC });
            //
            // pnRDLanDauBoXung1
            //
            this.pnRDLanDauBoXung1.Name = "pnRDLanDauBoXung1";
            this.pnRDLanDauBoXung1.Location = new System.Drawing.Point(5, 133);
            this.pnRDLanDauBoXung1.Size = new System.Drawing.Size(520, 30);
            this.pnRDLanDauBoXung1.Visible = false;
            this.pnRDLanDauBoXung1.Controls.AddRange(new System.Windows.Forms.Control[] { this.label4, this.cboLoaiToKhai });
            //
            // pnLan1
            //
            this.pnLan1.Name = "pnLan1";
            this.pnLan1.Location = new System.Drawing.Point(5, 165);
            this.pnLan1.Size = new System.Drawing.Size(520, 30);
            this.pnLan1.Visible = false;
            this.pnLan1.Controls.AddRange(new System.Windows.Forms.Control[] { this.label5, this.txtLan1 });
            //
            // pnNgayLap1
            //
            this.pnNgayLap1.Name = "pnNgayLap1";
            this.pnNgayLap1.Location = new System.Drawing.Point(5, 197);
            this.pnNgayLap1.Size = new System.Drawing.Size(520, 30);
            this.pnNgayLap1.Visible = false;
            this.pnNgayLap1.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblNgayLapKHBS1, this.mskNgayLapKHBS1 });
            //
            // OptChinhthuc
            //
            this.OptChinhthuc.Name = "OptChinhthuc";
            this.OptChinhthuc.Location = new System.Drawing.Point(5, 5);
            this.OptChinhthuc.Size = new System.Drawing.Size(150, 20);
            this.OptChinhthuc.Checked = true;
            this.OptChinhthuc.Text = "Tờ khai lần đầu";
            this.OptChinhthuc.CheckedChanged += new System.EventHandler(this.OptChinhthuc_CheckedChanged);
            //
            // OptBosung
            //
            this.OptBosung.Name = "OptBosung";
            this.OptBosung.Location = new System.Drawing.Point(160, 5);
            this.OptBosung.Size = new System.Drawing.Size(150, 20);
            this.OptBosung.Text = "Tờ khai bổ sung";
            this.OptBosung.CheckedChanged += new System.EventHandler(this.OptBosung_CheckedChanged);
            //
            // lblLan
            //
            this.lblLan.Name = "lblLan";
            this.lblLan.Location = new System.Drawing.Point(5, 5);
            this.lblLan.Size = new System.Drawing.Size(110, 20);
            this.lblLan.Text = "Lần";
            //
            // txtLan
            //
            this.txtLan.Name = "txtLan";
            this.txtLan.Location = new System.Drawing.Point(120, 5);
            this.txtLan.Size = new System.Drawing.Size(120, 20);
            this.txtLan.Leave += new System.EventHandler(this.txtLan_Leave);
            this.txtLan.TextChanged += new System.EventHandler(this.txtLan_TextChanged);
            this.txtLan.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLan_KeyPress);
            //
            // lblNgayLapKHBS
            //
            this.lblNgayLapKHBS.Name = "lblNgayLapKHBS";
            this.lblNgayLapKHBS.Location = new System.Drawing.Point(5, 5);
            this.lblNgayLapKHBS.Size = new System.Drawing.Size(110, 20);
            this.lblNgayLapKHBS.Text = "Ngày lập KHBS";
            //
            // mskNgayLapKHBS
            //
            this.mskNgayLapKHBS.Name = "mskNgayLapKHBS";
            this.mskNgayLapKHBS.Location = new System.Drawing.Point(120, 5);
            this.mskNgayLapKHBS.Size = new System.Drawing.Size(90, 20);
            this.mskNgayLapKHBS.Mask = "00/00/0000";
            this.mskNgayLapKHBS.Leave += new System.EventHandler(this.mskNgayLapKHBS_Leave);
            //
            // chkQTNamDau_KhongHoatDongLienTuc
            //
            this.chkQTNamDau_KhongHoatDongLienTuc.Name = "chkQTNamDau_KhongHoatDongLienTuc";
            this.chkQTNamDau_KhongHoatDongLienTuc.Location = new System.Drawing.Point(5, 5);
            this.chkQTNamDau_KhongHoatDongLienTuc.Size = new System.Drawing.Size(170, 20);
            this.chkQTNamDau_KhongHoatDongLienTuc.Text = "Năm đầu / không hoạt động liên tục";
            this.chkQTNamDau_KhongHoatDongLienTuc.CheckedChanged += new System.EventHandler(this.CheckedQTChanged);
            //
            // chkQTTungNam_HoatDongLienTuc
            //
            this.chkQTTungNam_HoatDongLienTuc.Name = "chkQTTungNam_HoatDongLienTuc";
            this.chkQTTungNam_HoatDongLienTuc.Location = new System.Drawing.Point(180, 5);
            this.chkQTTungNam_HoatDongLienTuc.Size = new System.Drawing.Size(170, 20);
            this.chkQTTungNam_HoatDongLienTuc.Text = "Từng năm / hoạt động liên tục";
            this.chkQTTungNam_HoatDongLienTuc.CheckedChanged += new System.EventHandler(this.CheckedQTChanged);
            //
            // cbxLNDC
            //
            this.cbxLNDC.Name = "cbxLNDC";
            this.cbxLNDC.Location = new System.Drawing.Point(355, 5);
            this.cbxLNDC.Size = new System.Drawing.Size(170, 20);
            this.cbxLNDC.Visible = false;
            this.cbxLNDC.Text = "Lợi nhuận được chia";
            //
            // cbxCTDC
            //
            this.cbxCTDC.Name = "cbxCTDC";
            this.cbxCTDC.Location = new System.Drawing.Point(530, 5);
            this.cbxCTDC.Size = new System.Drawing.Size(170, 20);
            this.cbxCTDC.Visible = false;
            this.cbxCTDC.Text = "Cổ tức được chia";
            //
            // label4
            //
            this.label4.Name = "label4";
            this.label4.Location = new System.Drawing.Point(5, 5);
            this.label4.Size = new System.Drawing.Size(110, 20);
            this.label4.Text = "Loại tờ khai";
            //
            // cboLoaiToKhai
            //
            this.cboLoaiToKhai.Name = "cboLoaiToKhai";
            this.cboLoaiToKhai.Location = new System.Drawing.Point(120, 5);
            this.cboLoaiToKhai.Size = new System.Drawing.Size(200, 21);
            this.cboLoaiToKhai.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLoaiToKhai.SelectedIndexChanged += new System.EventHandler(this.cboLoaiToKhai_SelectedIndexChanged);
            this.cboLoaiToKhai.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboLoaiToKhai_KeyPress);
            //
            // label5
            //
            this.label5.Name = "label5";
            this.label5.Location = new System.Drawing.Point(5, 5);
            this.label5.Size = new System.Drawing.Size(110, 20);
            this.label5.Text = "Lần";
            //
            // txtLan1
            //
            this.txtLan1.Name = "txtLan1";
            this.txtLan1.Location = new System.Drawing.Point(120, 5);
            this.txtLan1.Size = new System.Drawing.Size(120, 20);
            this.txtLan1.TextChanged += new System.EventHandler(this.txtLan1_TextChanged);
            //
            // lblNgayLapKHBS1
            //
            this.lblNgayLapKHBS1.Name = "lblNgayLapKHBS1";
            this.lblNgayLapKHBS1.Location = new System.Drawing.Point(5, 5);
            this.lblNgayLapKHBS1.Size = new System.Drawing.Size(110, 20);
            this.lblNgayLapKHBS1.Text = "Ngày lập KHBS";
            //
            // mskNgayLapKHBS1
            //
            this.mskNgayLapKHBS1.Name = "mskNgayLapKHBS1";
            this.mskNgayLapKHBS1.Location = new System.Drawing.Point(120, 5);
            this.mskNgayLapKHBS1.Size = new System.Drawing.Size(90, 20);
            this.mskNgayLapKHBS1.Mask = "00/00/0000";
            this.mskNgayLapKHBS1.TextChanged += new System.EventHandler(this.mskNgayLapKHBS1_TextChanged);
            //
            // lblNganhKD
            //
            this.lblNganhKD.Name = "lblNganhKD";
            this.lblNganhKD.Location = new System.Drawing.Point(5, 5);
            this.lblNganhKD.Size = new System.Drawing.Size(110, 20);
            this.lblNganhKD.Text = "Ngành nghề kinh doanh";
            //
            // cboNganhKD
            //
            this.cboNganhKD.Name = "cboNganhKD";
            this.cboNganhKD.Location = new System.Drawing.Point(120, 5);
            this.cboNganhKD.Size = new System.Drawing.Size(200, 21);
            this.cboNganhKD.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNganhKD.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboNganhKD_KeyPress);
            this.cboNganhKD.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboNganhKD_KeyDown);
            this.cboNganhKD.SelectedIndexChanged += new System.EventHandler(this.cboNganhKD_SelectedIndexChanged);
            //
            // label1
            //
            this.label1.Name = "label1";
            this.label1.Location = new System.Drawing.Point(5, 5);
            this.label1.Size = new System.Drawing.Size(110, 20);
            this.label1.Text = "Mã hồ sơ";
            //
            // txtMaHSDNHT_DADT
            //
            this.txtMaHSDNHT_DADT.Name = "txtMaHSDNHT_DADT";
            this.txtMaHSDNHT_DADT.Location = new System.Drawing.Point(120, 5);
            this.txtMaHSDNHT_DADT.Size = new System.Drawing.Size(120, 20);
            this.txtMaHSDNHT_DADT.TextChanged += new System.EventHandler(this.txtMaHSDNHT_DADT_TextChanged);
            this.txtMaHSDNHT_DADT.Leave += new System.EventHandler(this.txtMaHSDNHT_DADT_Leave);
            this.txtMaHSDNHT_DADT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMaHSDNHT_DADT_KeyPress);
            //
            // lblChuDADT
            //
            this.lblChuDADT.Name = "lblChuDADT";
            this.lblChuDADT.Location = new System.Drawing.Point(245, 5);
            this.lblChuDADT.Size = new System.Drawing.Size(110, 20);
            this.lblChuDADT.Text = "Dự án đầu tư";
            //
            // cbbMaHSDADT
            //
            this.cbbMaHSDADT.Name = "cbbMaHSDADT";
            this.cbbMaHSDADT.Location = new System.Drawing.Point(360, 5);
            this.cbbMaHSDADT.Size = new System.Drawing.Size(200, 21);
            this.cbbMaHSDADT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            //
            // cbMaHSDNHT_DADT
            //
            this.cbMaHSDNHT_DADT.Name = "cbMaHSDNHT_DADT";
            this.cbMaHSDNHT_DADT.Location = new System.Drawing.Point(565, 5);
            this.cbMaHSDNHT_DADT.Size = new System.Drawing.Size(200, 21);
            this.cbMaHSDNHT_DADT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbMaHSDNHT_DADT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbMaHSDNHT_DADT_KeyPress);
            this.cbMaHSDNHT_DADT.TextChanged += new System.EventHandler(this.cbMaHSDNHT_DADT_TextChanged);
            this.cbMaHSDNHT_DADT.SelectedIndexChanged += new System.EventHandler(this.cbMaHSDNHT_DADT_SelectedIndexChanged);
            this.cbMaHSDNHT_DADT.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbMaHSDNHT_DADT_KeyDown);
            //
            // chkThuHo
            //
            this.chkThuHo.Name = "chkThuHo";
            this.chkThuHo.Location = new System.Drawing.Point(5, 5);
            this.chkThuHo.Size = new System.Drawing.Size(170, 20);
            this.chkThuHo.Text = "Thu hộ";
            this.chkThuHo.CheckedChanged += new System.EventHandler(this.chkThuHo_CheckedChanged);
            //
            // chkDauTho
            //
            this.chkDauTho.Name = "chkDauTho";
            this.chkDauTho.Location = new System.Drawing.Point(5, 5);
            this.chkDauTho.Size = new System.Drawing.Size(170, 20);
            this.chkDauTho.Visible = false;
            this.chkDauTho.Text = "Dầu thô";
            //
            // chkKhiThien
            //
            this.chkKhiThien.Name = "chkKhiThien";
            this.chkKhiThien.Location = new System.Drawing.Point(180, 5);
            this.chkKhiThien.Size = new System.Drawing.Size(170, 20);
            this.chkKhiThien.Visible = false;
            this.chkKhiThien.Text = "Khí thiên nhiên";
            //
            // chkCondensate
            //
            this.chkCondensate.Name = "chkCondensate";
            this.chkCondensate.Location = new System.Drawing.Point(355, 5);
            this.chkCondensate.Size = new System.Drawing.Size(170, 20);
            this.chkCondensate.Visible = false;
            this.chkCondensate.Text = "Condensate";
            //
            // chkMSTCaNhan
            //
            this.chkMSTCaNhan.Name = "chkMSTCaNhan";
            this.chkMSTCaNhan.Location = new System.Drawing.Point(5, 5);
            this.chkMSTCaNhan.Size = new System.Drawing.Size(170, 20);
            this.chkMSTCaNhan.Text = "MST cá nhân";
            this.chkMSTCaNhan.CheckedChanged += new System.EventHandler(this.chkMSTCaNhanToChuc_CheckedChanged);
            //
            // chkMSTToChuc
            //
            this.chkMSTToChuc.Name = "chkMSTToChuc";
            this.chkMSTToChuc.Location = new System.Drawing.Point(180, 5);
            this.chkMSTToChuc.Size = new System.Drawing.Size(170, 20);
            this.chkMSTToChuc.Text = "MST tổ chức";
            this.chkMSTToChuc.CheckedChanged += new System.EventHandler(this.chkMSTCaNhanToChuc_CheckedChanged);
            //
            // chkKhaiTheoPLuatThue
            //
            this.chkKhaiTheoPLuatThue.Name = "chkKhaiTheoPLuatThue";
            this.chkKhaiTheoPLuatThue.Location = new System.Drawing.Point(5, 5);
            this.chkKhaiTheoPLuatThue.Size = new System.Drawing.Size(170, 20);
            this.chkKhaiTheoPLuatThue.Text = "Khai theo pháp luật thuế";
            //
            // chkKhaiTheoPLuatDanSu
            //
            this.chkKhaiTheoPLuatDanSu.Name = "chkKhaiTheoPLuatDanSu";
            this.chkKhaiTheoPLuatDanSu.Location = new System.Drawing.Point(180, 5);
            this.chkKhaiTheoPLuatDanSu.Size = new System.Drawing.Size(170, 20);
            this.chkKhaiTheoPLuatDanSu.Text = "Khai theo pháp luật dân sự";
            //
            // chkDoanhNghiepChuyenNhuong
            //
            this.chkDoanhNghiepChuyenNhuong.Name = "chkDoanhNghiepChuyenNhuong";
            this.chkDoanhNghiepChuyenNhuong.Location = new System.Drawing.Point(5, 5);
            this.chkDoanhNghiepChuyenNhuong.Size = new System.Drawing.Size(170, 20);
            this.chkDoanhNghiepChuyenNhuong.Text = "Doanh nghiệp chuyển nhượng";
            //
            // chkToChucCaNhanChuyenNhuong
            //
            this.chkToChucCaNhanChuyenNhuong.Name = "chkToChucCaNhanChuyenNhuong";
            this.chkToChucCaNhanChuyenNhuong.Location = new System.Drawing.Point(180, 5);
            this.chkToChucCaNhanChuyenNhuong.Size = new System.Drawing.Size(170, 20);
            this.chkToChucCaNhanChuyenNhuong.Text = "Tổ chức, cá nhân chuyển nhượng";
            //
            // pnTinh
            //
            this.pnTinh.Name = "pnTinh";
            this.pnTinh.Location = new System.Drawing.Point(5, 5);
            this.pnTinh.Size = new System.Drawing.Size(520, 30);
            this.pnTinh.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblTinh, this.cboTinh });
            //
            // pnCQTCuc
            //
            this.pnCQTCuc.Name = "pnCQTCuc";
            this.pnCQTCuc.Location = new System.Drawing.Point(5, 37);
            this.pnCQTCuc.Size = new System.Drawing.Size(520, 30);
            this.pnCQTCuc.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblCQTCuc, this.cboCQTCuc });
            //
            // pnCCT
            //
            this.pnCCT.Name = "pnCCT";
            this.pnCCT.Location = new System.Drawing.Point(5, 69);
            this.pnCCT.Size = new System.Drawing.Size(520, 30);
            this.pnCCT.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblCQTChiCuc, this.cboCQTChiCuc });
            //
            // panel1
            //
            this.panel1.Name = "panel1";
            this.panel1.Location = new System.Drawing.Point(5, 101);
            this.panel1.Size = new System.Drawing.Size(520, 30);
            this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblXa, this.cboXa });
            //
            // lblTinh
            //
            this.lblTinh.Name = "lblTinh";
            this.lblTinh.Location = new System.Drawing.Point(5, 5);
            this.lblTinh.Size = new System.Drawing.Size(110, 20);
            this.lblTinh.Text = "Tỉnh/Thành phố";
            //
            // cboTinh
            //
            this.cboTinh.Name = "cboTinh";
            this.cboTinh.Location = new System.Drawing.Point(120, 5);
            this.cboTinh.Size = new System.Drawing.Size(200, 21);
            this.cboTinh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTinh.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboTinh_KeyDown);
            this.cboTinh.SelectedIndexChanged += new System.EventHandler(this.cboTinh_SelectedIndexChanged);
            this.cboTinh.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboTinh_KeyPress);
            //
            // lblCQTCuc
            //
            this.lblCQTCuc.Name = "lblCQTCuc";
            this.lblCQTCuc.Location = new System.Drawing.Point(5, 5);
            this.lblCQTCuc.Size = new System.Drawing.Size(110, 20);
            this.lblCQTCuc.Text = "CQT cấp Cục";
            //
            // cboCQTCuc
            //
            this.cboCQTCuc.Name = "cboCQTCuc";
            this.cboCQTCuc.Location = new System.Drawing.Point(120, 5);
            this.cboCQTCuc.Size = new System.Drawing.Size(200, 21);
            this.cboCQTCuc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCQTCuc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboCQTCuc_KeyDown);
            this.cboCQTCuc.SelectedIndexChanged += new System.EventHandler(this.cboCQTCuc_SelectedIndexChanged);
            this.cboCQTCuc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboCQTCuc_KeyPress);
            //
            // lblCQTChiCuc
            //
            this.lblCQTChiCuc.Name = "lblCQTChiCuc";
            this.lblCQTChiCuc.Location = new System.Drawing.Point(5, 5);
            this.lblCQTChiCuc.Size = new System.Drawing.Size(110, 20);
            this.lblCQTChiCuc.Text = "CQT quản lý";
            //
            // cboCQTChiCuc
            //
            this.cboCQTChiCuc.Name = "cboCQTChiCuc";
            this.cboCQTChiCuc.Location = new System.Drawing.Point(120, 5);
            this.cboCQTChiCuc.Size = new System.Drawing.Size(200, 21);
            this.cboCQTChiCuc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCQTChiCuc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboCQTChiCuc_KeyDown);
            this.cboCQTChiCuc.SelectedIndexChanged += new System.EventHandler(this.cboCQTChiCuc_SelectedIndexChanged);
            this.cboCQTChiCuc.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboCQTChiCuc_KeyPress);
            //
            // lblXa
            //
            this.lblXa.Name = "lblXa";
            this.lblXa.Location = new System.Drawing.Point(5, 5);
            this.lblXa.Size = new System.Drawing.Size(110, 20);
            this.lblXa.Text = "Phường/Xã";
            //
            // cboXa
            //
            this.cboXa.Name = "cboXa";
            this.cboXa.Location = new System.Drawing.Point(120, 5);
            this.cboXa.Size = new System.Drawing.Size(200, 21);
            this.cboXa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboXa.SelectedIndexChanged += new System.EventHandler(this.cboXa_SelectedIndexChanged);
            //
            // label2
            //
            this.label2.Name = "label2";
            this.label2.Location = new System.Drawing.Point(5, 5);
            this.label2.Size = new System.Drawing.Size(110, 20);
            this.label2.Text = "Kỳ hoàn";
            //
            // cboKieuKy
            //
            this.cboKieuKy.Name = "cboKieuKy";
            this.cboKieuKy.Location = new System.Drawing.Point(120, 5);
            this.cboKieuKy.Size = new System.Drawing.Size(200, 21);
            this.cboKieuKy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboKieuKy.SelectedIndexChanged += new System.EventHandler(this.cboKieuKy_SelectedIndexChanged);
            this.cboKieuKy.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboKieuKy_KeyPress);
            //
            // label3
            //
            this.label3.Name = "label3";
            this.label3.Location = new System.Drawing.Point(5, 5);
            this.label3.Size = new System.Drawing.Size(110, 20);
            this.label3.Text = "Trường hợp quyết toán";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            //
            // cboTruongHopQT
            //
            this.cboTruongHopQT.Name = "cboTruongHopQT";
            this.cboTruongHopQT.Location = new System.Drawing.Point(120, 5);
            this.cboTruongHopQT.Size = new System.Drawing.Size(200, 21);
            this.cboTruongHopQT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTruongHopQT.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboTruongHopQT_KeyPress);
            this.cboTruongHopQT.SelectedIndexChanged += new System.EventHandler(this.cboTruongHopQT_SelectedIndexChanged);
            this.cboTruongHopQT.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboTruongHopQT_KeyDown);
            //
            // lblLoaiTien
            //
            this.lblLoaiTien.Name = "lblLoaiTien";
            this.lblLoaiTien.Location = new System.Drawing.Point(5, 5);
            this.lblLoaiTien.Size = new System.Drawing.Size(110, 20);
            this.lblLoaiTien.Text = "Loại tiền";
            //
            // cboLoaiTien
            //
            this.cboLoaiTien.Name = "cboLoaiTien";
            this.cboLoaiTien.Location = new System.Drawing.Point(120, 5);
            this.cboLoaiTien.Size = new System.Drawing.Size(200, 21);
            this.cboLoaiTien.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLoaiTien.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboLoaiTien_KeyPress);
            this.cboLoaiTien.SelectedIndexChanged += new System.EventHandler(this.cboLoaiTien_SelectedIndexChanged);
            //
            // lblSoTB
            //
            this.lblSoTB.Name = "lblSoTB";
            this.lblSoTB.Location = new System.Drawing.Point(5, 5);
            this.lblSoTB.Size = new System.Drawing.Size(110, 20);
            this.lblSoTB.Text = "Số thông báo";
            //
            // txtSoTb
            //
            this.txtSoTb.Name = "txtSoTb";
            this.txtSoTb.Location = new System.Drawing.Point(120, 5);
            this.txtSoTb.Size = new System.Drawing.Size(120, 20);
            //
            // lblNgayTb
            //
            this.lblNgayTb.Name = "lblNgayTb";
            this.lblNgayTb.Location = new System.Drawing.Point(245, 5);
            this.lblNgayTb.Size = new System.Drawing.Size(110, 20);
            this.lblNgayTb.Text = "Ngày thông báo";
            //
            // mskNgayTb
            //
            this.mskNgayTb.Name = "mskNgayTb";
            this.mskNgayTb.Location = new System.Drawing.Point(360, 5);
            this.mskNgayTb.Size = new System.Drawing.Size(90, 20);
            this.mskNgayTb.Mask = "00/00/0000";
            this.mskNgayTb.Leave += new System.EventHandler(this.mskNgayTb_Leave);
            //
            // chkChonPhuLucKeKhaiAll
            //
            this.chkChonPhuLucKeKhaiAll.Name = "chkChonPhuLucKeKhaiAll";
            this.chkChonPhuLucKeKhaiAll.Location = new System.Drawing.Point(5, 5);
            this.chkChonPhuLucKeKhaiAll.Size = new System.Drawing.Size(170, 20);
            this.chkChonPhuLucKeKhaiAll.Text = "Chọn tất cả phụ lục";
            this.chkChonPhuLucKeKhaiAll.Click += new System.EventHandler(this.chkChonPhuLucKeKhaiAll_Click);
            this.chkChonPhuLucKeKhaiAll.CheckedChanged += new System.EventHandler(this.chkChonPhuLucKeKhaiAll_CheckedChanged);
            //
            // axfpsPhuLuc
            //
            this.axfpsPhuLuc.Name = "axfpsPhuLuc";
            this.axfpsPhuLuc.Location = new System.Drawing.Point(5, 28);
            this.axfpsPhuLuc.Size = new System.Drawing.Size(300, 105);
            this.axfpsPhuLuc.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.axfpsPhuLuc_Sheet1 });
            this.axfpsPhuLuc_Sheet1.SheetName = "Sheet1";
            this.axfpsPhuLuc_Sheet1.ColumnCount = 2;
            this.axfpsPhuLuc.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.axfpsPhuLuc_ButtonClicked);
            //
            // btnDongY
            //
            this.btnDongY.Name = "btnDongY";
            this.btnDongY.Location = new System.Drawing.Point(5, 5);
            this.btnDongY.Size = new System.Drawing.Size(90, 26);
            this.btnDongY.Text = "Đồng ý";
            this.btnDongY.Click += new System.EventHandler(this.btnDongY_Click);
            //
            // cmdClose
            //
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Location = new System.Drawing.Point(100, 5);
            this.cmdClose.Size = new System.Drawing.Size(90, 26);
            this.cmdClose.Text = "Đóng";
            this.cmdClose.Click += new System.EventHandler(this.Close_Click);
            //
            // frmHTKKPeriod
            //
            this.AcceptButton = this.btnDongY;
            this.CancelButton = this.cmdClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 650);
            this.Controls.Add(this.pnPhanTrenCho);
            this.Controls.Add(this.pbHeader);
            this.Controls.Add(this.f);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmHTKKPeriod";
            this.Text = "Chọn kỳ tính thuế";
            this.Load += new System.EventHandler(this.frmHTKKPeriod_Load);
            this.Shown += new System.EventHandler(this.frmHTKKPeriod_Shown);
            this.pnVT3Button.ResumeLayout(false);
            this.pnVT2_PhuLucKeKhai.ResumeLayout(false);
            this.pnThongBao.ResumeLayout(false);
            this.pnLoaiTien.ResumeLayout(false);
            this.pnTruongHopQT.ResumeLayout(false);
            this.pnLoaiKyHoan.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnCCT.ResumeLayout(false);
            this.pnCQTCuc.ResumeLayout(false);
            this.pnTinh.ResumeLayout(false);
            this.pnTinhCQT.ResumeLayout(false);
            this.pnChuyenNhuong.ResumeLayout(false);
            this.pnKhaiTheoPLuatDanSuThue.ResumeLayout(false);
            this.pnMSTCaNhanToChuc.ResumeLayout(false);
            this.pnPPhapNopThue.ResumeLayout(false);
            this.pnThuHo.ResumeLayout(false);
            this.pnMaHSDNHT.ResumeLayout(false);
            this.pnVT1_5DanhMucNghe.ResumeLayout(false);
            this.pnNgayLap1.ResumeLayout(false);
            this.pnLan1.ResumeLayout(false);
            this.pnRDLanDauBoXung1.ResumeLayout(false);
            this.pnQuyetToan_LienTuc.ResumeLayout(false);
            this.pnNgayLap.ResumeLayout(false);
            this.pnLan.ResumeLayout(false);
            this.pnRDLanDauBoXung.ResumeLayout(false);
            this.pnVT1_4LanDauBoXung.ResumeLayout(false);
            this.pnLanXuatBan.ResumeLayout(false);
            this.pnDenThang.ResumeLayout(false);
            this.pnTuThang.ResumeLayout(false);
            this.pnDenNgay.ResumeLayout(false);
            this.pnTuNgay.ResumeLayout(false);
            this.pnVT1_3TuNgayDenNgay.ResumeLayout(false);
            this.pnKy.ResumeLayout(false);
            this.pnNam.ResumeLayout(false);
            this.pnQuy.ResumeLayout(false);
            this.pnThang.ResumeLayout(false);
            this.pnNgay.ResumeLayout(false);
            this.pnVT1_2NgayThangQuyNam.ResumeLayout(false);
            this.pnVT1_1CheckBox.ResumeLayout(false);
            this.pnMst.ResumeLayout(false);
            this.pnVT1.ResumeLayout(false);
            this.pnPhanTrenCho.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
