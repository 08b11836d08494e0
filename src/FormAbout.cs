/*
 * An about screen that shows version, platform and build text plus two link labels, and closes
 * through a back menu item. The constructor stores the settings, builds the controls and refreshes
 * localized resources. The Load handler then fills the labels, and clicking a link label hands its
 * text, with a URI scheme prefixed, to the shell.
 */
#region Usings

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

#endregion


namespace MyWeight
	{
	/// <summary>
	/// In this screen author and version of this revision of a program is shown.
	/// </summary>
	public class FormAbout : FormBase
	{
        private Label labelVersion3;
        private LinkLabel llabelWebsite;
        private LinkLabel llabelEmail;
        private Label labelVersion2;
        private Label labelVersion1;
        private Label label3;
        private PictureBox pbIcon;
        private Label labelTitle;
        private Label label2;
        private Label label1;
        private MenuItem menuItemExit;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.labelVersion3 = new System.Windows.Forms.Label();
            this.llabelWebsite = new System.Windows.Forms.LinkLabel();
            this.llabelEmail = new System.Windows.Forms.LinkLabel();
            this.labelVersion2 = new System.Windows.Forms.Label();
            this.labelVersion1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // labelVersion3
            //
            resources.ApplyResources(this.labelVersion3, "labelVersion3");
            this.labelVersion3.ForeColor = System.Drawing.Color.Firebrick;
            this.labelVersion3.Name = "labelVersion3";
            //
            // llabelWebsite
            //
            resources.ApplyResources(this.llabelWebsite, "llabelWebsite");
            this.llabelWebsite.Name = "llabelWebsite";
            this.llabelWebsite.TabStop = false;
            this.llabelWebsite.Click += new System.EventHandler(this.llabelWebsite_Click);
            //
            // llabelEmail
            //
            resources.ApplyResources(this.llabelEmail, "llabelEmail");
            this.llabelEmail.Name = "llabelEmail";
            this.llabelEmail.TabStop = false;
            this.llabelEmail.Click += new System.EventHandler(this.llabelEmail_Click);
            //
            // labelVersion2
            //
            resources.ApplyResources(this.labelVersion2, "labelVersion2");
            this.labelVersion2.ForeColor = System.Drawing.Color.Firebrick;
            this.labelVersion2.Name = "labelVersion2";
            //
            // labelVersion1
            //
            resources.ApplyResources(this.labelVersion1, "labelVersion1");
            this.labelVersion1.ForeColor = System.Drawing.Color.Gold;
            this.labelVersion1.Name = "labelVersion1";
            //
            // label3
            //
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Gold;
            this.label3.Name = "label3";
            //
            // pbIcon
            //
            resources.ApplyResources(this.pbIcon, "pbIcon");
            this.pbIcon.Name = "pbIcon";
            //
            // labelTitle
            //
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Name = "labelTitle";
            //
            // label2
            //
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            //
            // FormAbout
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.IndianRed;
            this.Controls.Add(this.labelVersion1);
            this.Controls.Add(this.labelVersion3);
            this.Controls.Add(this.llabelWebsite);
            this.Controls.Add(this.llabelEmail);
            this.Controls.Add(this.labelVersion2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pbIcon);
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.Load += new System.EventHandler(this.FormAbout_Load);
            this.ResumeLayout(false);

        }
		#endregion
		
		#region Members

		private Settings _Settings = null;

		#endregion
		
		#region Constructors

		public FormAbout(Settings settings)
			{
			_Settings = settings;
			InitializeComponent();
			RefreshResourcesLocale();
			}

		#endregion
		
		
		#region Methods

		protected override void LoadMainMenuStructure()
			{
			// The back item is added only when the base form supplies a main menu; without one
			// this form adds no menu item that closes it.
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

		private void FormAbout_Load(object sender, EventArgs e)
			{
			pbIcon.Image = MyWeight.Properties.Resources.About;
			// Version, platform and build come from static Settings members, not from the instance
			// passed to the constructor.
			labelVersion1.Text = MyWeight.Properties.Resources.FormAboutVersion + " " + Settings.ApplicationVersionNumber;
			labelVersion2.Text = MyWeight.Properties.Resources.FormAboutPlatform + ": " + Settings._VersionDestination;
			labelVersion3.Text = "build: " + Settings.ApplicationBuildNumber;
			llabelEmail.Text = "info@weightapp.example";
			llabelWebsite.Text = "www.weightapp.example";
			}

		private void llabelEmail_Click(object sender, EventArgs e)
			{
			// The label text is used as the target, so changing the label changes where the click
			// goes; the mailto: prefix makes the shell open the default mail client.
			Process.Start("mailto:" + llabelEmail.Text, "");
			}

		private void llabelWebsite_Click(object sender, EventArgs e)
			{
			Process.Start("http://" + llabelWebsite.Text, "");
			}


		#endregion
		}
	}
