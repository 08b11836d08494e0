/*
 * A table of BMI thresholds for the profile's age and sex, showing the weight each threshold gives
 * at the profile height, with the user's latest weight merged in as a marked row. The constructor
 * builds the controls and the three list columns. On load the data file named in the settings is
 * read, and its profile and last record feed GenerateTable. The resulting rows are then written to
 * the list view and colored by BMI category.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SynelixTools;

#endregion


namespace MyWeight
	{
	/// <summary>
	/// This screen shows table of BMI respective for actual weightfor one day choosen in the FormSettings window.
	/// </summary>
	public class FormBMITable : FormBase
        {
        private ListView lvBMI;
        private MenuItem menuItemExit;
        private ColumnHeader chBMI;
        private ColumnHeader chWeight;
        private ColumnHeader chDesc;
        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
            {
            if ( disposing && (components != null) )
                {
                components.Dispose();
                }
            base.Dispose( disposing );
            }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBMITable));
            this.lvBMI = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            //
            // lvBMI
            //
            resources.ApplyResources(this.lvBMI, "lvBMI");
            this.lvBMI.FullRowSelect = true;
            this.lvBMI.Name = "lvBMI";
            this.lvBMI.View = System.Windows.Forms.View.Details;
            //
            // FormBMITable
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lvBMI);
            this.MinimizeBox = false;
            this.Name = "FormBMITable";
            this.Load += new System.EventHandler(this.FormBMITable_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region Members

        private Settings _Settings = null;

        #endregion

        #region Constructors

        public FormBMITable(Settings settings)
            {
            // Columns are added only after InitializeComponent has created lvBMI. _Settings is
            // assigned last; this works because it is first read in the Load handler, which runs
            // after construction.
            InitializeComponent();
            ListViewColumnsCreation();
            RefreshResourcesLocale();
            _Settings = settings;
            }

        #endregion

        #region Methods

        protected override void LoadMainMenuStructure()
            {
            if ( MainMenuHandle != null )
                {
                menuItemExit = new MenuItem();
                menuItemExit.Text = MyWeight.Properties.Resources.GeneralMenuBack;
                menuItemExit.Click += new EventHandler(menuItemExit_Click);
                MainMenuHandle.MenuItems.Add(menuItemExit);
                }
            }

        private void menuItemExit_Click(object sender, EventArgs e)
            {
            Close();
            }

        private void ListViewColumnsCreation()
            {
            // Layout stays suspended while the columns are added and the list view is scaled by
            // the base form's factor. ResumeLayout(false) does not force an immediate layout pass.
            SuspendLayout();

            // BMI column
            chBMI = new ColumnHeader();
            chBMI.Width = 35;
            chBMI.TextAlign = HorizontalAlignment.Left;
            chBMI.Text = MyWeight.Properties.Resources.FormBMITableCHBMI;

            // Weight column
            chWeight = new ColumnHeader();
            chWeight.Width = 63;
            chWeight.TextAlign = HorizontalAlignment.Right;
            chWeight.Text = MyWeight.Properties.Resources.FormBMITableWeight;

            // Description column
            chDesc = new ColumnHeader();
            chDesc.Width = 125;
            chDesc.TextAlign = HorizontalAlignment.Center;
            chDesc.Text = MyWeight.Properties.Resources.FormBMITableDesc;

            // add to listview
            lvBMI.Columns.Add(this.chBMI);
            lvBMI.Columns.Add(this.chWeight);
            lvBMI.Columns.Add(this.chDesc);

            // scale listview
            lvBMI.Scale(_ScaleFactor);
            ResumeLayout(false);
            }

        private void FormBMITable_Load(object sender, EventArgs e)
			{
			lvBMI.Items.Clear();

			DataFile df = new DataFile(_Settings.LastProfileFileName);

			df.ReadFile();

			// Height comes from the profile, while weight comes from the last record converted to
			// the profile's units. Weight stays 0 when there is no record, and GenerateTable then
			// adds no personal row.
			float height = df.Profile.Height;
			float weight = 0.0F;
			EUnits units = df.Profile.Units;
			// Age is taken at today's date, so the thresholds and colors follow the current age
			// rather than the date of the last record.
			float ageInMonths = Tools.AgeInMonths(df.Profile.BirthDay, DateTime.Now.Date);

			if ( df.LastRecord != null )
				{
				weight = df.LastRecord.WeightInUnits(units);
				}
			
			BMIRangeCollection brc = new BMIRangeCollection();
			List<BMITableRecord> bmit = GenerateTable(height, weight, units, ageInMonths, df.Profile.SexFemale, df.Records, brc);

			lvBMI.BeginUpdate();
			lvBMI.Items.Clear();

			foreach ( BMITableRecord r in bmit )
				{
				ListViewItem lvi = new ListViewItem();
				lvi.Text = r.BMI.ToString("0.0");
				// The user's own row is marked with a leading asterisk and, further down, drawn in
				// blue.
				if ( r.YourWeightInd ) lvi.SubItems.Add("* " + r.Weight.ToString("0.0"));
				else lvi.SubItems.Add(r.Weight.ToString("0.0"));
				lvi.SubItems.Add(r.Description);
				lvi.BackColor = brc.GetColor(r.BMI, ageInMonths, df.Profile.SexFemale);
				if ( r.YourWeightInd ) lvi.ForeColor = Color.Blue;
				lvBMI.Items.Add(lvi);
				}
			lvBMI.EndUpdate();
			}

		private List<BMITableRecord> GenerateTable(float height, float weight, EUnits units, float ageInMonths, bool female, List<WeightRecordItem> listWeight, BMIRangeCollection bmiRC)
			{
			List<BMITableRecord> result = new List<BMITableRecord>();

			// Each BMI value returned for this age and sex becomes one row, with its weight
			// derived from the profile height.
			List<float> bmiR = bmiRC.GetBMIRanges(ageInMonths, female);

			foreach ( float bmi in bmiR )
				{
				result.Add(new BMITableRecord(bmi, BMIRangeCollection.CalculateWeight(height, bmi, units), bmiRC.GetDescription(bmi, ageInMonths, female)));
				}

			// Rows are walked in order. If the weight or the BMI exactly equals a row's value,
			// that row takes the user's values and is marked. Otherwise the user's row is inserted
			// before the first row with a larger weight. For example, with rows at 55.0 and 70.0
			// and a weight of 62.3, the new row goes in at index 1. Float equality matches only
			// identical values.
			if ( weight > 0 )
				{
				bool add = false;
				float bmi = BMIRangeCollection.CalculateBMI(height, weight, units);
				for ( int i = 0; i < result.Count; i++ )
					{
					if ( weight == result[i].Weight || bmi == result[i].BMI )
						{
						result[i].BMI = bmi;
						result[i].Weight = weight;
						result[i].YourWeightInd = true;
						add = true;
						break;
						}
					else if ( weight < result[i].Weight )
						{
						result.Insert(i, new BMITableRecord(bmi, weight, bmiRC.GetDescription(bmi, ageInMonths, female), true));
						add = true;
						break;
						}
					}
				// A weight above every row is appended only for ages of 24 months or more; younger
				// profiles then get no personal row.
				if ( !add )
					{
					if (ageInMonths >= 24)
						{
						result.Add(new BMITableRecord(bmi, weight, bmiRC.GetDescription(bmi, ageInMonths, female), true));
						}
					}
				}
			return result;
			}

		#endregion
		}
	}
