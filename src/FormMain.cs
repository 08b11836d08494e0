/*
 * Main window of a weight-tracking program. It receives a shared Settings object and, at load,
 * checks that a profile exists and is selected. It then shows a welcome line, the latest recorded
 * weight, and how far that weight lies outside an expected range. Most buttons and menu items open
 * a modal child form bracketed by ChildShowDialogBegin and ChildShowDialogEnd, and many of them
 * call WelcomeProfile afterwards so the labels reflect what the child changed. WelcomeProfile
 * rereads settings and the profile's data file on every call rather than caching them, and closing
 * the window writes the settings back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using SynelixTools;

namespace MyWeight
{
	/// <summary>
	/// Summary description for FormMain.
	/// </summary>
	public class FormMain : MyWeight.FormBase
	{
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemImport;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItemSep1;
		private System.Windows.Forms.MenuItem menuItemBMITable;
		private System.Windows.Forms.MenuItem menuItemSettings;

		/// <summary>
		/// Shared settings passed in by the constructor and handed to every child form. Its
		/// LastProfileFileName picks the data file that the labels and dialogs work on.
		/// </summary>
		private Settings _Settings = null;

		#region Form specific members

		#endregion

		#region Auto generated controls defenitions

		private System.Windows.Forms.Button buttonAbout;
		private System.Windows.Forms.Button buttonProfiles;
		private System.Windows.Forms.Button buttonExit;
		private System.Windows.Forms.Button buttonAddWeight;
		private System.Windows.Forms.Button buttonViewResults;
		private System.Windows.Forms.Label labelWelcome;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Label labelWeight;

		#endregion auto

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructors
		/// <summary>
		/// The settings field is assigned first, so it is already set when the designer setup and
		/// the locale refresh run.
		/// </summary>
		public FormMain(Settings settings)
		{
			//
			// Required for Windows Form Designer support
			//

			_Settings = settings;

			InitializeComponent();

			RefreshResourcesLocale();
		}
		#endregion

		#region Load and build main menu here as in this way when refreshing the resorce locale
		//the properties tied to the menu items are refreshed as well
		protected override void LoadMainMenuStructure()
		{
			// Menu items are created only when a main menu is available. Without one, the menu
			// item fields stay null and their Click handlers are never attached.
			if (this.MainMenuHandle != null)
			{
				this.menuItemExit = new System.Windows.Forms.MenuItem();
				this.menuItemExit.Text = MyWeight.Properties.Resources.FormMainMenuExit;
				this.menuItemMenu = new System.Windows.Forms.MenuItem();
				this.menuItemMenu.Text = MyWeight.Properties.Resources.GeneralMenuMenu;
				this.menuItemImport = new System.Windows.Forms.MenuItem();
				this.menuItemImport.Text = MyWeight.Properties.Resources.FormMainMenuImport;
				this.menuItemExport = new System.Windows.Forms.MenuItem();
				this.menuItemExport.Text = MyWeight.Properties.Resources.FormMainMenuExport;
				this.menuItemSep1 = new System.Windows.Forms.MenuItem();
				// A text of "-" makes this item a separator line in the submenu.
				this.menuItemSep1.Text = "-";
				this.menuItemBMITable = new System.Windows.Forms.MenuItem();
				this.menuItemBMITable.Text = MyWeight.Properties.Resources.FormMainMenuBMITable;
				this.menuItemSettings = new System.Windows.Forms.MenuItem();
				this.menuItemSettings.Text = MyWeight.Properties.Resources.FormMainMenuSettings;

				this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
				this.menuItemImport.Click += new System.EventHandler(this.menuItemImport_Click);
				this.menuItemExport.Click += new System.EventHandler(this.menuItemExport_Click);
				this.menuItemBMITable.Click += new System.EventHandler(this.menuItemBMITable_Click);
				this.menuItemSettings.Click += new System.EventHandler(this.menuItemSettings_Click);

				// Exit sits directly on the top-level menu, while the other items are nested under
				// the Menu entry.
				this.MainMenuHandle.MenuItems.Add(this.menuItemExit);
				this.MainMenuHandle.MenuItems.Add(this.menuItemMenu);
				this.menuItemMenu.MenuItems.Add(this.menuItemImport);
				this.menuItemMenu.MenuItems.Add(this.menuItemExport);
				this.menuItemMenu.MenuItems.Add(this.menuItemSep1);
				this.menuItemMenu.MenuItems.Add(this.menuItemBMITable);
				this.menuItemMenu.MenuItems.Add(this.menuItemSettings);
			}
		}
		#endregion

		#region Event handlers
		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItemImport_Click(object sender, System.EventArgs e)
		{
			GoToImport();
		}

		private void menuItemExport_Click(object sender, System.EventArgs e)
		{
			GoToExport();
		}

		private void menuItemBMITable_Click(object sender, System.EventArgs e)
		{
			GoToBMITable();
		}

		private void menuItemSettings_Click(object sender, System.EventArgs e)
		{
			GoToSettings();
		}

		#endregion

		#region Specific cases event handlers
		/// <summary>
		/// Runs three startup steps in order: make sure at least one profile exists, make sure one
		/// is selected, then optionally prompt for today's weight. The form closes at the first
		/// step the user refuses.
		/// </summary>
		private void FormMain_Load(object sender, System.EventArgs e)
		{
			//if no profiles exist at startup open New profile window because we don't really want to do much more
			if (_Settings.PIC.Profiles.Count == 0)
			{
				NewProfile();

				// NewProfile reports nothing back, so the count is checked again. A cancelled
				// profile dialog leaves zero profiles, and the program closes.
				if (_Settings.PIC.Profiles.Count == 0) //if again there are no profiles then exit program
				{
					this.Close();
					return;
				}
			}

			//if no last profile is chosen for user to use then have user choose one
			if (_Settings.LastProfileFileName.Trim().Length == 0)
			{
				FormProfiles formProfiles = new FormProfiles(_Settings);
				ChildShowDialogBegin();
				// The flag is true when the profiles dialog was cancelled, meaning no profile was
				// picked, and in that case the form must close.
				bool showProfileWindow = (formProfiles.ShowDialog() == DialogResult.Cancel);
				ChildShowDialogEnd(formProfiles);
				if (showProfileWindow)
				{
					this.Close();
					return;
				}
			}

			WelcomeProfile();

			//Check for latest record - if no record or if latest record is older than todays date
			//pop up window to add record
			if (_Settings.NewResultAtStartup)
			{
				DataFile df = new DataFile(_Settings.LastProfileFileName);
				df.ReadFile();

				// The prompt appears when the profile has no records or its newest record is dated
				// before today. For example, with NewResultAtStartup on and a last record from
				// yesterday, it opens once. Passing a null sender makes buttonAddWeight_Click use
				// the quick mode.
				if (df.Records.Count == 0 || 
				    df.LastRecord.Date < System.DateTime.Now.Date)
					buttonAddWeight_Click(null, null); 
			}
		}

		private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Settings are written on every close, including the closes triggered during startup.
			_Settings.WriteSettings();
		}

		private void buttonExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void GoToBMITable()
		{
			DataFile dfProfile = new DataFile(_Settings.LastProfileFileName);
			dfProfile.ReadProfileHeaderOnly();

			// Age is in months, so the 24 below means two years. For example, a birthday 18 months
			// ago shows the warning instead of the table.
			float age = Tools.AgeInMonths(dfProfile.Profile.BirthDay, System.DateTime.Now.Date);

			//BMI table is for 2+ years 
			if (age < 24)
			{
				MessageBox.Show(MyWeight.Properties.Resources.FormMainAgeBelow2Years, MyWeight.Properties.Resources.GeneralWarningCaption);
			}
			else
			{
				FormBMITable formBMITable = new FormBMITable(_Settings);
				ChildShowDialogBegin();
				formBMITable.ShowDialog();
				ChildShowDialogEnd(formBMITable);
			}
		}

		private void GoToSettings()
		{
			FormSettings formSettings = new FormSettings(_Settings);
			ChildShowDialogBegin();
			formSettings.ShowDialog();
			ChildShowDialogEnd(formSettings);
		}

		private void GoToExport()
		{
			FormDataExport formDataExport = new FormDataExport(_Settings);
			ChildShowDialogBegin();
			formDataExport.ShowDialog();
			ChildShowDialogEnd(formDataExport);
		}

		private void GoToImport()
		{
			FormDataImport formDataImport = new FormDataImport(_Settings);
			ChildShowDialogBegin();
			formDataImport.ShowDialog();
			ChildShowDialogEnd(formDataImport);
			// The import may change the current profile's data, so the labels are rebuilt after
			// the dialog closes.
			WelcomeProfile();
		}

		private void buttonAddWeight_Click(object sender, System.EventArgs e)
		{
			FormSingleValue.EMode mode = FormSingleValue.EMode.NewWeight;
			// A null sender marks the automatic startup call and selects the quick mode, while a
			// real button click keeps the normal mode.
			if (sender == null)
				mode = FormSingleValue.EMode.NewWeightQuick;
			
			WeightRecordItem record = new WeightRecordItem();
			FormSingleValue formWeight = new FormSingleValue(mode, record, _Settings);
			ChildShowDialogBegin();
			// A Yes result from the weight form is treated as a request to leave the program. The
			// labels are refreshed first either way.
			bool exitApplication = (formWeight.ShowDialog() == DialogResult.Yes);
			ChildShowDialogEnd(formWeight);
			WelcomeProfile();
			if (exitApplication)
				this.Close();
		}

		private void NewProfile()
		{
			ProfileHeaderItem ph = new ProfileHeaderItem();
			FormProfile fp = new FormProfile(FormProfile.EMode.NewProfile, ph, _Settings);
			ChildShowDialogBegin();
			bool ok = (fp.ShowDialog() == DialogResult.OK);
			ChildShowDialogEnd(fp);
			if (ok)
			{
				// Only a confirmed new profile becomes the current one. Settings are written here,
				// before WelcomeProfile runs, which itself calls ReadSettings.
				_Settings.LastProfileFileName = ph.FileName;
				_Settings.WriteSettings();
			}
			WelcomeProfile();
		}

		private void buttonProfiles_Click(object sender, System.EventArgs e)
		{
			FormProfiles formProfiles = new FormProfiles(_Settings);
			ChildShowDialogBegin();
			// The labels are refreshed only when the dialog returns OK, but the check below runs
			// regardless of the result.
			bool profilesOK = (formProfiles.ShowDialog() == DialogResult.OK);
			ChildShowDialogEnd(formProfiles);

			//if anything just got modified update this window too
			if (profilesOK)
			{
				WelcomeProfile();
			}

			//if no profile data is available exit even if cancel was pressed
			if (_Settings.PIC.Profiles.Count == 0 ||
				_Settings.LastProfileFileName.Trim().Length == 0)
			{
				this.Close();
				return;
			}
			else WelcomeProfile();
		}
		
		/// <summary>
		/// Rebuilds the three labels from scratch. It reloads settings, reads the current profile's
		/// whole data file, and compares the last record's weight with the expected minimum and
		/// maximum for that record's height, the profile's age in months, its sex and its unit
		/// system.
		/// </summary>
		private void WelcomeProfile()
		{
			_Settings.ReadSettings();
			DataFile df = new DataFile(_Settings.LastProfileFileName);
			df.ReadFile();
			labelWelcome.Text = string.Format("{0} {1}!", MyWeight.Properties.Resources.FormMainLabelWelcome, df.Profile.Name);

			//this one keeps track of the weight position related to BMI if anything is recorded
			if (df.LastRecord != null)
			{
				labelWeight.Text = string.Format("{0} {1} {2}", 
					MyWeight.Properties.Resources.FormMainWeight1, 
					df.LastRecord.WeightInUnits(df.Profile.Units).ToString("0.0"), 
					df.Profile.Units == EUnits.Metric ? MyWeight.Properties.Resources.FormMainWeightKg : MyWeight.Properties.Resources.FormMainWeightLbs);

				BMIRangeCollection brc = new BMIRangeCollection();
				// Both limits use the last record's height in the profile's units, so the weight
				// and the limits are compared in the same unit.
				float WeightMax = brc.ExpectedWeightMax(df.LastRecord.HeightInUnits(df.Profile.Units), Tools.AgeInMonths(df.Profile.BirthDay, System.DateTime.Now.Date), df.Profile.SexFemale, df.Profile.Units);
				float WeightMin = brc.ExpectedWeightMin(df.LastRecord.HeightInUnits(df.Profile.Units), Tools.AgeInMonths(df.Profile.BirthDay, System.DateTime.Now.Date), df.Profile.SexFemale, df.Profile.Units);

				// Above the maximum shows the excess, below the minimum shows the shortfall, and
				// otherwise the in-range message appears. For example, a weight of 82.4 against a
				// maximum of 78.0 shows 4.4, formatted to one decimal.
				if (df.LastRecord.WeightInUnits(df.Profile.Units) > WeightMax)
				{
					labelStatus.Text = string.Format("{0} {1} {2} {3}", 
						MyWeight.Properties.Resources.FormMainStatus2,
						(df.LastRecord.WeightInUnits(df.Profile.Units) - WeightMax).ToString("0.0"),
						df.Profile.Units == EUnits.Metric ? MyWeight.Properties.Resources.FormMainWeightKg : MyWeight.Properties.Resources.FormMainWeightLbs,
						MyWeight.Properties.Resources.FormMainStatus3);
				}
				else
				{
					if (df.LastRecord.WeightInUnits(df.Profile.Units) < WeightMin)
					{
						labelStatus.Text = string.Format("{0} {1} {2} {3}", 
							MyWeight.Properties.Resources.FormMainStatus2,
							(WeightMin - df.LastRecord.WeightInUnits(df.Profile.Units)).ToString("0.0"),
							df.Profile.Units == EUnits.Metric ? MyWeight.Properties.Resources.FormMainWeightKg : MyWeight.Properties.Resources.FormMainWeightLbs,
							MyWeight.Properties.Resources.FormMainStatus4);
					}
					else
					{
						labelStatus.Text = MyWeight.Properties.Resources.FormMainStatus1; //good
					}
				}
			}
			else
			{
				// With no records, both labels are cleared so values from a previously shown
				// profile do not remain on screen.
				labelWeight.Text = "";
				labelStatus.Text = "";
			}
		}

		private void buttonAbout_Click(object sender, System.EventArgs e)
		{
			FormAbout formAbout = new FormAbout(_Settings);
			ChildShowDialogBegin();
			formAbout.ShowDialog();
			ChildShowDialogEnd(formAbout);
		}

		private void buttonViewResults_Click(object sender, System.EventArgs e)
		{
			FormResults formResults = new FormResults(_Settings);
			ChildShowDialogBegin();
			formResults.ShowDialog();
			ChildShowDialogEnd(formResults);
			// The labels are refreshed after the results form closes, so they match the data file
			// as it now stands.
			WelcomeProfile();
		}

		#endregion Specific cases event handlers

		#region Code below this point was generated by Visual Studio.NET designer

		/// <summary>
		/// The designer container is disposed only on explicit disposal, then the base form
		/// releases its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Creates the buttons and labels, applies their layout and text from the form's resources,
		/// and wires the Click, Load and Closing handlers. Setting TabStop to false keeps every
		/// button out of the tab order.
		/// </summary>
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyWeight.FormMain));
			this.buttonAbout = new System.Windows.Forms.Button();
			this.buttonProfiles = new System.Windows.Forms.Button();
			this.buttonExit = new System.Windows.Forms.Button();
			this.buttonAddWeight = new System.Windows.Forms.Button();
			this.buttonViewResults = new System.Windows.Forms.Button();
			this.labelWelcome = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.labelWeight = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonAbout
			// 
			this.buttonAbout.BackColor = System.Drawing.Color.Brown;
			this.buttonAbout.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(this.buttonAbout, "buttonAbout");
			this.buttonAbout.Name = "buttonAbout";
			this.buttonAbout.TabStop = false;
			this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
			// 
			// buttonProfiles
			// 
			this.buttonProfiles.BackColor = System.Drawing.Color.Brown;
			this.buttonProfiles.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(this.buttonProfiles, "buttonProfiles");
			this.buttonProfiles.Name = "buttonProfiles";
			this.buttonProfiles.TabStop = false;
			this.buttonProfiles.Click += new System.EventHandler(this.buttonProfiles_Click);
			// 
			// buttonExit
			// 
			this.buttonExit.BackColor = System.Drawing.Color.Brown;
			this.buttonExit.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(this.buttonExit, "buttonExit");
			this.buttonExit.Name = "buttonExit";
			this.buttonExit.TabStop = false;
			this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
			// 
			// buttonAddWeight
			// 
			this.buttonAddWeight.BackColor = System.Drawing.Color.Brown;
			this.buttonAddWeight.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(this.buttonAddWeight, "buttonAddWeight");
			this.buttonAddWeight.Name = "buttonAddWeight";
			this.buttonAddWeight.TabStop = false;
			this.buttonAddWeight.Click += new System.EventHandler(this.buttonAddWeight_Click);
			// 
			// buttonViewResults
			// 
			this.buttonViewResults.BackColor = System.Drawing.Color.Brown;
			this.buttonViewResults.ForeColor = System.Drawing.Color.White;
			resources.ApplyResources(this.buttonViewResults, "buttonViewResults");
			this.buttonViewResults.Name = "buttonViewResults";
			this.buttonViewResults.TabStop = false;
			this.buttonViewResults.Click += new System.EventHandler(this.buttonViewResults_Click);
			// 
			// labelWelcome
			// 
			resources.ApplyResources(this.labelWelcome, "labelWelcome");
			this.labelWelcome.ForeColor = System.Drawing.Color.Yellow;
			this.labelWelcome.Name = "labelWelcome";
			// 
			// labelStatus
			// 
			resources.ApplyResources(this.labelStatus, "labelStatus");
			this.labelStatus.ForeColor = System.Drawing.Color.DarkRed;
			this.labelStatus.Name = "labelStatus";
			// 
			// labelWeight
			// 
			resources.ApplyResources(this.labelWeight, "labelWeight");
			this.labelWeight.ForeColor = System.Drawing.Color.DarkRed;
			this.labelWeight.Name = "labelWeight";
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.IndianRed;
			this.Controls.Add(this.labelWeight);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.labelWelcome);
			this.Controls.Add(this.buttonViewResults);
			this.Controls.Add(this.buttonAddWeight);
			this.Controls.Add(this.buttonProfiles);
			this.Controls.Add(this.buttonAbout);
			this.Controls.Add(this.buttonExit);
			this.MinimizeBox = false;
			this.Name = "FormMain";
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
			this.ResumeLayout(false);

		}
		#endregion



		#endregion Code below this point was generated by Visual Studio.NET designer		
	}
}
