/*
 * Shows one weight record in a dialog that creates, edits or deletes it in the profile data file
 * named by the settings. The constructor loads its own DataFile, chooses the units and prefilled
 * values by mode, and either the Save menu item or buttonSaveClose runs GoToSave. GoToSave
 * validates the inputs, changes the records, lets the profile follow the last record, writes the
 * file and reloads profiles. Holding the + or − panels runs a timer that steps the weight by 0.1,
 * with shorter intervals as the ticks add up. Switching the unit radio buttons converts the text
 * boxes, and RBMetric records which units they currently hold.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SynelixTools;

namespace MyWeight
{
    public class FormSingleValue : FormBase
    {
        /// <summary>
        /// NewWeightQuick is turned into NewWeight by the constructor after it shows
        /// buttonSaveClose, so _Mode never holds NewWeightQuick afterwards.
        /// </summary>
        public enum EMode { NewWeightQuick, NewWeight, EditWeight, DeleteWeight }

        #region Page Layout
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelHeightUnit;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelWeightUnit;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox tbInfo;
        private System.Windows.Forms.DateTimePicker dtDate;
        private System.Windows.Forms.TextBox tbWeight;
        private System.Windows.Forms.Timer timerKeyAddPressing;
        private System.Windows.Forms.Timer timerKeySubPressing;
        private System.Windows.Forms.Panel panelSub;
        private System.Windows.Forms.Panel panelButSub;
        private System.Windows.Forms.Panel panelAdd;
        private System.Windows.Forms.Panel panelButAdd;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbImperial;
        private System.Windows.Forms.RadioButton rbMetric;
        private System.Windows.Forms.TextBox tbHeight;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Button buttonSaveClose;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemCancel;

        /// <summary>
        /// Layout built from resources. label6 and label1 sit inside the + and − panels and share
        /// those panels' mouse handlers, so pressing the label text also drives the repeat timers.
        /// Both timers start at _TicksIntervalStage1 but stay disabled until a MouseDown.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSingleValue));
            this.panel = new System.Windows.Forms.Panel();
            this.buttonSaveClose = new System.Windows.Forms.Button();
            this.labelName = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbImperial = new System.Windows.Forms.RadioButton();
            this.rbMetric = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.panelAdd = new System.Windows.Forms.Panel();
            this.panelButAdd = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.panelSub = new System.Windows.Forms.Panel();
            this.panelButSub = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelHeightUnit = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelWeightUnit = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.tbInfo = new System.Windows.Forms.TextBox();
            this.dtDate = new System.Windows.Forms.DateTimePicker();
            this.tbWeight = new System.Windows.Forms.TextBox();
            this.tbHeight = new System.Windows.Forms.TextBox();
            this.timerKeyAddPressing = new System.Windows.Forms.Timer();
            this.timerKeySubPressing = new System.Windows.Forms.Timer();
            this.panel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelAdd.SuspendLayout();
            this.panelButAdd.SuspendLayout();
            this.panelSub.SuspendLayout();
            this.panelButSub.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackColor = System.Drawing.Color.IndianRed;
            this.panel.Controls.Add(this.buttonSaveClose);
            this.panel.Controls.Add(this.labelName);
            this.panel.Controls.Add(this.label4);
            this.panel.Controls.Add(this.panel1);
            this.panel.Controls.Add(this.label7);
            this.panel.Controls.Add(this.panelAdd);
            this.panel.Controls.Add(this.panelSub);
            this.panel.Controls.Add(this.label5);
            this.panel.Controls.Add(this.labelHeightUnit);
            this.panel.Controls.Add(this.label3);
            this.panel.Controls.Add(this.labelWeightUnit);
            this.panel.Controls.Add(this.labelTitle);
            this.panel.Controls.Add(this.tbInfo);
            this.panel.Controls.Add(this.dtDate);
            this.panel.Controls.Add(this.tbWeight);
            this.panel.Controls.Add(this.tbHeight);
            this.panel.Name = "panel";
            // 
            // buttonSaveClose
            // 
            resources.ApplyResources(this.buttonSaveClose, "buttonSaveClose");
            this.buttonSaveClose.BackColor = System.Drawing.Color.Brown;
            this.buttonSaveClose.Name = "buttonSaveClose";
            this.buttonSaveClose.TabStop = false;
            this.buttonSaveClose.Click += new System.EventHandler(this.buttonSaveClose_Click);
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.ForeColor = System.Drawing.Color.White;
            this.labelName.Name = "labelName";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.IndianRed;
            this.panel1.Controls.Add(this.rbImperial);
            this.panel1.Controls.Add(this.rbMetric);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // rbImperial
            // 
            resources.ApplyResources(this.rbImperial, "rbImperial");
            this.rbImperial.Name = "rbImperial";
            this.rbImperial.TabStop = false;
            this.rbImperial.CheckedChanged += new System.EventHandler(this.RadioButtonUnits_CheckedChanged);
            // 
            // rbMetric
            // 
            resources.ApplyResources(this.rbMetric, "rbMetric");
            this.rbMetric.Name = "rbMetric";
            this.rbMetric.TabStop = false;
            this.rbMetric.CheckedChanged += new System.EventHandler(this.RadioButtonUnits_CheckedChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panelAdd
            // 
            this.panelAdd.BackColor = System.Drawing.Color.Black;
            this.panelAdd.Controls.Add(this.panelButAdd);
            resources.ApplyResources(this.panelAdd, "panelAdd");
            this.panelAdd.Name = "panelAdd";
            // 
            // panelButAdd
            // 
            this.panelButAdd.BackColor = System.Drawing.Color.Brown;
            this.panelButAdd.Controls.Add(this.label6);
            resources.ApplyResources(this.panelButAdd, "panelButAdd");
            this.panelButAdd.Name = "panelButAdd";
            this.panelButAdd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelButAdd_MouseDown);
            this.panelButAdd.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelButAdd_MouseUp);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            this.label6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelButAdd_MouseDown);
            this.label6.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelButAdd_MouseUp);
            // 
            // panelSub
            // 
            this.panelSub.BackColor = System.Drawing.Color.Black;
            this.panelSub.Controls.Add(this.panelButSub);
            resources.ApplyResources(this.panelSub, "panelSub");
            this.panelSub.Name = "panelSub";
            // 
            // panelButSub
            // 
            this.panelButSub.BackColor = System.Drawing.Color.Brown;
            this.panelButSub.Controls.Add(this.label1);
            resources.ApplyResources(this.panelButSub, "panelButSub");
            this.panelButSub.Name = "panelButSub";
            this.panelButSub.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelButSub_MouseDown);
            this.panelButSub.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelButSub_MouseUp);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelButSub_MouseDown);
            this.label1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelButSub_MouseUp);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // labelHeightUnit
            // 
            resources.ApplyResources(this.labelHeightUnit, "labelHeightUnit");
            this.labelHeightUnit.Name = "labelHeightUnit";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // labelWeightUnit
            // 
            resources.ApplyResources(this.labelWeightUnit, "labelWeightUnit");
            this.labelWeightUnit.Name = "labelWeightUnit";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Name = "labelTitle";
            // 
            // tbInfo
            // 
            resources.ApplyResources(this.tbInfo, "tbInfo");
            this.tbInfo.Name = "tbInfo";
            this.tbInfo.GotFocus += new System.EventHandler(this.inputControlRegular_GotFocus);
            this.tbInfo.LostFocus += new System.EventHandler(this.inputControl_LostFocus);
            // 
            // dtDate
            // 
            resources.ApplyResources(this.dtDate, "dtDate");
            this.dtDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtDate.MaxDate = new System.DateTime(2499, 12, 31, 0, 0, 0, 0);
            this.dtDate.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtDate.Name = "dtDate";
            // 
            // tbWeight
            // 
            resources.ApplyResources(this.tbWeight, "tbWeight");
            this.tbWeight.Name = "tbWeight";
            this.tbWeight.LostFocus += new System.EventHandler(this.inputControl_LostFocus);
            // 
            // tbHeight
            // 
            resources.ApplyResources(this.tbHeight, "tbHeight");
            this.tbHeight.Name = "tbHeight";
            this.tbHeight.GotFocus += new System.EventHandler(this.inputControlNumeric_GotFocus);
            this.tbHeight.LostFocus += new System.EventHandler(this.inputControl_LostFocus);
            // 
            // timerKeyAddPressing
            // 
            this.timerKeyAddPressing.Interval = _TicksIntervalStage1;
            this.timerKeyAddPressing.Tick += new System.EventHandler(this.timerKeyAddPressing_Tick);
            // 
            // timerKeySubPressing
            // 
            this.timerKeySubPressing.Interval = _TicksIntervalStage1;
            this.timerKeySubPressing.Tick += new System.EventHandler(this.timerKeySubPressing_Tick);
            // 
            // FormSingleValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.IndianRed;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel);
            this.Name = "FormSingleValue";
            this.panel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelAdd.ResumeLayout(false);
            this.panelButAdd.ResumeLayout(false);
            this.panelSub.ResumeLayout(false);
            this.panelButSub.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Chosen by the constructor's argument; GoToSave switches on it to decide whether to add,
        /// update or delete.
        /// </summary>
        private EMode _Mode = EMode.NewWeight;
        /// <summary>
        /// The record being created, edited or deleted. In NewWeight mode GoToSave writes the form
        /// values into this object, so the caller must pass a non-null record even for a new entry.
        /// </summary>
        private WeightRecordItem _WeightRecord = null;
        private Settings _Settings = null;
        /// <summary>
        /// A copy read from disk in the constructor. Every save changes this copy and writes it
        /// back through WriteDataFile.
        /// </summary>
        private DataFile _DataFile = null;

        /// <summary>
        /// Ticks since the current press began. It is shared by both repeat timers and reset on
        /// every MouseDown and MouseUp.
        /// </summary>
        private int _TicksCount = 0;
        private const float _WeightChangeStep = 0.1f;
        /// <summary>
        /// Tick-count thresholds for speeding up. After tick n the next interval is 50 ms while n
        /// &lt; 30, 10 ms while n &lt; 200, and 2 ms after that. So roughly the first 1.5 s of
        /// holding changes the weight by 3.0.
        /// </summary>
        private const int _TicksCountStage1 = 30;
        private const int _TicksCountStage2 = 200;
        private const int _TicksIntervalStage1 = 50;
        private const int _TicksIntervalStage2 = 10;
        private const int _TicksIntervalStage3 = 2;

        /// <summary>
        /// True when the values in tbWeight and tbHeight are in imperial units.
        /// RadioButtonUnits_CheckedChanged compares it with rbMetric to detect a real unit switch
        /// and convert only once.
        /// </summary>
        private bool RBMetric = true;

        public FormSingleValue(EMode mode, WeightRecordItem wr, Settings settings)
        {
            InitializeComponent();
            RefreshResourcesLocale();
            _Mode = mode;
            _WeightRecord = wr;
            _Settings = settings;
            // Opens the last used profile file. Its profile name, units, height and last record
            // seed the new-record defaults below.
            _DataFile = new DataFile(_Settings.LastProfileFileName);
            _DataFile.ReadFile();

            labelName.Text = Properties.Resources.FormSingleValueName + " " + _DataFile.Profile.Name;

            if (_Mode == EMode.NewWeightQuick)
            {
                // Makes room under the info box for the extra button, with 5 pixels of spacing.
                tbInfo.Height -= (buttonSaveClose.Height + 5);

                buttonSaveClose.Visible = true;
                _Mode = FormSingleValue.EMode.NewWeight;
            }

            switch (_Mode)
            {
                case EMode.NewWeight:
                    // RBMetric is first set to the opposite of the units being selected. When
                    // checking the radio button raises CheckedChanged, the handler sees a switch
                    // and brings RBMetric into line. The text boxes are filled only after this, so
                    // the values set below are never converted.
                    if (_DataFile.Profile.Units == EUnits.Metric)
                    {
                        RBMetric = false;
                        rbMetric.Checked = true;
                    }
                    else
                    {
                        RBMetric = true;
                        rbImperial.Checked = true;
                    }

                    labelTitle.Text = Properties.Resources.FormSingleValueTitleNew;
                    this.menuItemSave.Text = Properties.Resources.GeneralMenuSave;

                    dtDate.Value = DateTime.Now.Date;

                    // Starts from the last recorded weight, expressed in the units just selected.
                    // With no records it starts at WeightMin, which the user must raise, because
                    // validation requires more than the minimum.
                    if (_DataFile.LastRecord != null)
                        tbWeight.Text = _DataFile.LastRecord.WeightInUnits(GetUnitsFromForm()).ToString("0.0");
                    else
                        tbWeight.Text = Settings.WeightMin(GetUnitsFromForm()).ToString("0.0");

                    // The profile height is shown without conversion, because the selected units
                    // were taken from the same profile.
                    tbHeight.Text = _DataFile.Profile.Height.ToString("0.0");

                    tbInfo.Text = "";
                    break;

                // An existing record is shown in its own stored units, so no conversion is needed.
                case EMode.EditWeight:
                    if (_WeightRecord.Units == EUnits.Metric)
                    {
                        RBMetric = false;
                        rbMetric.Checked = true;
                    }
                    else
                    {
                        RBMetric = true;
                        rbImperial.Checked = true;
                    }

                    labelTitle.Text = Properties.Resources.FormSingleValueTitleEdit;
                    this.menuItemSave.Text = Properties.Resources.GeneralMenuSave;

                    dtDate.Value = _WeightRecord.Date;
                    tbWeight.Text = _WeightRecord.Weight.ToString("0.0");
                    tbHeight.Text = _WeightRecord.Height.ToString("0.0");
                    tbInfo.Text = _WeightRecord.Info;
                    break;

                case EMode.DeleteWeight:
                    if (_WeightRecord.Units == EUnits.Metric)
                    {
                        RBMetric = false;
                        rbMetric.Checked = true;
                    }
                    else
                    {
                        RBMetric = true;
                        rbImperial.Checked = true;
                    }

                    labelTitle.Text = Properties.Resources.FormSingleValueTitleDelete;
                    this.menuItemSave.Text = Properties.Resources.GeneralMenuDelete;

                    dtDate.Value = _WeightRecord.Date;
                    // Every input is locked, so Save only confirms deleting the record at its
                    // stored date.
                    dtDate.Enabled = false;
                    tbWeight.Text = _WeightRecord.Weight.ToString("0.0");
                    tbWeight.Enabled = false;
                    tbHeight.Text = _WeightRecord.Height.ToString("0.0");
                    tbHeight.Enabled = false;
                    rbMetric.Enabled = false;
                    rbImperial.Enabled = false;
                    tbInfo.Text = _WeightRecord.Info;
                    tbInfo.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Builds the Save and Cancel menu items only when the form has a main menu. The
        /// constructor's mode switch relabels menuItemSave, which exists only after this has run.
        /// </summary>
        protected override void LoadMainMenuStructure()
        {
            if (this.MainMenuHandle != null)
            {
                menuItemSave = new MenuItem();
                menuItemSave.Text = Properties.Resources.GeneralMenuSave;
                menuItemSave.Click += new EventHandler(menuItemSave_Click);

                menuItemCancel = new MenuItem();
                menuItemCancel.Text = Properties.Resources.GeneralMenuCancel;
                menuItemCancel.Click += new EventHandler(menuItemCancel_Click);

                this.MainMenuHandle.MenuItems.Add(menuItemSave);
                this.MainMenuHandle.MenuItems.Add(menuItemCancel);
            }
        }

        /// <summary>
        /// Closes with OK only if GoToSave succeeded. On failed validation or a failed write the
        /// form stays open with the user's input.
        /// </summary>
        private void menuItemSave_Click(object sender, EventArgs e)
        {
            if (GoToSave())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so the caller never gets OK or Yes from this path.
        /// </summary>
        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Applies the form to the data file according to _Mode and returns false if validation is
        /// refused or the write fails. After any successful change the profiles are reloaded.
        /// </summary>
        private bool GoToSave()
        {
            switch (_Mode)
            {
                case EMode.NewWeight:

                    // Validation parses the same trimmed text that is parsed below, so those
                    // float.Parse calls are not expected to throw.
                    if (!ValidateNewRecord()) return false;

                    _WeightRecord.Weight = float.Parse(tbWeight.Text.Trim());
                    _WeightRecord.Date = dtDate.Value;
                    _WeightRecord.Height = float.Parse(tbHeight.Text.Trim());
                    _WeightRecord.Units = this.rbMetric.Checked ? EUnits.Metric : EUnits.Imperial;
                    _WeightRecord.Info = tbInfo.Text.Trim();

                    // ValidateNewRecord has already asked the user to confirm overwriting an
                    // existing record on this date. An existing entry is therefore replaced rather
                    // than duplicated.
                    if (_DataFile.FindRecordByDate(_WeightRecord.Date) != null)
                        _DataFile.UpdateRecordByDate(_WeightRecord.Date, _WeightRecord);
                    else
                    {
                        _DataFile.Records.Add(_WeightRecord);
                        _DataFile.RemoveDuplicates();
                    }

                    // A record was just added or updated, so the profile height and units follow
                    // the newest one.
                    _DataFile.ProfileFollowsLastRecord();
                    // If the write fails, the method returns early, so profiles are not reloaded
                    // and the dialog does not close.
                    if (!WriteDataFile(_DataFile)) return false;
                    break;

                case EMode.EditWeight:

                    if (!ValidateExistingRecord()) return false;

                    // Keeps the original date before the fields are overwritten, because
                    // UpdateRecordByDate needs it to locate the stored entry.
                    DateTime precDate = _WeightRecord.Date;

                    _WeightRecord.Weight = float.Parse(tbWeight.Text.Trim());
                    _WeightRecord.Date = dtDate.Value;
                    _WeightRecord.Height = float.Parse(tbHeight.Text.Trim());
                    _WeightRecord.Units = this.rbMetric.Checked ? EUnits.Metric : EUnits.Imperial;
                    _WeightRecord.Info = tbInfo.Text.Trim();

                    // When the date moved onto another record, which the user has agreed to
                    // overwrite, that record is deleted first; then the entry at the old date is
                    // replaced.
                    if (_WeightRecord.Date != precDate)
                        _DataFile.DeleteRecordByDate(_WeightRecord.Date);
                    _DataFile.UpdateRecordByDate(precDate, _WeightRecord);

                    _DataFile.ProfileFollowsLastRecord();
                    if (!WriteDataFile(_DataFile)) return false;
                    break;

                case EMode.DeleteWeight:

                    // Only the record's date is used to find the entry to remove.
                    _DataFile.DeleteRecordByDate(_WeightRecord.Date);

                    _DataFile.ProfileFollowsLastRecord();

                    if (!WriteDataFile(_DataFile)) return false;
                    break;
            }

            // Runs only after the data file was written successfully in one of the modes.
            _Settings.PIC.ReloadProfiles();

            return true;
        }

        /// <summary>
        /// Checks the inputs for a new record and shows a message for the first problem found. The
        /// weight must be above WeightMin and at most WeightMax, while the height may equal either
        /// bound. Both are measured in the units currently selected on the form.
        /// </summary>
        private bool ValidateNewRecord()
        {
            float val;

            try
            {
                val = float.Parse(tbWeight.Text.Trim());

                if ((val <= Settings.WeightMin(GetUnitsFromForm())) ||
                    (val > Settings.WeightMax(GetUnitsFromForm())))
                {
                    MessageBox.Show(Properties.Resources.ValidationMsgWeightRange + " " +
                        Settings.WeightMin(GetUnitsFromForm()).ToString("0.0") + Settings.WeightUnit(GetUnitsFromForm()) + " - " +
                        Settings.WeightMax(GetUnitsFromForm()).ToString("0.0") + Settings.WeightUnit(GetUnitsFromForm()) + "!",
                        Properties.Resources.GeneralErrorCaption);

                    return false;
                }
            }
            catch (Exception)
            {
                // Reached when the text cannot be parsed as a float, for example when it is empty
                // or contains letters.
                MessageBox.Show(Properties.Resources.ValidationMsgWeightProvide, Properties.Resources.GeneralErrorCaption);
                return false;
            }

            try
            {
                val = float.Parse(tbHeight.Text.Trim());

                if ((val < Settings.HeightMin(GetUnitsFromForm())) ||
                    (val > Settings.HeightMax(GetUnitsFromForm())))
                {
                    MessageBox.Show(Properties.Resources.ValidationMsgHeightRange + " " +
                        Settings.HeightMin(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + " - " +
                        Settings.HeightMax(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + "!",
                        Properties.Resources.GeneralErrorCaption);

                    return false;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.ValidationMsgHeightProvide, Properties.Resources.GeneralErrorCaption);
                return false;
            }

            // Compared with today at midnight, so any value later than the start of today is
            // refused.
            if (dtDate.Value > DateTime.Now.Date)
            {
                MessageBox.Show(Properties.Resources.FormSingleValueValidMsg05, Properties.Resources.GeneralErrorCaption);
                return false;
            }

            // An existing record on the chosen date triggers an OK/Cancel warning. Cancel aborts,
            // and OK lets GoToSave overwrite that record.
            if (_DataFile.FindRecordByDate(dtDate.Value) != null)
                if ((MessageBox.Show(Properties.Resources.FormSingleValueValidMsg06, Properties.Resources.GeneralWarningCaption,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Cancel))
                    return false;

            return true;
        }

        /// <summary>
        /// Same checks as ValidateNewRecord, but GoToSave calls it before it copies the form into
        /// _WeightRecord. _WeightRecord.Date still holds the original date here.
        /// </summary>
        private bool ValidateExistingRecord()
        {
            float val;

            try
            {
                val = float.Parse(tbWeight.Text.Trim());

                if ((val <= Settings.WeightMin(GetUnitsFromForm())) ||
                    (val > Settings.WeightMax(GetUnitsFromForm())))
                {
                    MessageBox.Show(Properties.Resources.ValidationMsgWeightRange + " " +
                        Settings.WeightMin(GetUnitsFromForm()).ToString("0.0") + Settings.WeightUnit(GetUnitsFromForm()) + " - " +
                        Settings.WeightMax(GetUnitsFromForm()).ToString("0.0") + Settings.WeightUnit(GetUnitsFromForm()) + "!",
                        Properties.Resources.GeneralErrorCaption);

                    return false;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.ValidationMsgWeightProvide, Properties.Resources.GeneralErrorCaption);
                return false;
            }

            try
            {
                val = float.Parse(tbHeight.Text.Trim());

                if ((val < Settings.HeightMin(GetUnitsFromForm())) ||
                    (val > Settings.HeightMax(GetUnitsFromForm())))
                {
                    MessageBox.Show(Properties.Resources.ValidationMsgHeightRange + " " +
                        Settings.HeightMin(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + " - " +
                        Settings.HeightMax(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + "!",
                        Properties.Resources.GeneralErrorCaption);

                    return false;
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.ValidationMsgHeightProvide, Properties.Resources.GeneralErrorCaption);
                return false;
            }

            if (dtDate.Value > DateTime.Now.Date)
            {
                MessageBox.Show(Properties.Resources.FormSingleValueValidMsg11, Properties.Resources.GeneralErrorCaption);
                return false;
            }

            if (_DataFile.FindRecordByDate(dtDate.Value) != null)
            {
                // A record found on the record's own original date is the one being edited, so the
                // overwrite warning appears only when the date was moved onto another record.
                if (dtDate.Value != _WeightRecord.Date)
                {
                    if ((MessageBox.Show(Properties.Resources.FormSingleValueValidMsg06, Properties.Resources.GeneralWarningCaption,
                            MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Cancel))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The focus handlers switch the soft input panel between regular text entry, numeric entry
        /// and hidden as each box gains or loses focus.
        /// </summary>
        private void inputControlRegular_GotFocus(object sender, EventArgs e)
        {
            this.InputPanelEnabled = SIPMode.Regular;
        }

        private void inputControlNumeric_GotFocus(object sender, EventArgs e)
        {
            this.InputPanelEnabled = SIPMode.Numeric;
        }

        private void inputControl_LostFocus(object sender, System.EventArgs e)
        {
            this.InputPanelEnabled = SIPMode.Disabled;
        }

        /// <summary>
        /// Adds or subtracts 0.1 and clamps the result into [WeightMin, WeightMax], for example
        /// 70.0 becomes 70.1. Text that cannot be parsed is left unchanged without a message. A
        /// value held at WeightMin still fails validation.
        /// </summary>
        private void WeightSingleChange(bool increment)
        {
            try
            {
                float weight = float.Parse(tbWeight.Text.Trim());
                weight += (increment ? FormSingleValue._WeightChangeStep : -FormSingleValue._WeightChangeStep);

                if (weight < Settings.WeightMin(GetUnitsFromForm())) weight = Settings.WeightMin(GetUnitsFromForm());
                if (weight > Settings.WeightMax(GetUnitsFromForm())) weight = Settings.WeightMax(GetUnitsFromForm());

                tbWeight.Text = weight.ToString("0.0");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each tick steps the weight down once and then picks the next interval from the tick
        /// count. The − button therefore repeats faster the longer it is held.
        /// </summary>
        private void timerKeySubPressing_Tick(object sender, EventArgs e)
        {
            _TicksCount++;

            WeightSingleChange(false);

            if (_TicksCount < FormSingleValue._TicksCountStage1) this.timerKeySubPressing.Interval = FormSingleValue._TicksIntervalStage1;
            else if (_TicksCount < FormSingleValue._TicksCountStage2) this.timerKeySubPressing.Interval = FormSingleValue._TicksIntervalStage2;
            else this.timerKeySubPressing.Interval = FormSingleValue._TicksIntervalStage3;
        }

        /// <summary>
        /// Same staged acceleration as the − timer, stepping the weight up.
        /// </summary>
        private void timerKeyAddPressing_Tick(object sender, EventArgs e)
        {
            _TicksCount++;

            WeightSingleChange(true);

            if (_TicksCount < FormSingleValue._TicksCountStage1) this.timerKeyAddPressing.Interval = FormSingleValue._TicksIntervalStage1;
            else if (_TicksCount < FormSingleValue._TicksCountStage2) this.timerKeyAddPressing.Interval = FormSingleValue._TicksIntervalStage2;
            else this.timerKeyAddPressing.Interval = FormSingleValue._TicksIntervalStage3;
        }

        /// <summary>
        /// Resets the shared tick count so each press starts again at the slow stage. The guard
        /// keeps a second MouseDown, from the panel or its label, from restarting a timer that is
        /// already running.
        /// </summary>
        private void panelButSub_MouseDown(object sender, MouseEventArgs e)
        {
            _TicksCount = 0;

            if (!timerKeySubPressing.Enabled)
            {
                timerKeySubPressing.Interval = FormSingleValue._TicksIntervalStage1;
                timerKeySubPressing.Enabled = true;
            }
        }

        /// <summary>
        /// Stops repeating when the press ends and clears the tick count for the next press.
        /// </summary>
        private void panelButSub_MouseUp(object sender, MouseEventArgs e)
        {
            timerKeyAddPressing.Interval = FormSingleValue._TicksIntervalStage1;
            timerKeySubPressing.Enabled = false;
            _TicksCount = 0;
        }

        private void panelButAdd_MouseDown(object sender, MouseEventArgs e)
        {
            _TicksCount = 0;

            if (!timerKeyAddPressing.Enabled)
            {
                timerKeyAddPressing.Interval = FormSingleValue._TicksIntervalStage1;
                timerKeyAddPressing.Enabled = true;
            }
        }

        private void panelButAdd_MouseUp(object sender, MouseEventArgs e)
        {
            timerKeyAddPressing.Interval = FormSingleValue._TicksIntervalStage1;
            timerKeyAddPressing.Enabled = false;
            _TicksCount = 0;
        }

        /// <summary>
        /// All limits, unit labels and defaults in this form are taken in the units this returns.
        /// </summary>
        private EUnits GetUnitsFromForm()
        {
            if (rbMetric.Checked) return EUnits.Metric;
            else return EUnits.Imperial;
        }

        /// <summary>
        /// Wired to both radio buttons, so one unit switch raises it twice, once for the button
        /// being cleared and once for the button being set. The unit labels are refreshed each
        /// time, but the RBMetric guard converts the values only on the first call.
        /// </summary>
        private void RadioButtonUnits_CheckedChanged(object sender, EventArgs e)
        {
            labelWeightUnit.Text = Settings.WeightUnit(GetUnitsFromForm());
            labelHeightUnit.Text = Settings.HeightUnit(GetUnitsFromForm());

            if (RBMetric != rbMetric.Checked)
            {
                float val;

                try
                {
                    // Each box is converted on its own, so an unparseable weight does not stop the
                    // height from being converted. Values are rounded to one decimal after
                    // converting.
                    val = float.Parse(tbWeight.Text);

                    if (rbMetric.Checked) val = (float)Tools.PoundsToKilograms(val);
                    else val = (float)Tools.KilogramsToPounds(val);

                    tbWeight.Text = val.ToString("0.0");
                }
                catch (Exception)
                {
                }

                try
                {
                    val = float.Parse(tbHeight.Text);

                    if (rbMetric.Checked) val = (float)Tools.InchesToCentimeters(val);
                    else val = (float)Tools.CentimetersToInches(val);

                    tbHeight.Text = val.ToString("0.0");
                }
                catch (Exception)
                {
                }

                // Set even when a parse failed, so the next call is not taken as a further switch.
                RBMetric = rbMetric.Checked;
            }
        }

        /// <summary>
        /// Same save path as the Save menu item, but it closes with Yes instead of OK. The caller
        /// can tell that the quick button was used, which is visible only in NewWeightQuick mode.
        /// </summary>
        private void buttonSaveClose_Click(object sender, EventArgs e)
        {
            if (GoToSave())
            {
                this.DialogResult = DialogResult.Yes;
                this.Close();
            }
        }
    }
}
