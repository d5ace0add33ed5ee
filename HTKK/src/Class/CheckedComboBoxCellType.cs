using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using TAX.HTKK.Business;

namespace HTKK.Class
{
    /// <summary>
    /// Text cell drawn like a combo box that offers multi-selection through a checked-list
    /// dropdown. Selections are stored as ";"-joined text.
    /// </summary>
    public class CheckedComboBoxCellType : TextCellType
    {
        private ToolStripDropDown dropDown;
        private CheckedListBox clb;
        private string[] _Options;
        public string[] Options { get => _Options; set => _Options = value; }

        public CheckedComboBoxCellType()
        {
            Options = new string[0];
        }

        public override void PaintCell(Graphics g, Rectangle r, FarPoint.Win.Spread.Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Backgroud
            Color bgColor = isSelected ? SystemColors.Highlight : appearance.BackColor;
            using (SolidBrush bgBrush = new SolidBrush(bgColor))
            {
                g.FillRectangle(bgBrush, r);
            }

            // Text
            string text = (value != null) ? value.ToString() : "";

            // Text drawn by the comboboxes is usually slightly shifted down.
            Rectangle textRect = new Rectangle(r.Left + 2, r.Top + 2, r.Width - 20, r.Height - 4);

            using (StringFormat textFormat = new StringFormat())
            {
                textFormat.FormatFlags = 0;
                textFormat.Trimming = StringTrimming.None;
                textFormat.Alignment = StringAlignment.Near;
                textFormat.LineAlignment = StringAlignment.Near;
                using (SolidBrush textBrush = new SolidBrush(isSelected ? SystemColors.HighlightText : appearance.ForeColor))
                {
                    g.DrawString(text, appearance.Font, textBrush, textRect, textFormat);
                }
            }

            // Arrow is always black (no matter whether selected or not) and always shown at the right hand border.
            const int xOffset = 16;
            // The button takes the rightmost 16 px. The text rectangle stops 20 px short of the
            // right edge, so text does not run under it.
            Rectangle arrowRect = new Rectangle(r.Right - xOffset, r.Top, xOffset, r.Height);

            ControlPaint.DrawComboButton(g, arrowRect, ButtonState.Flat);

            // The ComboBox arrow is drawn above the ComboBox button. It consist of 3 points forming a triangle. 
            Point arrowCenter = new Point(arrowRect.Left + arrowRect.Width / 2, arrowRect.Top + arrowRect.Height / 2);
            // Downward triangle 8 px wide and 5 px tall around the button centre. For a centre of
            // (8,10) the points are (4,8), (12,8) and (8,13).
            Point[] arrowPointList = new Point[] {new Point(arrowCenter.X - 4, arrowCenter.Y - 2),
                                                      new Point(arrowCenter.X + 4, arrowCenter.Y - 2),
                                                      new Point(arrowCenter.X, arrowCenter.Y + 3)};

            g.FillPolygon(Brushes.Black, arrowPointList);
        }

        /// <summary>
        /// Shows the checklist under cell (row, col). The cell at (rowSelected, colSelected) holds
        /// stored codes; it is read to pre-check items and rewritten with codes on close. Options
        /// must hold the display texts.
        /// </summary>
        public void ShowMultiCheckDropdown(FarPoint.Win.Spread.SheetView sheet, int row, int col,string controlType,int rowSelected,int colSelected)
        {
            var cellRect = sheet.FpSpread.GetCellRectangle(0, 0, row, col);

            // 1. Tạo CheckedListBox
            clb = new CheckedListBox()
            {
                CheckOnClick = true,
                BorderStyle = BorderStyle.None
            };
            if (Options != null && Options.Length > 0)
                clb.Items.AddRange(Options);
            string result = "";
            string seledText = sheet.Cells[rowSelected, colSelected].Text;
            // A lone ";" is treated as no selection.
            if (seledText == ";")
                seledText = "";

            if (!string.IsNullOrEmpty(seledText))
            {
                //nếu ko phải dữ liệu cũ kiểu KH_DOL3.2018 thì thực hiện
                string keyDic = controlType + "_" + col;
                // Codes are mapped to texts only when a dictionary exists for the key
                // controlType_col, such as "X_3". Without one, result stays empty and nothing is
                // pre-checked.
                if (GeneralFunctions.dicDms.Keys.Contains(keyDic))
                {
                    //Đây là từ điển chưa các cặp value text được tạo ra từ file DMKDL để hiển thị trong dropdownlist của người dùng. Quan hệ 1 - 1  value - text
                    System.Collections.Generic.Dictionary<string, string> dic = GeneralFunctions.dicDms[keyDic];
                    string[] dicValue = seledText.Split(new[] { ";" }, StringSplitOptions.None);
                    //Khai báo 1 ô kiểu text thường
                    string cellValue = "";
                    foreach (var ma in dicValue)
                    {
                        if (!string.IsNullOrEmpty(ma))
                        {
                            // Chuyển đổi để lấy text
                            KeyValuePair<string, string> ten = dic.FirstOrDefault(x => x.Key == ma);
                            cellValue = cellValue + ten.Value + ";";
                        }
                    }
                    //Thành lập giá trị mới cho node 
                    if (cellValue.Length > 1) cellValue = cellValue.Substring(0, cellValue.Length - 1);

                    //Gán giá trị cuối cùng vào textbox
                    result = cellValue;
                }

                string[] arrSeledeted = result.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string txt in arrSeledeted)
                {
                    // Matching is by exact item text after trimming.
                    int index = clb.Items.IndexOf(txt.Trim());
                    if (index >= 0) clb.SetItemChecked(index, true);
                }
            }

            // Lưu kết quả vào biến local
            string updatedResult = result;

            // Gắn event check
            Action updateResult = () =>
            {
                updatedResult = string.Join(";", clb.CheckedItems.Cast<string>().ToArray());

                // The cell becomes a multiline, wrapping text cell capped at 1000 characters.
                TextCellType cellType = sheet.Cells[row, col].CellType as TextCellType ?? new TextCellType();
                cellType.Multiline = true;
                cellType.WordWrap = true;
                cellType.MaxLength = 1000;
                sheet.Cells[row, col].CellType = cellType;

                // Gán Value
                sheet.Cells[row, col].Value = updatedResult;

                // AutoResize chuẩn
                AutoResizeRow(sheet, row, col);
            };
            // ItemCheck fires before the checked state changes. BeginInvoke defers the read until
            // CheckedItems reflects the click.
            clb.ItemCheck += (s, e) => { clb.BeginInvoke(updateResult); };

            // 2. Auto tính width đủ nhìn
            int maxWidth = 0;
            using (Graphics g = clb.CreateGraphics())
            {
                foreach (var o in clb.Items)
                {
                    SizeF size = g.MeasureString(o.ToString(), clb.Font);
                    // Width is the widest measured item plus 70 px. With no Options, the width
                    // stays 0.
                    maxWidth = Math.Max(maxWidth, (int)size.Width + 70);
                }
            }
            clb.Width = maxWidth;

            // 3. Host control vào dropdown
            var host = new ToolStripControlHost(clb)
            {
                AutoSize = false,
                Size = new Size(maxWidth, 150)
            };
            dropDown = new ToolStripDropDown()
            {
                Padding = Padding.Empty,
                AutoClose = true
            };
            dropDown.Items.Clear();
            dropDown.Items.Add(host);

            // DÙNG Closing event thay vì Closed
            dropDown.Closing += (s2, e2) =>
            {
                TextCellType cellType = sheet.Cells[row, col].CellType as TextCellType ?? new TextCellType();
                cellType.Multiline = true;
                cellType.WordWrap = true;
                cellType.MaxLength = 1000;
                sheet.Cells[row, col].CellType = cellType;

                // Gán Value
                sheet.Cells[row, col].Value = updatedResult;

                // AutoResize chuẩn
                AutoResizeRow(sheet, row, col);

                // Ép FarPoint dừng cell editing để không overwrite
                sheet.FpSpread.StopCellEditing();

                // On close, the display texts are mapped back to codes, written to the stored
                // cell, and reported through CellChange with row and column shifted by one.
                string keyDic = controlType + "_" + col;
                if (GeneralFunctions.dicDms.Keys.Contains(keyDic))
                {
                    //Đây là từ điển chưa các cặp value text được tạo ra từ file DMKDL để hiển thị trong dropdownlist của người dùng. Quan hệ 1 - 1  value - text
                    System.Collections.Generic.Dictionary<string, string> dic = GeneralFunctions.dicDms[keyDic];
                    string[] dicText = updatedResult.Split(new[] { ";" }, StringSplitOptions.None);
                    //Khai báo 1 ô kiểu text thường
                    string cellText = "";
                    foreach (var ten in dicText)
                    {
                        if (!string.IsNullOrEmpty(ten))
                        {
                            // Chuyển đổi để lấy giá trị 
                            KeyValuePair<string, string> ma = dic.FirstOrDefault(x => x.Value == ten);
                            cellText = cellText + ma.Key + ";";
                        }
                    }

                    //Thành lập giá trị mới cho node 
                    if (cellText.Length > 1) cellText = cellText.Substring(0, cellText.Length - 1);


                    sheet.Cells[rowSelected, colSelected].Value = cellText;

                    //Đẩy lên Store
                    WinDoWorkEvent.CellChange(sheet.FpSpread, sheet.FpSpread.ActiveSheetIndex, row+1,col+1);
                }
            };

            // 4. Show Dropdown đúng chỗ dưới cell
            Point loc = sheet.FpSpread.PointToScreen(new Point(cellRect.Left, cellRect.Bottom));
            dropDown.Show(loc);
        }

        /// <summary>
        /// Grows the row to fit wrapped text: lines = ceil(measured height / (font height + 2)),
        /// and the height is at least 17. With font height 13 and text measuring 40 high, that is 3
        /// lines and 45 px. Measuring uses SystemFonts.DefaultFont, not the cell font.
        /// </summary>
        private void AutoResizeRow(FarPoint.Win.Spread.SheetView sheet, int row, int col)
        {
            string text = sheet.Cells[row, col].Text;
            if (string.IsNullOrEmpty(text)) return;

            Font font = SystemFonts.DefaultFont;

            Rectangle cellRect = sheet.FpSpread.GetCellRectangle(0, 0, row, col);
            // Measures against 6 px less than the cell width.
            int width = cellRect.Width - 6;

            using (Graphics g = sheet.FpSpread.CreateGraphics())
            {
                SizeF textSize = g.MeasureString(text, font, width);
                float lineHeight = font.Height + 2;
                int lines = (int)Math.Ceiling(textSize.Height / lineHeight);

                sheet.Rows[row].Height = Math.Max(17, lines * lineHeight);
            }
        }
    }
}
