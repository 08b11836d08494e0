/*
 * A Windows Forms dialog that creates, edits or deletes one profile, with the mode given to the
 * constructor choosing which. The constructor fills the controls either with defaults or from the
 * passed profile record, and in delete mode it disables them. The Save menu item runs GoToSave,
 * which branches on the same mode. It validates the input, copies the control values into the
 * shared record, writes or deletes the profile's data file, reloads the profile collection and
 * closes with OK. The unit radio buttons convert the height text between centimetres and inches,
 * and the focus handlers switch the input panel between regular, numeric and off.
 */
namespace MyWeight
{
    using System;
    using System.Windows.Forms;
    using MyWeight.Properties;

    /// <summary>
    /// Provides a simple form for viewing and editing the user's basic details.
    /// </summary>
    public class FormProfile : FormBase
    {
        private System.Windows.Forms.TextBox tbHeight;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton rbMale;
        private System.Windows.Forms.RadioButton rbFemale;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbMetric;
        private System.Windows.Forms.RadioButton rbImperial;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label labelHeightUnit;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbFileName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.DateTimePicker dtBirthDay;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel;
        /// <summary>
        /// Created only in LoadMainMenuStructure, and only when MainMenuHandle is not null; the
        /// constructor sets its Text, so it must exist by the time the constructor body runs.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemCancel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The container is disposed only on an explicit Dispose call and only if one was
            // assigned; base disposal runs either way.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProfile));
            this.tbHeight = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbMale = new System.Windows.Forms.RadioButton();
            this.rbFemale = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbMetric = new System.Windows.Forms.RadioButton();
            this.rbImperial = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.labelHeightUnit = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tbFileName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.dtBirthDay = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbHeight
            // 
            resources.ApplyResources(this.tbHeight, "tbHeight");
            this.tbHeight.Name = "tbHeight";
            this.tbHeight.GotFocus += new System.EventHandler(this.inputControlNumeric_GotFocus);
            this.tbHeight.LostFocus += new System.EventHandler(this.inputControl_LostFocus);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.IndianRed;
            this.panel2.Controls.Add(this.rbMale);
            this.panel2.Controls.Add(this.rbFemale);
            this.panel2.Controls.Add(this.label6);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // rbMale
            // 
            resources.ApplyResources(this.rbMale, "rbMale");
            this.rbMale.Name = "rbMale";
            this.rbMale.TabStop = false;
            // 
            // rbFemale
            // 
            resources.ApplyResources(this.rbFemale, "rbFemale");
            this.rbFemale.Name = "rbFemale";
            this.rbFemale.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.IndianRed;
            this.panel1.Controls.Add(this.rbMetric);
            this.panel1.Controls.Add(this.rbImperial);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // rbMetric
            // 
            resources.ApplyResources(this.rbMetric, "rbMetric");
            this.rbMetric.Name = "rbMetric";
            this.rbMetric.TabStop = false;
            this.rbMetric.CheckedChanged += new System.EventHandler(this.RadioButtonUnits_CheckedChanged);
            // 
            // rbImperial
            // 
            resources.ApplyResources(this.rbImperial, "rbImperial");
            this.rbImperial.Name = "rbImperial";
            this.rbImperial.TabStop = false;
            this.rbImperial.CheckedChanged += new System.EventHandler(this.RadioButtonUnits_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            this.tbName.GotFocus += new System.EventHandler(this.inputControlRegular_GotFocus);
            this.tbName.LostFocus += new System.EventHandler(this.inputControl_LostFocus);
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
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tbFileName
            // 
            this.tbFileName.BackColor = System.Drawing.Color.IndianRed;
            resources.ApplyResources(this.tbFileName, "tbFileName");
            this.tbFileName.Name = "tbFileName";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Name = "labelTitle";
            // 
            // dtBirthDay
            // 
            resources.ApplyResources(this.dtBirthDay, "dtBirthDay");
            this.dtBirthDay.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtBirthDay.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtBirthDay.Name = "dtBirthDay";
            this.dtBirthDay.GotFocus += new System.EventHandler(this.inputControlRegular_GotFocus);
            this.dtBirthDay.LostFocus += new System.EventHandler(this.inputControl_LostFocus);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.BackColor = System.Drawing.Color.IndianRed;
            this.panel.Controls.Add(this.label2);
            this.panel.Controls.Add(this.dtBirthDay);
            this.panel.Controls.Add(this.labelTitle);
            this.panel.Controls.Add(this.label5);
            this.panel.Controls.Add(this.tbFileName);
            this.panel.Controls.Add(this.label4);
            this.panel.Controls.Add(this.label3);
            this.panel.Controls.Add(this.labelHeightUnit);
            this.panel.Controls.Add(this.tbName);
            this.panel.Controls.Add(this.panel1);
            this.panel.Controls.Add(this.panel2);
            this.panel.Controls.Add(this.tbHeight);
            this.panel.Name = "panel";
            // 
            // FormProfile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.IndianRed;
            this.Controls.Add(this.panel);
            this.MinimizeBox = false;
            this.Name = "FormProfile";
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        #region Private member needed for the form

        private System.ComponentModel.IContainer components = null;
        // Mode that this form works in
        private EMode _Mode = EMode.NewProfile;
        // Current Profile record
        private ProfileHeaderItem _ProfileRecord = null;
        // Settings
        private Settings _Settings = null;

        #endregion


        #region Public enums and structs

        /// <summary>
        /// Defines what kind of work must be performed, this controls the flow of data.
        /// </summary>
        public enum EMode
        {
            /// <summary>
            /// Each mode picks one branch in the constructor and one branch in GoToSave; NewProfile
            /// is the field default.
            /// </summary>
            NewProfile,
            EditProfile,
            DeleteProfile
        }

        #endregion


        #region Constructor and Dispose

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pr">Profile info.</param>
        /// <param name="mode">The work this form will perform.</param>
        public FormProfile(EMode mode, ProfileHeaderItem pr, Settings settings)
        {
            // Controls must exist before anything below reads or writes them.
            InitializeComponent();

            RefreshResourcesLocale();

            _Mode = mode;
            _ProfileRecord = pr;
            _Settings = settings;

            // Now initialize the fields
            switch(_Mode)
            {
                // This is the capture screen of a new profile
                case EMode.NewProfile:
                    // English defaults to imperial units, any other language to metric. RBMetric
                    // is first set to the opposite of the button about to be checked, so the
                    // CheckedChanged handler sees a mismatch, updates the unit label and brings
                    // RBMetric back in line. For example, with English, RBMetric is true and
                    // imperial gets checked; the handler sees true != false, tries to convert the
                    // current text and sets RBMetric to false.
                    if(_Settings.Language == ELanguages.English)
                    {
                        RBMetric = true;
                        rbImperial.Checked = true;
                    }
                    else
                    {
                        RBMetric = false;
                        rbMetric.Checked = true;
                    }

                    labelTitle.Text = Resources.FormProfileTitleNew;
                    menuItemSave.Text = Resources.GeneralMenuSave;            
            
                    tbName.Text = "";
                    // Any conversion the handler did on the earlier text is overwritten here with
                    // zero.
                    tbHeight.Text = (0.0f).ToString("0.0");
                    // Default birthday is today's date, with no time, twenty-five years back.
                    dtBirthDay.Value = DateTime.Now.AddYears(-25).Date;
                    rbFemale.Checked = true;
                    tbFileName.Text = "";
                    break;

                // This is the edit screen of an existing profile
                case EMode.EditProfile:
                    // Same mismatch trick as above, but it is driven by the stored units, so the
                    // label and RBMetric match the record before its height is shown.
                    if(_ProfileRecord.Units == EUnits.Metric)
                    {
                        RBMetric = false;
                        rbMetric.Checked = true;
                    }
                    else
                    {
                        RBMetric = true;
                        rbImperial.Checked = true;
                    }

                    labelTitle.Text = Resources.FormProfileTitleEdit;
                    menuItemSave.Text = Resources.GeneralMenuSave;              
            
                    tbName.Text = _ProfileRecord.Name;
                    tbHeight.Text = _ProfileRecord.Height.ToString("0.0");
                    // The stored birthday must lie within the picker's MinDate/MaxDate range, or
                    // the assignment throws.
                    dtBirthDay.Value = _ProfileRecord.BirthDay;
                    if(_ProfileRecord.SexFemale)
                        rbFemale.Checked = true;
                    else
                        rbMale.Checked = true;
                    tbFileName.Text = _ProfileRecord.FileName;
                    break;

                // This is the delete screen of an existing profile
                case EMode.DeleteProfile:
                    // Delete mode shows the same values as edit but disables every input, so the
                    // only action left is confirming with the menu item, which is relabelled
                    // Delete.
                    if(_ProfileRecord.Units == EUnits.Metric)
                    {
                        RBMetric = false;
                        rbMetric.Checked = true;
                    }
                    else
                    {
                        RBMetric = true;
                        rbImperial.Checked = true;
                    }

                    labelTitle.Text = Resources.FormProfileTitleDelete;
                    menuItemSave.Text = Resources.GeneralMenuDelete;              
            
                    tbName.Text = _ProfileRecord.Name;
                    // Radio buttons and text boxes are disabled one by one because no parent panel
                    // is disabled.
                    tbName.Enabled = false;

                    rbMetric.Enabled = false;
                    rbImperial.Enabled = false;

                    tbHeight.Text = _ProfileRecord.Height.ToString("0.0");
                    tbHeight.Enabled = false;

                    dtBirthDay.Value = _ProfileRecord.BirthDay;
                    dtBirthDay.Enabled = false;

                    if(_ProfileRecord.SexFemale)
                        rbFemale.Checked = true;
                    else
                        rbMale.Checked = true;
                    rbFemale.Enabled = false;
                    rbMale.Enabled = false;

                    tbFileName.Text = _ProfileRecord.FileName;
                    break;
            }
        }
        #endregion


        #region Main menu structure generator

        protected override void LoadMainMenuStructure()
        {
            // Without a main menu, neither menu item is created, and Save/Cancel cannot be
            // triggered from here.
            if(MainMenuHandle != null)
            {
                menuItemSave = new MenuItem();
                menuItemSave.Text = Resources.GeneralMenuSave;
                menuItemSave.Click += new EventHandler(menuItemSave_Click);

                menuItemCancel = new MenuItem();
                menuItemCancel.Text = Resources.GeneralMenuCancel;
                menuItemCancel.Click += new EventHandler(menuItemCancel_Click);

                MainMenuHandle.MenuItems.Add(menuItemSave);
                MainMenuHandle.MenuItems.Add(menuItemCancel);
            }
        }

        #endregion        
   

        #region Main menu handlers

        private void menuItemSave_Click(object sender, EventArgs e)
        {
            GoToSave();
        }

        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modally shown form closes it, and the caller receives
            // Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion


        #region Saving routing

        /// <summary>
        /// Every path that fails (validation, write or the declined delete confirmation) returns
        /// early without setting DialogResult, so the form stays open. Only a completed branch
        /// reaches the reload and the OK result at the end.
        /// </summary>
        private void GoToSave()
        {
            #region New profile

            if(_Mode == EMode.NewProfile)
            {
                // First validate the input
                bool valid = ValidateNewRecord();
                if(!valid)
                    return;

                // Then transfer data into the profile
                _ProfileRecord.Name = tbName.Text.Trim();
                _ProfileRecord.Units =  rbMetric.Checked ? EUnits.Metric : EUnits.Imperial;
                // Validation already parsed this same trimmed text with the same culture, so this
                // parse succeeds here.
                _ProfileRecord.Height = float.Parse(tbHeight.Text.Trim());
                _ProfileRecord.BirthDay = dtBirthDay.Value;
                _ProfileRecord.SexFemale = rbFemale.Checked;
                // A new profile's file name comes from the collection, not from tbFileName, which
                // the constructor left empty.
                _ProfileRecord.FileName = ProfileItemCollection.GetFreeFileName();

                // Create a physical file, so reservation exists on the disk
                DataFile file = new DataFile(_ProfileRecord.FileName);
                file.Profile.SetValues(_ProfileRecord);
                // WriteDataFile is expected to report failure by returning false; the record then
                // keeps its new values but the form stays open.
                if(!WriteDataFile(file))
                    return;
            }
            #endregion

            #region Edit profile

            else if(_Mode == EMode.EditProfile)
            {
                // First validate the input
                bool valid = ValidateExistingRecord();
                if(!valid)
                    return;

                // Then transfer data into the profile
                _ProfileRecord.Name = tbName.Text.Trim();
                _ProfileRecord.Units = rbMetric.Checked ? EUnits.Metric : EUnits.Imperial;
                _ProfileRecord.Height = float.Parse(tbHeight.Text.Trim());
                _ProfileRecord.BirthDay = dtBirthDay.Value;
                _ProfileRecord.SexFemale = rbFemale.Checked;
                // Edit keeps the file name that the constructor loaded into tbFileName.
                _ProfileRecord.FileName = tbFileName.Text.Trim();

                // Read the physical file into memory at first
                DataFile file = new DataFile(_ProfileRecord.FileName);
                // The file is loaded before the profile is replaced, so the write starts from the
                // file's current contents rather than a fresh file holding only the profile.
                file.ReadFile();
                file.Profile.SetValues(_ProfileRecord);
                // Now we can safely write back to the storage card
                if(!WriteDataFile(file))
                    return;
            }
            #endregion

            #region Delete profile

            else if(_Mode == EMode.DeleteProfile)
            {
                // Ask user for delete confirmation
                if(MessageBox.Show(Resources.FormProfileDeleteWarning,
                        Resources.GeneralWarningCaption, MessageBoxButtons.OKCancel,
                        MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                {
                    return;
                }

                // If this profile was last used, forget about it
                if(_Settings.LastProfileFileName == _ProfileRecord.FileName)
                {
                    _Settings.LastProfileFileName = "";
                    _Settings.WriteSettings();
                }

                // Delete the profile file
                if(System.IO.File.Exists(Settings.ApplicationPath + _ProfileRecord.FileName))
                    System.IO.File.Delete(Settings.ApplicationPath + _ProfileRecord.FileName);
            }
            #endregion

            // All three modes end here on success, so the collection is reread from disk before
            // the caller sees OK.
            _Settings.PIC.ReloadProfiles();
            this.DialogResult = DialogResult.OK;
        }

        #endregion


        #region Input data validation

        /// <summary>
        /// Inhouse validation of user input for adding a new profile.
        /// </summary>
        /// <returns>True = validation passed, false = validation error.</returns>
        private bool ValidateNewRecord()
        {
            // Checks run in a fixed order: name, height, birthday, then name uniqueness. The first
            // failure shows its message and returns false, so the user sees one problem at a time.
            float f;

            // Name validation
            bool valid = (tbName.Text.Trim().Length != 0);
            if(!valid)
            {
                MessageBox.Show(Resources.FormProfileValidMsg01,
                    Resources.GeneralWarningCaption);
                return false;
            }

            // Height validation
            try
            {
                f = float.Parse(tbHeight.Text.Trim());
                // Both bounds are inclusive because the negated comparisons let a value equal to
                // the minimum or maximum pass. For example, with a minimum of 50 and a maximum of
                // 250 for the chosen units, 50 and 250 pass and 49.9 fails.
                valid = !(f < Settings.HeightMin(GetUnitsFromForm())) && !(f > Settings.HeightMax(GetUnitsFromForm()));
                if(!valid)
                {
                    // Limits are rounded to whole numbers in the message. A minimum of 50.4 with
                    // unit text "u" appears as "50u".
                    MessageBox.Show(Resources.ValidationMsgHeightRange + " " +
                        Settings.HeightMin(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + 
                        " - " +
                        Settings.HeightMax(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + "!",
                        Resources.GeneralErrorCaption);
                    return false;
                }
            }
            catch(Exception) 
            {
                MessageBox.Show(Resources.ValidationMsgHeightProvide,
                    Resources.GeneralErrorCaption);
                return false;
            }

            // Birthday bellow current date
            valid = (dtBirthDay.Value <= DateTime.Now);
            if(!valid)
            {
                MessageBox.Show(Resources.FormProfileValidMsg09,
                    Resources.GeneralErrorCaption);
                return false;
            }

            // Check availability of the name
            valid = (_Settings.PIC.GetProfileByName(tbName.Text.Trim()) == null);
            if(!valid)
            {
                MessageBox.Show(Resources.FormProfileValidMsg04,
                    Resources.GeneralErrorCaption);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inhouse validation of user input for an existing profile.
        /// </summary>
        /// <returns>True = validation passed, false = validation error.</returns>
        private bool ValidateExistingRecord()
        {
            // Mirrors ValidateNewRecord but uses its own message IDs. The name check also lets the
            // profile keep its own name.
            float f;

            // Name validation
            bool valid = (tbName.Text.Trim().Length != 0);
            if(!valid)
            {
                MessageBox.Show(Resources.FormProfileValidMsg05,
                    Resources.GeneralErrorCaption);
                return false;
            }

            // Height validation
            try
            {
                f = float.Parse(tbHeight.Text.Trim());
                valid = !(f < Settings.HeightMin(GetUnitsFromForm())) && !(f > Settings.HeightMax(GetUnitsFromForm()));
                if(!valid)
                {
                    MessageBox.Show(Resources.ValidationMsgHeightRange + " " +
                        Settings.HeightMin(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + 
                        " - " +
                        Settings.HeightMax(GetUnitsFromForm()).ToString("0") + Settings.HeightUnit(GetUnitsFromForm()) + "!",
                        Resources.GeneralErrorCaption);
                    return false;
                }
            }
            catch(Exception) 
            {
                MessageBox.Show(Resources.ValidationMsgHeightProvide,
                    Resources.GeneralErrorCaption);
                return false;
            }

            // Birthday bellow current date
            valid = (dtBirthDay.Value <= DateTime.Now);
            if(!valid)
            {
                MessageBox.Show(Resources.FormProfileValidMsg09,
                    Resources.GeneralErrorCaption);
                return false;
            }

            // Check availability of the name
            valid = (_Settings.PIC.GetProfileByName(tbName.Text.Trim()) == null);
            if(!valid)
            {
                // A name that already exists is accepted only if it equals the record's current
                // name. Editing "Ann" and keeping "Ann" passes, while renaming it to an existing
                // "Bob" fails. The comparison is exact string equality.
                valid = (tbName.Text.Trim() == _ProfileRecord.Name);
                if(!valid)
                {
                    MessageBox.Show(Resources.FormProfileValidMsg08,
                        Resources.GeneralErrorCaption);
                    return false;
                }
            }

            return true;
        }

        #endregion


        #region Input methods

        private void inputControlRegular_GotFocus(object sender, EventArgs e)
        {
            // Name and birthday get the regular input panel; height gets the numeric one, and any
            // of them losing focus turns it off.
            InputPanelEnabled = SIPMode.Regular;
        }

        private void inputControlNumeric_GotFocus(object sender, EventArgs e)
        {
            InputPanelEnabled = SIPMode.Numeric;
        }

        private void inputControl_LostFocus(object sender, EventArgs e)
        {
            InputPanelEnabled = SIPMode.Disabled;
        }

        #endregion


        #region Misc methods

        /// <summary>
        /// Get units from from form controls.
        /// </summary>
        /// <returns>Current units in form.</returns>
        private EUnits GetUnitsFromForm()
        {
            // Anything other than metric counts as imperial, including the state where neither
            // button is checked.
            if(rbMetric.Checked)
                return EUnits.Metric;

            return EUnits.Imperial;
        }

        /// <summary>
        /// Current units state on this form.
        /// </summary>
        private bool RBMetric = true;

        // Action on changed of metric unit
        private void RadioButtonUnits_CheckedChanged(object sender, EventArgs e)
        {
            // Both unit buttons share this handler, so one switch raises it twice: once for the
            // button losing its check and once for the one gaining it. The label is refreshed both
            // times, but RBMetric lets the height convert only on the first event, whichever
            // button raises it.
            labelHeightUnit.Text = Settings.HeightUnit(GetUnitsFromForm());
		
            if(RBMetric != rbMetric.Checked)
            {
                try
                {
                    // The text is parsed without trimming. For example, with RBMetric true and
                    // "180.0" shown, choosing imperial runs the centimetre-to-inch helper on 180
                    // and shows the result to one decimal.
                    float val = float.Parse(tbHeight.Text);
                    if(rbMetric.Checked)
                        val = (float)SynelixTools.Tools.InchesToCentimeters(val);
                    else 
                        val = (float)SynelixTools.Tools.CentimetersToInches(val);

                    tbHeight.Text = val.ToString("0.0");
                }
                catch(Exception)
                {
                }
			
                // RBMetric records which units the height text is now in, and the next event
                // compares against it.
                RBMetric = rbMetric.Checked;
            }
        }

        #endregion
    }
}
