/*
 * Reads sheet settings from the form's shared XML node, then fills the period input controls with
 * defaults worked out from today's date and the period type code held in periodTypeValue.
 * SetDataFile copies the data file names, sheet names and the XML version into fields.
 * SetDefaultValues first runs LoadDefaultInfor, which writes month, quarter, year and date range
 * fields and then calls SetPeriodCustom. It then runs SetDefaultView, which pads the day and month
 * text and sets whether the from and to date boxes can be edited.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;

namespace HTKK
{
	public partial class frmHTKKPeriod : Form
	{
		private void SetDataFile()
		{
			try
			{
				// Loading the node's OuterXml into a fresh document makes GetElementsByTagName
				// search only that node's subtree.
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(frmHTKKPeriod.xmlNode.OuterXml);
				this.elemList = xmlDocument.GetElementsByTagName("Sheet");
				// The first Sheet element gives the main data file and header sheet name, and the
				// last one gives the other pair. With a single Sheet, both pairs come from it.
				// With none, the indexer yields null, and the NullReferenceException that follows
				// is logged, leaving the fields unchanged.
				XmlNode xmlNodes = this.elemList[0];
				this.strDataFileToKhaiChinh = (xmlNodes.Attributes["DataFile"] == null ? "" : xmlNodes.Attributes["DataFile"].Value);
				// VersionXML is read from the first Sheet's grandparent element, not from the
				// Sheet itself.
				this.strVersionXML = (xmlNodes.ParentNode.ParentNode.Attributes["VersionXML"] == null ? "" : xmlNodes.ParentNode.ParentNode.Attributes["VersionXML"].Value);
				this.strSheetNameHeader = (xmlNodes.Attributes["SheetName"] == null ? "" : xmlNodes.Attributes["SheetName"].Value);
				xmlNodes = this.elemList[this.elemList.Count - 1];
				this.strDataFileToKHBS = (xmlNodes.Attributes["DataFile"] == null ? "" : xmlNodes.Attributes["DataFile"].Value);
				this.strSheetNameKHBS = (xmlNodes.Attributes["SheetName"] == null ? "" : xmlNodes.Attributes["SheetName"].Value);
			}
			catch (Exception exception)
			{
				HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
			}
		}

		/// <summary>
		/// The order matters: the view step pads and enables fields that the load step has just
		/// filled.
		/// </summary>
		private void SetDefaultValues()
		{
			this.LoadDefaultInfor();
			this.SetDefaultView();
		}

		private void LoadDefaultInfor()
		{
			try
			{
				// The default day, month and year are saved in fields so that later branches can
				// derive offsets from one snapshot.
				this.defaultDay = DateTime.Now.Day;
				this.defaultMonth = DateTime.Now.Month;
				this.defaultYear = DateTime.Now.Year;
				int periodDay = this.defaultDay;
				int periodMonth = this.defaultMonth;
				int periodYear = this.defaultYear;
				if (frmHTKKPeriod.periodTypeValue.Equals("1"))
				{
					// Monthly type defaults to the month before the current one. For example,
					// January of year Y gives "12" and Y-1, and May gives "04".
					if (periodMonth == 1)
					{
						periodMonth = 12;
						periodYear--;
					}
					else
					{
						periodMonth--;
					}
					this.mskMonth.Text = periodMonth.ToString().PadLeft(2, '0');
					this.mskYear.Text = periodYear.ToString();
				}
				else if (frmHTKKPeriod.periodTypeValue.Equals("2"))
				{
					// The four ranges do not overlap, so exactly one branch runs. Months 10-12
					// select index 2, 7-9 index 1, 4-6 index 0, and 1-3 select index 3 with the
					// previous year. The same mapping is repeated for types "4", "10" and the
					// second branch of "11".
					if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
					{
						this.cbbQuy.SelectedIndex = 2;
						this.mskYear.Text = this.defaultYear.ToString();
					}
					if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
					{
						this.cbbQuy.SelectedIndex = 1;
						this.mskYear.Text = this.defaultYear.ToString();
					}
					if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
					{
						this.cbbQuy.SelectedIndex = 0;
						this.mskYear.Text = this.defaultYear.ToString();
					}
					if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
					{
						this.cbbQuy.SelectedIndex = 3;
						this.mskYear.Text = (this.defaultYear - 1).ToString();
					}
				}
				else if (frmHTKKPeriod.periodTypeValue.Equals("4"))
				{
					if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
					{
						this.cbbQuy.SelectedIndex = 2;
						this.mskYear.Text = this.defaultYear.ToString();
					}
					if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
					{
						this.cbbQuy.SelectedIndex = 1;
						this.mskYear.Text = this.defaultYear.ToString();
					}
					if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
					{
						this.cbbQuy.SelectedIndex = 0;
						this.mskYear.Text = this.defaultYear.ToString();
					}
					if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
					{
						this.cbbQuy.SelectedIndex = 3;
						this.mskYear.Text = (this.defaultYear - 1).ToString();
					}
				}
				else if (frmHTKKPeriod.periodTypeValue.Equals("3"))
				{
					// Type "3" defaults to the previous year, except when menuID is "63", which
					// keeps the current year.
					if (!frmHTKKPeriod.menuID.Equals("63"))
					{
						this.mskYear.Text = (this.defaultYear - 1).ToString();
					}
					else
					{
						this.mskYear.Text = this.defaultYear.ToString();
					}
				}
				else if (frmHTKKPeriod.periodTypeValue.Equals("6"))
				{
					int startDay = 1;
					int startMonth = 1;
					// The range starts on 1 January of the year before the one GetNamHienTai
					// returns. It ends one day before the same date twelve months later, so it
					// runs 01/01/P to 31/12/P.
					periodYear = DateUtils.GetNamHienTai(startDay, startMonth);
					periodYear--;
					DateTime dateTime = new DateTime(periodYear, startMonth, startDay);
					DateTime dateTime1 = dateTime.AddMonths(12);
					dateTime1 = dateTime1.AddDays(-1);
					this.mskYear.Text = periodYear.ToString();
					this.mskTuNgay.Text = dateTime.ToString("dd/MM/yyyy");
					this.mskDenNgay.Text = dateTime1.ToString("dd/MM/yyyy");
				}
				else if (frmHTKKPeriod.periodTypeValue.Equals("7"))
				{
					string ngayBatDauNamTaiChinh = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
					if (string.IsNullOrEmpty(ngayBatDauNamTaiChinh))
					{
						ngayBatDauNamTaiChinh = "01/01";
					}
					// Expects "dd/MM". Index 0 is the day and index 1 the month, so the
					// constructor below takes startMonth as the month. A non-numeric part throws here
					// and is rethrown after logging.
					string[] strArrays = ngayBatDauNamTaiChinh.Split(new char[] { '/' });
					int startDay = short.Parse(strArrays[0]);
					int startMonth = short.Parse(strArrays[1]);
					// With a stored start of "01/04" and P as the returned year minus one, the
					// range is 01/04/P to 31/03/P+1. This is 12 months from the start, less one
					// day.
					periodYear = DateUtils.GetNamHienTai(startDay, startMonth);
					periodYear--;
					DateTime dateTime2 = new DateTime(periodYear, startMonth, startDay);
					DateTime dateTime3 = dateTime2.AddMonths(12);
					dateTime3 = dateTime3.AddDays(-1);
					this.mskYear.Text = periodYear.ToString();
					this.mskTuNgay.Text = dateTime2.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture);
					this.mskDenNgay.Text = dateTime3.ToString("dd/MM/yyyy");
				}
				else if (frmHTKKPeriod.periodTypeValue.Equals("5"))
				{
					// Types "5" and "13" default to today's date. Type "14" is excluded by the
					// next branch, so it leaves the controls as they are.
					this.mskYear.Text = this.defaultYear.ToString();
					this.mskMonth.Text = this.defaultMonth.ToString().PadLeft(2, '0');
					this.mskDay.Text = this.defaultDay.ToString().PadLeft(2, '0');
				}
				else if (frmHTKKPeriod.periodTypeValue.Equals("13"))
				{
					this.mskYear.Text = this.defaultYear.ToString();
					this.mskMonth.Text = this.defaultMonth.ToString().PadLeft(2, '0');
					this.mskDay.Text = this.defaultDay.ToString().PadLeft(2, '0');
				}
				else if (!frmHTKKPeriod.periodTypeValue.Equals("14"))
				{
					if (frmHTKKPeriod.periodTypeValue.Equals("8"))
					{
						// Type "8" covers the whole previous year, from month 01 to month 12 of
						// that year.
						periodYear = this.defaultYear;
						periodYear--;
						this.mskYear.Text = periodYear.ToString();
						this.mskTuThang.Text = string.Concat("01/", periodYear.ToString());
						this.mskDenThang.Text = string.Concat("12/", periodYear.ToString());
					}
					else if (frmHTKKPeriod.periodTypeValue.Equals("9"))
					{
						this.mskYear.Text = (this.defaultYear - 1).ToString();
						this.txtLan.Text = "1";
					}
					else if (frmHTKKPeriod.periodTypeValue.Equals("10"))
					{
						if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
						{
							this.cbbQuy.SelectedIndex = 2;
							this.mskYear.Text = this.defaultYear.ToString();
						}
						if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
						{
							this.cbbQuy.SelectedIndex = 1;
							this.mskYear.Text = this.defaultYear.ToString();
						}
						if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
						{
							this.cbbQuy.SelectedIndex = 0;
							this.mskYear.Text = this.defaultYear.ToString();
						}
						if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
						{
							this.cbbQuy.SelectedIndex = 3;
							this.mskYear.Text = (this.defaultYear - 1).ToString();
						}
						// The quarter and year are parsed back from the controls just set. Text
						// that is not numeric throws, and the exception is logged and rethrown
						// below.
						int quy = int.Parse(this.cbbQuy.Text);
						int nam = int.Parse(this.mskYear.Text);
						DateTime ngayDauQuy = GeneralFunctions.GetNgayDauQuy(quy, nam, 1, 1);
						DateTime ngayCuoiQuy = GeneralFunctions.GetNgayCuoiQuy(quy, nam, 1, 1);
						// The month is padded to two digits and joined to the year with no
						// separator. For example, month 7 of year Y becomes "07" followed by Y.
						this.mskTuThang.Text = string.Concat(ngayDauQuy.Month.ToString().PadLeft(2, '0'), ngayDauQuy.Year.ToString());
						this.mskDenThang.Text = string.Concat(ngayCuoiQuy.Month.ToString().PadLeft(2, '0'), ngayCuoiQuy.Year.ToString());
					}
					else if (frmHTKKPeriod.periodTypeValue.Equals("11"))
					{
						// A missing ParentID attribute is treated as an empty string, so it takes
						// the calendar-quarter branch.
						string str = (WinSettings.xmlMenuNode.Attributes["ParentID"] == null ? "" : WinSettings.xmlMenuNode.Attributes["ParentID"].Value);
						if (str == "101_6")
						{
							string ngayBatDauNamTaiChinh1 = WinSettings.HTKKHeaderInfo.NgayBatDauNamTaiChinh;
							if (string.IsNullOrEmpty(ngayBatDauNamTaiChinh1))
							{
								ngayBatDauNamTaiChinh1 = "01/01";
							}
							char[] chrArray = new char[] { '/' };
							// Here the day and month are read with ConvertToInt and a fallback of
							// 0, unlike the short.Parse used for type "7", which throws on text
							// that is not numeric.
							int startMonth = ConvertHelpers.ConvertToInt(ngayBatDauNamTaiChinh1.Split(chrArray)[1], 0);
							int startDay = ConvertHelpers.ConvertToInt(ngayBatDauNamTaiChinh1.Split(chrArray)[0], 0);
							// The reference month is three months back. Any result of zero or less
							// becomes 12 and also lowers the defaultYear field, so January,
							// February and March all map to 12 of the previous year.
							int month = DateTime.Now.Month - 3;
							if (month <= 0)
							{
								month = 12;
								this.defaultYear--;
							}
							// Index 1 and defaultYear are only fallbacks. A non-empty list from
							// GetQuyByNamTC replaces them with its first entry (the quarter text)
							// and its second (the year).
							this.cbbQuy.SelectedIndex = 1;
							this.mskYear.Text = this.defaultYear.ToString();
							List<string> quyByNamTC = GeneralFunctions.GetQuyByNamTC(month, this.defaultYear, ngayBatDauNamTaiChinh1);
							if (quyByNamTC.Count > 0)
							{
								this.cbbQuy.Text = quyByNamTC[0];
								this.mskYear.Text = quyByNamTC[1];
							}
							int quy = int.Parse(this.cbbQuy.Text);
							int nam = int.Parse(this.mskYear.Text);
							// Unlike the other quarter branches, the quarter bounds here use the
							// stored fiscal-year start day and month instead of 1 January.
							DateTime ngayDauQuy1 = GeneralFunctions.GetNgayDauQuy(quy, nam, startDay, startMonth);
							DateTime ngayCuoiQuy1 = GeneralFunctions.GetNgayCuoiQuy(quy, nam, startDay, startMonth);
							this.mskTuNgay.Text = ngayDauQuy1.ToString("dd/MM/yyyy");
							this.mskDenNgay.Text = ngayCuoiQuy1.ToString("dd/MM/yyyy");
						}
						else
						{
							if (DateTime.Now.Month <= 12 && DateTime.Now.Month > 9)
							{
								this.cbbQuy.SelectedIndex = 2;
								this.mskYear.Text = this.defaultYear.ToString();
							}
							if (DateTime.Now.Month <= 9 && DateTime.Now.Month > 6)
							{
								this.cbbQuy.SelectedIndex = 1;
								this.mskYear.Text = this.defaultYear.ToString();
							}
							if (DateTime.Now.Month <= 6 && DateTime.Now.Month > 3)
							{
								this.cbbQuy.SelectedIndex = 0;
								this.mskYear.Text = this.defaultYear.ToString();
							}
							if (DateTime.Now.Month <= 3 && DateTime.Now.Month > 0)
							{
								this.cbbQuy.SelectedIndex = 3;
								this.mskYear.Text = (this.defaultYear - 1).ToString();
							}
							int quy = int.Parse(this.cbbQuy.Text);
							int nam = int.Parse(this.mskYear.Text);
							// For MenuID "13" with strKieuKy "7", the range comes from cbbKy
							// instead of the quarter. Index 1 runs from "01/07" to the last day of
							// December, and index 0 from "01/01" to the last day of June.
							// DaysInMonth supplies 31 and 30.
							if (WinSettings.MenuID == "13" && this.strKieuKy == "7")
							{
								if (this.cbbKy.SelectedIndex == 1)
								{
									this.mskTuNgay.Text = string.Concat("01/07", this.mskYear.Text);
									this.mskDenNgay.Text = string.Concat(DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), 12).ToString(), "/12/", this.mskYear.Text);
								}
								if (this.cbbKy.SelectedIndex == 0)
								{
									this.mskTuNgay.Text = string.Concat("01/01", this.mskYear.Text);
									this.mskDenNgay.Text = string.Concat(DateTime.DaysInMonth(ConvertHelpers.ConvertToInt(this.mskYear.Text, 0), 6).ToString(), "/06/", this.mskYear.Text);
								}
							}
							else
							{
								DateTime ngayDauQuy2 = GeneralFunctions.GetNgayDauQuy(quy, nam, 1, 1);
								DateTime ngayCuoiQuy2 = GeneralFunctions.GetNgayCuoiQuy(quy, nam, 1, 1);
								this.mskTuNgay.Text = ngayDauQuy2.ToString("dd/MM/yyyy");
								this.mskDenNgay.Text = ngayCuoiQuy2.ToString("dd/MM/yyyy");
							}
						}
					}
					else if (frmHTKKPeriod.periodTypeValue.Equals("12"))
					{
						this.mskYear.Text = this.defaultYear.ToString();
					}
				}
			}
			catch (Exception exception)
			{
				HTKKFile.Log(MethodBase.GetCurrentMethod().Name, exception);
				throw;
			}
			this.SetPeriodCustom();
		}

		private void SetDefaultView()
		{
			// PadLeft only adds a leading zero to short text, so "5" becomes "05" and "12" stays
			// as it is.
			this.mskDay.Text = this.mskDay.Text.PadLeft(2, '0');
			this.mskMonth.Text = this.mskMonth.Text.PadLeft(2, '0');
			// This only applies when menuID is "65" or "13" and both date boxes are visible. They
			// can be edited unless chkTKKy is both visible and checked, in which case they are
			// locked.
			if (frmHTKKPeriod.menuID == "65" || frmHTKKPeriod.menuID == "13")
			{
				if (this.mskTuNgay.Visible && this.mskDenNgay.Visible)
				{
					if (!this.chkTKKy.Visible || !this.chkTKKy.Checked)
					{
						this.mskTuNgay.Enabled = true;
						this.mskDenNgay.Enabled = true;
					}
					else
					{
						this.mskTuNgay.Enabled = false;
						this.mskDenNgay.Enabled = false;
					}
				}
			}
		}
	}
}
