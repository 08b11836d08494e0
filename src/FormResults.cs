/*
 * Shows a weight profile's records in three tabs: a chart, a newest-first list with differences
 * and extremes, and a grid with one row per week and one cell per weekday. Each load reads the
 * profile file named by the settings. It fills both lists from that one read and rebuilds the
 * chart data, which the paint handler then draws. The paint handler takes its orientation and
 * period from the View menu checks that ResetMenu sets. Static session fields carry the
 * orientation, the period and the custom date range from one form instance to the next. New, Edit
 * and Delete open a modal entry form and reload everything when it returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MyWeight
{
    /// <summary>
    /// Tab pages are added in the order chart, standard list, weeks list, so the SelectedIndex
    /// tests below read 0, 1 and 2 as those pages.
    /// </summary>
    public class FormResults : FormBase
    {
        #region Private fields

        private MenuItem menuItemBack;
        private MenuItem menuItemMenu;
        private MenuItem menuItemNew;
        private MenuItem menuItemEdit;
        private MenuItem menuItemDelete;
        private MenuItem menuItemSep1;
        private MenuItem menuItemView;
        private MenuItem menuItemNormal;
        private MenuItem menuItemTurnedRight;
        private MenuItem menuItemSep2;
        private MenuItem menuItemAll;
        private MenuItem menuItemYear;
        private MenuItem menuItemMonth;
        private MenuItem menuItemWeek;
        private MenuItem menuItemCustom;

        private ColumnHeader columnHeaderDate;
        private ColumnHeader columnHeaderHeight;
        private ColumnHeader columnHeaderWeight;
        private ColumnHeader columnHeaderLastDiff;
        private ColumnHeader columnHeaderTotDiff;
        private ColumnHeader columnHeaderInfo;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;

        /// <summary>
        /// Orientation is 1 for normal and 2 for turned right. Period is 1 all, 2 year, 3 month, 4
        /// week and 5 custom. Because these fields are static, they outlive one form and seed the
        /// next form's menu checks and date pickers.
        /// </summary>
        public static int SessionOrientation;
        public static int SessionPeriod;
        public static DateTime SessionDateFrom;
        public static DateTime SessionDateTo;

        private TabControl tabControl;
        private TabPage tabPageStandard;
        private ListView listViewStandardResults;
        private TabPage tabPageWeeks;
        private TabPage tabPageChart;
        private ListView listViewWeeksResults;
        private Panel panelBack;
        private Panel panelDatesRange;
        private Label label2;
        private Label label1;
        private DateTimePicker dtDateTo;
        private DateTimePicker dtDateFrom;
        private PictureBox pbChart;
        private Panel panel1;

        /// <summary>
        /// Supplies the profile file name for every read of the data file. It is set in the
        /// constructor and first used when Load runs.
        /// </summary>
        private Settings _Settings = null;
        /// <summary>
        /// Replaced on each LoadResultsLists and dereferenced by every chart paint, so the paint
        /// draws whatever the latest load built.
        /// </summary>
        private ChartDataCollection _ChartDataCollection = null;

        private System.ComponentModel.IContainer components = null;

        #endregion Private fields

        #region Public methods

        /// <summary>
        /// Defaults for the first form in the process: normal orientation, the month period, and a
        /// custom range that runs from one month before today up to today, both at midnight.
        /// </summary>
        static FormResults()
        {
            SessionOrientation = 1;
            SessionPeriod = 3;
            SessionDateFrom = DateTime.Now.Date.AddMonths(-1);
            SessionDateTo = DateTime.Now.Date;
        }

        /// <summary>
        /// The designer controls must exist before columns can be attached to their list views. The
        /// settings are only stored here and are first used when Load reads the data file.
        /// </summary>
        public FormResults(Settings settings)
            : base()
        {
            InitializeComponent();
            ListViewColumnsCreation();
            RefreshResourcesLocale();

            _Settings = settings;
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Builds the menu only when the base supplies a menu handle. The top level holds Back and
        /// a Menu submenu with New, Edit, Delete, a separator and View. View holds the two
        /// orientations, a separator and the five periods. ResetMenu sets the Checked flags of
        /// those View entries, and GetOrientation and GetPeriod read them.
        /// </summary>
        protected override void LoadMainMenuStructure()
        {
            if (MainMenuHandle != null)
            {
                this.menuItemBack = new System.Windows.Forms.MenuItem();
                this.menuItemMenu = new System.Windows.Forms.MenuItem();
                this.menuItemNew = new System.Windows.Forms.MenuItem();
                this.menuItemEdit = new System.Windows.Forms.MenuItem();
                this.menuItemDelete = new System.Windows.Forms.MenuItem();
                this.menuItemSep1 = new System.Windows.Forms.MenuItem();
                this.menuItemView = new System.Windows.Forms.MenuItem();
                this.menuItemNormal = new System.Windows.Forms.MenuItem();
                this.menuItemTurnedRight = new System.Windows.Forms.MenuItem();
                this.menuItemSep2 = new System.Windows.Forms.MenuItem();
                this.menuItemAll = new System.Windows.Forms.MenuItem();
                this.menuItemYear = new System.Windows.Forms.MenuItem();
                this.menuItemMonth = new System.Windows.Forms.MenuItem();
                this.menuItemWeek = new System.Windows.Forms.MenuItem();
                this.menuItemCustom = new System.Windows.Forms.MenuItem();

                this.MainMenuHandle.MenuItems.Add(this.menuItemBack);
                this.MainMenuHandle.MenuItems.Add(this.menuItemMenu);

                this.menuItemBack.Text = MyWeight.Properties.Resources.GeneralMenuBack;
                this.menuItemBack.Click += new System.EventHandler(this.menuItemBack_Click);

                this.menuItemMenu.MenuItems.Add(this.menuItemNew);
                this.menuItemMenu.MenuItems.Add(this.menuItemEdit);
                this.menuItemMenu.MenuItems.Add(this.menuItemDelete);
                this.menuItemMenu.MenuItems.Add(this.menuItemSep1);
                this.menuItemMenu.MenuItems.Add(this.menuItemView);
                this.menuItemMenu.Text = MyWeight.Properties.Resources.GeneralMenuMenu;

                this.menuItemNew.Text = MyWeight.Properties.Resources.FormResultsMenuNew;
                this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
                this.menuItemEdit.Text = MyWeight.Properties.Resources.FormResultsMenuEdit;
                this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
                this.menuItemDelete.Text = MyWeight.Properties.Resources.GeneralMenuDelete;
                this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);                
                // In Windows Forms menus, an item whose text is a single hyphen is drawn as a
                // separator line.
                this.menuItemSep1.Text = "-";

                this.menuItemView.MenuItems.Add(this.menuItemNormal);
                this.menuItemView.MenuItems.Add(this.menuItemTurnedRight);
                this.menuItemView.MenuItems.Add(this.menuItemSep2);
                this.menuItemView.MenuItems.Add(this.menuItemAll);
                this.menuItemView.MenuItems.Add(this.menuItemYear);
                this.menuItemView.MenuItems.Add(this.menuItemMonth);
                this.menuItemView.MenuItems.Add(this.menuItemWeek);
                this.menuItemView.MenuItems.Add(this.menuItemCustom);
                this.menuItemView.Text = MyWeight.Properties.Resources.FormResultsMenuView;

                this.menuItemNormal.Text = MyWeight.Properties.Resources.FormResultsMenuNormal;
                this.menuItemNormal.Click += new System.EventHandler(this.menuItemNormal_Click);
                this.menuItemTurnedRight.Text = MyWeight.Properties.Resources.FormResultsMenuTurnedRight;
                this.menuItemTurnedRight.Click += new System.EventHandler(this.menuItemTurnedRight_Click);
                this.menuItemSep2.Text = "-";
                this.menuItemAll.Text = MyWeight.Properties.Resources.FormResultsMenuAll;
                this.menuItemAll.Click += new System.EventHandler(this.menuItemAll_Click);
                this.menuItemYear.Text = MyWeight.Properties.Resources.FormResultsMenuYear;
                this.menuItemYear.Click += new System.EventHandler(this.menuItemYear_Click);
                this.menuItemMonth.Text = MyWeight.Properties.Resources.FormResultsMenuMonth;
                this.menuItemMonth.Click += new System.EventHandler(this.menuItemMonth_Click);
                this.menuItemWeek.Text = MyWeight.Properties.Resources.FormResultsMenuWeek;
                this.menuItemWeek.Click += new System.EventHandler(this.menuItemWeek_Click);
                this.menuItemCustom.Text = MyWeight.Properties.Resources.FormResultsMenuCustom;
                this.menuItemCustom.Click += new System.EventHandler(this.menuItemCustom_Click);
            }
        }

        /// <summary>
        /// Disposes the designer components container only on an explicit dispose, then lets the
        /// base form release itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected methods

        #region Private methods

        private void menuItemBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void menuItemNew_Click(object sender, EventArgs e)
        {
            GoToNewResult();
        }

        private void menuItemEdit_Click(object sender, EventArgs e)
        {
            GoToEditResult();
        }

        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            GoToDeleteResult();
        }

        /// <summary>
        /// Orientation clicks keep the current period, and period clicks keep the current
        /// orientation. Each click then forces a repaint, because the paint handler reads the menu
        /// checks that ResetMenu has just changed.
        /// </summary>
        private void menuItemNormal_Click(object sender, EventArgs e)
        {
            ResetMenu(1, GetPeriod());
            pbChart.Refresh();
        }

        private void menuItemTurnedRight_Click(object sender, EventArgs e)
        {
            ResetMenu(2, GetPeriod());
            pbChart.Refresh();
        }

        private void menuItemAll_Click(object sender, EventArgs e)
        {
            ResetMenu(GetOrientation(), 1);
            pbChart.Refresh();
        }

        private void menuItemYear_Click(object sender, EventArgs e)
        {
            ResetMenu(GetOrientation(), 2);
            pbChart.Refresh();
        }

        private void menuItemMonth_Click(object sender, EventArgs e)
        {
            ResetMenu(GetOrientation(), 3);
            pbChart.Refresh();
        }

        private void menuItemWeek_Click(object sender, EventArgs e)
        {
            ResetMenu(GetOrientation(), 4);
            pbChart.Refresh();
        }

        /// <summary>
        /// Choosing custom also makes ResetMenu show the date range panel. The range itself is read
        /// from the pickers at paint time.
        /// </summary>
        private void menuItemCustom_Click(object sender, EventArgs e)
        {
            ResetMenu(GetOrientation(), 5);
            pbChart.Refresh();
        }

        /// <summary>
        /// Column widths are in design pixels and are then scaled by the base form's scale factor.
        /// The order in which headers are added fixes the subitem order that the two loaders must
        /// fill. Layout is suspended while both lists are set up.
        /// </summary>
        private void ListViewColumnsCreation()
        {
            SuspendLayout();

            columnHeaderDate = new System.Windows.Forms.ColumnHeader();
            columnHeaderDate.Width = 72;
            columnHeaderDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            columnHeaderDate.Text = MyWeight.Properties.Resources.FormResultsCHDate;
            columnHeaderHeight = new System.Windows.Forms.ColumnHeader();
            columnHeaderHeight.Width = 51;
            columnHeaderHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            columnHeaderHeight.Text = MyWeight.Properties.Resources.FormResultsCHHeight;
            columnHeaderWeight = new System.Windows.Forms.ColumnHeader();
            columnHeaderWeight.Width = 61;
            columnHeaderWeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            columnHeaderWeight.Text = MyWeight.Properties.Resources.FormResultsCHWeight;
            columnHeaderLastDiff = new System.Windows.Forms.ColumnHeader();
            columnHeaderLastDiff.Width = 61;
            columnHeaderLastDiff.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeaderLastDiff.Text = MyWeight.Properties.Resources.FormResultsCHLastDiff;
            columnHeaderTotDiff = new System.Windows.Forms.ColumnHeader();
            columnHeaderTotDiff.Width = 81;
            columnHeaderTotDiff.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            columnHeaderTotDiff.Text = MyWeight.Properties.Resources.FormResultsCHTotDiff;
            columnHeaderInfo = new System.Windows.Forms.ColumnHeader();
            columnHeaderInfo.Width = 45;
            columnHeaderInfo.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            columnHeaderInfo.Text = MyWeight.Properties.Resources.FormResultsCHInfo;

            listViewStandardResults.Columns.Add(this.columnHeaderDate);
            listViewStandardResults.Columns.Add(this.columnHeaderHeight);
            listViewStandardResults.Columns.Add(this.columnHeaderWeight);
            listViewStandardResults.Columns.Add(this.columnHeaderLastDiff);
            listViewStandardResults.Columns.Add(this.columnHeaderTotDiff);
            listViewStandardResults.Columns.Add(this.columnHeaderInfo);

            listViewStandardResults.Scale(this._ScaleFactor);

            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader1.Width = 72;
            columnHeader1.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            columnHeader1.Text = MyWeight.Properties.Resources.FormResultsCH1;
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            columnHeader2.Width = 61;
            columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader2.Text = MyWeight.Properties.Resources.FormResultsCH2;
            columnHeader3 = new System.Windows.Forms.ColumnHeader();
            columnHeader3.Width = 61;
            columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader3.Text = MyWeight.Properties.Resources.FormResultsCH3;
            columnHeader4 = new System.Windows.Forms.ColumnHeader();
            columnHeader4.Width = 61;
            columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader4.Text = MyWeight.Properties.Resources.FormResultsCH4;
            columnHeader5 = new System.Windows.Forms.ColumnHeader();
            columnHeader5.Width = 61;
            columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader5.Text = MyWeight.Properties.Resources.FormResultsCH5;
            columnHeader6 = new System.Windows.Forms.ColumnHeader();
            columnHeader6.Width = 61;
            columnHeader6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader6.Text = MyWeight.Properties.Resources.FormResultsCH6;
            columnHeader7 = new System.Windows.Forms.ColumnHeader();
            columnHeader7.Width = 61;
            columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader7.Text = MyWeight.Properties.Resources.FormResultsCH7;
            columnHeader8 = new System.Windows.Forms.ColumnHeader();
            columnHeader8.Width = 61;
            columnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader8.Text = MyWeight.Properties.Resources.FormResultsCH8;

            listViewWeeksResults.Columns.Add(this.columnHeader1);
            listViewWeeksResults.Columns.Add(this.columnHeader2);
            listViewWeeksResults.Columns.Add(this.columnHeader3);
            listViewWeeksResults.Columns.Add(this.columnHeader4);
            listViewWeeksResults.Columns.Add(this.columnHeader5);
            listViewWeeksResults.Columns.Add(this.columnHeader6);
            listViewWeeksResults.Columns.Add(this.columnHeader7);
            listViewWeeksResults.Columns.Add(this.columnHeader8);

            listViewWeeksResults.Scale(this._ScaleFactor);

            ResumeLayout(false);
        }

        /// <summary>
        /// The pickers are seeded from the session before the lists load, so a custom period
        /// redraws the range that was last used.
        /// </summary>
        private void FormResults_Load(object sender, EventArgs e)
        {
            dtDateFrom.Value = FormResults.SessionDateFrom;
            dtDateTo.Value = FormResults.SessionDateTo;

            LoadResultsLists();

            // This restores the menu checks from the session values. The chart paint reads those
            // checks back through GetOrientation and GetPeriod.
            ResetMenu(FormResults.SessionOrientation, FormResults.SessionPeriod);
        }

        /// <summary>
        /// Reads the profile file once and passes the same data to both list loaders and the chart
        /// builder, so all three tabs show one snapshot. Runs on load and after each successful
        /// add, edit or delete.
        /// </summary>
        private void LoadResultsLists()
        {
            DataFile df = new DataFile(_Settings.LastProfileFileName);
            df.ReadFile();

            LoadStandardResultsList(df);
            LoadWeeksResultsList(df);
            GenerateChart(df);
        }

        /// <summary>
        /// Rows appear newest first: the loop walks the records in file order and inserts each row
        /// at index 0.
        /// </summary>
        private void LoadStandardResultsList(DataFile df)
        {
            listViewStandardResults.BeginUpdate();
            listViewStandardResults.Items.Clear();

            double smallest = 0;
            double heaviest = 0;

            // Extremes are seeded from the first record. With no record they stay 0.
            if (df.Records.Count > 0)
            {
                smallest = Math.Round(df.Records[0].WeightInUnits(df.Profile.Units), 1);
                heaviest = Math.Round(df.Records[0].WeightInUnits(df.Profile.Units), 1);
            }

            // Extremes compare weights rounded to one decimal. Two records of 79.94 and 79.91 both
            // round to 79.9, so both are marked as the lightest.
            for (int i = 0; i < df.Records.Count; i++)
            {
                if (Math.Round(df.Records[i].WeightInUnits(df.Profile.Units), 1) < smallest) smallest = Math.Round(df.Records[i].WeightInUnits(df.Profile.Units), 1);
                if (Math.Round(df.Records[i].WeightInUnits(df.Profile.Units), 1) > heaviest) heaviest = Math.Round(df.Records[i].WeightInUnits(df.Profile.Units), 1);
            }

            // The value -1 means no earlier record exists yet, so the first record in file order
            // gets an empty difference cell.
            float prevWeight = -1;

            for (int i = 0; i < df.Records.Count; i++)
            {
                ListViewItem item = new ListViewItem();

                string minmaxmark = "";
                // With a single record no mark is set. When every record rounds to the same
                // weight, the second test runs after the first and overwrites its blue colour and
                // "(-)" mark, so the row ends up red with "(+)".
                if (df.Records.Count > 1)
                {
                    if (Math.Round(df.Records[i].WeightInUnits(df.Profile.Units), 1) == smallest)
                    {
                        item.ForeColor = System.Drawing.Color.Blue;
                        minmaxmark = "(-) ";
                    }

                    if (Math.Round(df.Records[i].WeightInUnits(df.Profile.Units), 1) == heaviest)
                    {
                        item.ForeColor = System.Drawing.Color.Red;
                        minmaxmark = "(+) ";
                    }
                }

                item.Text = df.Records[i].Date.ToString("yyyy-MM-dd");
                item.SubItems.Add(df.Records[i].HeightInUnits(df.Profile.Units).ToString("0.0"));

                item.SubItems.Add(df.Records[i].WeightInUnits(df.Profile.Units).ToString("0.0"));
                // The difference is taken against the previous record in file order, which is the
                // row shown just below this one. A weight of 80.4 after 81.0 gives -0.6.
                if (prevWeight != -1)
                    item.SubItems.Add((df.Records[i].WeightInUnits(df.Profile.Units) - prevWeight).ToString("0.0"));
                else
                    item.SubItems.Add("");

                // Both distances subtract the rounded extremes from the unrounded weight. A weight
                // of 80.4 with a smallest of 78.0 and a heaviest of 82.5 shows "2.4/-2.1".
                item.SubItems.Add((df.Records[i].WeightInUnits(df.Profile.Units) - smallest).ToString("0.0") + "/" + (df.Records[i].WeightInUnits(df.Profile.Units) - heaviest).ToString("0.0"));

                item.SubItems.Add(minmaxmark + df.Records[i].Info);

                // Inserting at the top reverses file order on screen, while prevWeight still
                // follows file order.
                listViewStandardResults.Items.Insert(0, item);

                prevWeight = df.Records[i].WeightInUnits(df.Profile.Units);
            }

            listViewStandardResults.EndUpdate();
        }

        /// <summary>
        /// Groups records into weeks that start on Monday, with one row per week and a cell per
        /// weekday, and drops any week that has no weight.
        /// </summary>
        private void LoadWeeksResultsList(DataFile df)
        {
            List<WeeksResultsItem> list = new List<WeeksResultsItem>();

            if (df.Records.Count > 0)
            {
                // DayOfWeek counts Sunday as 0, so a Sunday is moved back six days instead of
                // using 1 minus its day number. A Wednesday (3) moves by 1 - 3 = -2 to its Monday.
                // A Sunday would otherwise move forward one day into the next week.
                DateTime firstMonday = df.Records[0].Date;

                if (firstMonday.DayOfWeek == DayOfWeek.Sunday)
                    firstMonday = firstMonday.AddDays(-6);
                else
                    firstMonday = firstMonday.AddDays(1 - (int)firstMonday.DayOfWeek);

                // The last Monday is found the same way from the last record. The loop below makes
                // one bucket for every week between the two Mondays, including weeks with no
                // record.
                DateTime lastMonday = df.Records[df.Records.Count - 1].Date;

                if (lastMonday.DayOfWeek == DayOfWeek.Sunday)
                    lastMonday = lastMonday.AddDays(-6);
                else
                    lastMonday = lastMonday.AddDays(1 - (int)lastMonday.DayOfWeek);

                DateTime tempDate = firstMonday;

                while (tempDate <= lastMonday)
                {
                    list.Add(new WeeksResultsItem(tempDate));

                    tempDate = tempDate.AddDays(7);
                }

                // Each record goes into the first week whose span, from its Monday up to the next
                // Monday, holds the record's date, and then into that week's weekday slot. A later
                // record on the same weekday of the same week overwrites the earlier one.
                foreach (WeightRecordItem wri in df.Records)
                {
                    int inList = -1;

                    for (int i = 0; i < list.Count; i++)
                    {
                        if (wri.Date >= list[i].Date && wri.Date < list[i].Date.AddDays(7))
                        {
                            inList = i;
                            break;
                        }
                    }

                    switch (wri.Date.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            list[inList].WeightMon = wri.WeightInUnits(df.Profile.Units);
                            break;
                        case DayOfWeek.Tuesday:
                            list[inList].WeightTue = wri.WeightInUnits(df.Profile.Units);
                            break;
                        case DayOfWeek.Wednesday:
                            list[inList].WeightWed = wri.WeightInUnits(df.Profile.Units);
                            break;
                        case DayOfWeek.Thursday:
                            list[inList].WeightThu = wri.WeightInUnits(df.Profile.Units);
                            break;
                        case DayOfWeek.Friday:
                            list[inList].WeightFri = wri.WeightInUnits(df.Profile.Units);
                            break;
                        case DayOfWeek.Saturday:
                            list[inList].WeightSat = wri.WeightInUnits(df.Profile.Units);
                            break;
                        case DayOfWeek.Sunday:
                            list[inList].WeightSun = wri.WeightInUnits(df.Profile.Units);
                            break;
                    }
                }
            }

            // A week whose seven slots are all still zero had no record and is removed. Stepping i
            // back makes the loop check the week that shifts into the freed index instead of
            // skipping it.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].WeightMon == 0 && list[i].WeightTue == 0 && list[i].WeightWed == 0 && list[i].WeightThu == 0 && list[i].WeightFri == 0 && list[i].WeightSat == 0 && list[i].WeightSun == 0)
                {
                    list.RemoveAt(i);
                    i--;
                }
            }

            listViewWeeksResults.BeginUpdate();
            listViewWeeksResults.Items.Clear();

            foreach (WeeksResultsItem ri in list)
            {
                ListViewItem item = new ListViewItem();

                item.Text = ri.Date.ToString("yyyy-MM-dd");
                // Only positive weights are printed, so days without a record stay blank instead
                // of showing 0.0.
                item.SubItems.Add(ri.WeightMon > 0 ? ri.WeightMon.ToString("0.0") : "");
                item.SubItems.Add(ri.WeightTue > 0 ? ri.WeightTue.ToString("0.0") : "");
                item.SubItems.Add(ri.WeightWed > 0 ? ri.WeightWed.ToString("0.0") : "");
                item.SubItems.Add(ri.WeightThu > 0 ? ri.WeightThu.ToString("0.0") : "");
                item.SubItems.Add(ri.WeightFri > 0 ? ri.WeightFri.ToString("0.0") : "");
                item.SubItems.Add(ri.WeightSat > 0 ? ri.WeightSat.ToString("0.0") : "");
                item.SubItems.Add(ri.WeightSun > 0 ? ri.WeightSun.ToString("0.0") : "");

                listViewWeeksResults.Items.Add(item);
            }

            listViewWeeksResults.EndUpdate();
        }

        /// <summary>
        /// Sends a new, empty record to the entry form in new-weight mode, with the base form's
        /// begin and end calls around the modal dialog. The lists reload only when the dialog
        /// returns OK, so cancelling leaves the tabs unchanged.
        /// </summary>
        private void GoToNewResult()
        {
            WeightRecordItem recordItem = new WeightRecordItem();

            FormSingleValue form = new FormSingleValue(FormSingleValue.EMode.NewWeight, recordItem, _Settings);

            ChildShowDialogBegin();

            bool success = form.ShowDialog() == DialogResult.OK;

            ChildShowDialogEnd(form);

            if (success)
            {
                LoadResultsLists();
            }
        }

        /// <summary>
        /// Acts only when a row is selected in the standard list. The row's first cell holds the
        /// yyyy-MM-dd date, which is parsed back to find the record in a new read of the data file,
        /// so the date column serves as the row's key.
        /// </summary>
        private void GoToEditResult()
        {
            if (listViewStandardResults.SelectedIndices.Count > 0)
            {
                string selectedDate = listViewStandardResults.Items[listViewStandardResults.SelectedIndices[0]].Text;

                DataFile df = new DataFile(_Settings.LastProfileFileName);
                df.ReadFile();

                WeightRecordItem recordItem = new WeightRecordItem(df.FindRecordByDate(DateTime.Parse(selectedDate)));

                FormSingleValue form = new FormSingleValue(FormSingleValue.EMode.EditWeight, recordItem, _Settings);

                ChildShowDialogBegin();

                bool success = form.ShowDialog() == DialogResult.OK;

                ChildShowDialogEnd(form);

                if (success)
                {
                    LoadResultsLists();
                }
            }
        }

        /// <summary>
        /// Uses the same date lookup as editing, but opens the entry form in delete mode. The lists
        /// reload only when it returns OK.
        /// </summary>
        private void GoToDeleteResult()
        {
            if (listViewStandardResults.SelectedIndices.Count > 0)
            {
                string selectedDate = listViewStandardResults.Items[listViewStandardResults.SelectedIndices[0]].Text;

                DataFile df = new DataFile(_Settings.LastProfileFileName);
                df.ReadFile();

                WeightRecordItem recordItem = new WeightRecordItem(df.FindRecordByDate(DateTime.Parse(selectedDate)));

                FormSingleValue form = new FormSingleValue(FormSingleValue.EMode.DeleteWeight, recordItem,_Settings);

                ChildShowDialogBegin();

                bool success = form.ShowDialog() == DialogResult.OK;

                ChildShowDialogEnd(form);

                if (success)
                {
                    LoadResultsLists();
                }
            }
        }

        /// <summary>
        /// Switching tabs changes which menu entries are enabled, so the menu is reset while
        /// keeping its current orientation and period.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetMenu(GetOrientation(), GetPeriod());
        }

        /// <summary>
        /// Stores the choice in the session fields first, then derives all menu state from the tab
        /// index and the two numbers. A value outside the known range leaves its group unchecked;
        /// GetOrientation then reads that as 2 and GetPeriod reads it as 5.
        /// </summary>
        private void ResetMenu(int orientation, int period)
        {
            FormResults.SessionOrientation = orientation;
            FormResults.SessionPeriod = period;

            // New, Edit and Delete work on the selected row of the standard list, so they are
            // enabled only on tab 1. View affects only the chart, so it is enabled only on tab 0.
            menuItemNew.Enabled = tabControl.SelectedIndex == 1;
            menuItemEdit.Enabled = tabControl.SelectedIndex == 1;
            menuItemDelete.Enabled = tabControl.SelectedIndex == 1;
            
            menuItemView.Enabled = tabControl.SelectedIndex == 0;
            menuItemNormal.Checked = orientation == 1;
            menuItemTurnedRight.Checked = orientation == 2;
            
            menuItemAll.Checked = period == 1;
            menuItemYear.Checked = period == 2;
            menuItemMonth.Checked = period == 3;
            menuItemWeek.Checked = period == 4;
            menuItemCustom.Checked = period == 5;

            // With a custom period, the chart is pushed below the date panel and shortened by that
            // panel's height. A 200 pixel back panel with a 40 pixel date panel gives a chart at y
            // 40 that is 160 high. Otherwise the chart fills the whole back panel.
            if (menuItemCustom.Checked)
            {
                panelDatesRange.Visible = true;
                pbChart.Location = new Point(0, panelDatesRange.Height);
                pbChart.Size = new Size(panelBack.Width, panelBack.Height - panelDatesRange.Height);
            }
            else
            {
                panelDatesRange.Visible = false;
                pbChart.Location = new Point(0, 0);
                pbChart.Size = new Size(panelBack.Width, panelBack.Height);
            }
        }

        /// <summary>
        /// Anything other than a checked Normal entry counts as turned right, so the result is
        /// always 1 or 2.
        /// </summary>
        private int GetOrientation()
        {
            int orientation = 0;

            if (menuItemNormal.Checked)
                orientation = 1;
            else
                orientation = 2;

            return orientation;
        }

        /// <summary>
        /// Checks are tested in menu order, with custom as the fallback, so the result is always
        /// between 1 and 5.
        /// </summary>
        private int GetPeriod()
        {
            int period = 0;

            if (menuItemAll.Checked)
                period = 1;
            else if (menuItemYear.Checked)
                period = 2;
            else if (menuItemMonth.Checked)
                period = 3;
            else if (menuItemWeek.Checked)
                period = 4;
            else
                period = 5;

            return period;
        }


        /// <summary>
        /// Builds the chart data from the same file read as the lists and keeps it for the paint
        /// handler.
        /// </summary>
        private void GenerateChart(DataFile df)
        {
            _ChartDataCollection = new ChartDataCollection(df);
        }

        /// <summary>
        /// Works out the date window on each paint. Every period except custom ends at the last
        /// record's date, and All starts at the fixed early date below. Year, Month and Week step
        /// back one year, one month or seven days from that end. Custom takes both ends from the
        /// pickers and saves them to the session, so the next form reopens with the same range.
        /// </summary>
        private void pbChart_Paint(object sender, PaintEventArgs e)
        {
            DateTime dateFrom = new DateTime(1900, 1, 1);
            DateTime dateTo = _ChartDataCollection.LastRecordDate;

            switch (GetPeriod())
            {
                case 2:
                    dateFrom = dateTo.AddYears(-1);
                    break;
                case 3:
                    dateFrom = dateTo.AddMonths(-1);
                    break;
                case 4:
                    dateFrom = dateTo.AddDays(-7);
                    break;
                case 5:
                    dateFrom = dtDateFrom.Value;
                    dateTo = dtDateTo.Value;

                    FormResults.SessionDateFrom = dateFrom;
                    FormResults.SessionDateTo = dateTo;

                    break;
            }

            // Orientation 1 draws the chart normally, and any other value draws it turned right.
            _ChartDataCollection.DrawChart(e.Graphics, pbChart.Height, pbChart.Width, dateFrom, dateTo, (GetOrientation() == 1 ? GraphicsTools.EOrientation.Normal : GraphicsTools.EOrientation.TurnedRight));
        }

        /// <summary>
        /// Both pickers share this handler. Any change repaints the chart, and the paint reads the
        /// pickers again.
        /// </summary>
        private void dtDate_ValueChanged(object sender, EventArgs e)
        {
            pbChart.Refresh();
        }        

        /// <summary>
        /// Designer layout in which sizes, positions and texts come from the form's localized
        /// resources. Adding the tab pages as chart, standard, weeks sets the indices that
        /// ResetMenu tests. Each list view gets one placeholder row from resources, which the
        /// loaders remove when they clear the lists. Handlers are wired here for the tab change,
        /// both date pickers, the chart paint and form Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormResults));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageChart = new System.Windows.Forms.TabPage();
            this.panelBack = new System.Windows.Forms.Panel();
            this.panelDatesRange = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dtDateTo = new System.Windows.Forms.DateTimePicker();
            this.dtDateFrom = new System.Windows.Forms.DateTimePicker();
            this.pbChart = new System.Windows.Forms.PictureBox();
            this.tabPageStandard = new System.Windows.Forms.TabPage();
            this.listViewStandardResults = new System.Windows.Forms.ListView();
            this.tabPageWeeks = new System.Windows.Forms.TabPage();
            this.listViewWeeksResults = new System.Windows.Forms.ListView();
            this.tabControl.SuspendLayout();
            this.tabPageChart.SuspendLayout();
            this.panelBack.SuspendLayout();
            this.panelDatesRange.SuspendLayout();
            this.tabPageStandard.SuspendLayout();
            this.tabPageWeeks.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPageChart);
            this.tabControl.Controls.Add(this.tabPageStandard);
            this.tabControl.Controls.Add(this.tabPageWeeks);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabPageChart
            // 
            resources.ApplyResources(this.tabPageChart, "tabPageChart");
            this.tabPageChart.Controls.Add(this.panelBack);
            this.tabPageChart.Name = "tabPageChart";
            // 
            // panelBack
            // 
            resources.ApplyResources(this.panelBack, "panelBack");
            this.panelBack.Controls.Add(this.panelDatesRange);
            this.panelBack.Controls.Add(this.pbChart);
            this.panelBack.Name = "panelBack";
            // 
            // panelDatesRange
            // 
            resources.ApplyResources(this.panelDatesRange, "panelDatesRange");
            this.panelDatesRange.Controls.Add(this.panel1);
            this.panelDatesRange.Controls.Add(this.label2);
            this.panelDatesRange.Controls.Add(this.label1);
            this.panelDatesRange.Controls.Add(this.dtDateTo);
            this.panelDatesRange.Controls.Add(this.dtDateFrom);
            this.panelDatesRange.Name = "panelDatesRange";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.Silver;
            this.panel1.Name = "panel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dtDateTo
            // 
            resources.ApplyResources(this.dtDateTo, "dtDateTo");
            this.dtDateTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtDateTo.Name = "dtDateTo";
            this.dtDateTo.ValueChanged += new System.EventHandler(this.dtDate_ValueChanged);
            // 
            // dtDateFrom
            // 
            resources.ApplyResources(this.dtDateFrom, "dtDateFrom");
            this.dtDateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtDateFrom.Name = "dtDateFrom";
            this.dtDateFrom.ValueChanged += new System.EventHandler(this.dtDate_ValueChanged);
            // 
            // pbChart
            // 
            resources.ApplyResources(this.pbChart, "pbChart");
            this.pbChart.Name = "pbChart";
            this.pbChart.Paint += new System.Windows.Forms.PaintEventHandler(this.pbChart_Paint);
            // 
            // tabPageStandard
            // 
            resources.ApplyResources(this.tabPageStandard, "tabPageStandard");
            this.tabPageStandard.Controls.Add(this.listViewStandardResults);
            this.tabPageStandard.Name = "tabPageStandard";
            // 
            // listViewStandardResults
            // 
            resources.ApplyResources(this.listViewStandardResults, "listViewStandardResults");
            this.listViewStandardResults.FullRowSelect = true;
            resources.ApplyResources(listViewItem1, "listViewItem1");
            listViewItem1.Text = resources.GetString("listViewStandardResults.Items");
            listViewItem1.SubItems.Add(resources.GetString("listViewStandardResults.Items1"));
            listViewItem1.SubItems.Add(resources.GetString("listViewStandardResults.Items2"));
            listViewItem1.SubItems.Add(resources.GetString("listViewStandardResults.Items3"));
            this.listViewStandardResults.Items.Add(listViewItem1);
            this.listViewStandardResults.Name = "listViewStandardResults";
            this.listViewStandardResults.View = System.Windows.Forms.View.Details;
            // 
            // tabPageWeeks
            // 
            resources.ApplyResources(this.tabPageWeeks, "tabPageWeeks");
            this.tabPageWeeks.Controls.Add(this.listViewWeeksResults);
            this.tabPageWeeks.Name = "tabPageWeeks";
            // 
            // listViewWeeksResults
            // 
            resources.ApplyResources(this.listViewWeeksResults, "listViewWeeksResults");
            this.listViewWeeksResults.FullRowSelect = true;
            resources.ApplyResources(listViewItem2, "listViewItem2");
            listViewItem2.Text = resources.GetString("listViewWeeksResults.Items");
            listViewItem2.SubItems.Add(resources.GetString("listViewWeeksResults.Items1"));
            listViewItem2.SubItems.Add(resources.GetString("listViewWeeksResults.Items2"));
            listViewItem2.SubItems.Add(resources.GetString("listViewWeeksResults.Items3"));
            listViewItem2.SubItems.Add(resources.GetString("listViewWeeksResults.Items4"));
            listViewItem2.SubItems.Add(resources.GetString("listViewWeeksResults.Items5"));
            listViewItem2.SubItems.Add(resources.GetString("listViewWeeksResults.Items6"));
            listViewItem2.SubItems.Add(resources.GetString("listViewWeeksResults.Items7"));
            this.listViewWeeksResults.Items.Add(listViewItem2);
            this.listViewWeeksResults.Name = "listViewWeeksResults";
            this.listViewWeeksResults.View = System.Windows.Forms.View.Details;
            // 
            // FormResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.IndianRed;
            this.Controls.Add(this.tabControl);
            this.Name = "FormResults";
            this.Load += new System.EventHandler(this.FormResults_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPageChart.ResumeLayout(false);
            this.panelBack.ResumeLayout(false);
            this.panelDatesRange.ResumeLayout(false);
            this.tabPageStandard.ResumeLayout(false);
            this.tabPageWeeks.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Private methods
    }
}
