/*
 * Settings screen that lets the user pick the interface language and choose whether a new result
 * is entered at startup. Each change is written straight back through the shared Settings object
 * given to the constructor. The designer code builds the controls from localized resources. On
 * Load, the language combo box is filled with LangItem entries and preselected to the stored
 * language, and the check box mirrors the stored flag. Every later change calls WriteSettings at
 * once, so there is no separate save step, and a Back menu item closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MyWeight
{
    public class FormSettings : FormBase
    {
        private Label label1;
        private ComboBox cbLanguages;
        private Label labelTitle;
        private CheckBox chkbNewResultAtStartup;
        private MenuItem menuItemExit;
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings));
            this.label1 = new System.Windows.Forms.Label();
            this.cbLanguages = new System.Windows.Forms.ComboBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.chkbNewResultAtStartup = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // cbLanguages
            //
            resources.ApplyResources(this.cbLanguages, "cbLanguages");
            this.cbLanguages.Name = "cbLanguages";
            //
            // labelTitle
            //
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Name = "labelTitle";
            //
            // chkbNewResultAtStartup
            //
            resources.ApplyResources(this.chkbNewResultAtStartup, "chkbNewResultAtStartup");
            this.chkbNewResultAtStartup.Name = "chkbNewResultAtStartup";
            this.chkbNewResultAtStartup.CheckStateChanged += new System.EventHandler(this.chkbNewResultAtStartup_CheckStateChanged);
            //
            // FormSettings
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.IndianRed;
            this.Controls.Add(this.chkbNewResultAtStartup);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.cbLanguages);
            this.Controls.Add(this.label1);
            this.MinimizeBox = false;
            this.Name = "FormSettings";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Shared settings object, assigned in the constructor. Load and both change handlers read
        /// or write it, so it must be non-null before the form is shown.
        /// </summary>
        private Settings _Settings = null;

        public FormSettings(Settings settings)
        {
            InitializeComponent();
            ListViewColumnsCreation();
            RefreshResourcesLocale();
            _Settings = settings;
        }
        protected override void LoadMainMenuStructure()
        {
            // Adds a Back item that closes the form, but only when the base form provides a main
            // menu handle; otherwise no menu item is created.
            if (this.MainMenuHandle != null)
            {
                this.menuItemExit = new MenuItem();
                this.menuItemExit.Text = Properties.Resources.GeneralMenuBack;
                this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
                this.MainMenuHandle.MenuItems.Add(this.menuItemExit);
            }
        }
        private void menuItemExit_Click(object sender, EventArgs e) { Close(); }
        private void ListViewColumnsCreation()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        private void FormSettings_Load(object sender, EventArgs e)
        {
            PrepareLanguagesList();
            chkbNewResultAtStartup.Checked = _Settings.NewResultAtStartup;
        }
        /// <summary>
        /// Rebuilds the list on each call and then selects the entry whose language matches the
        /// stored one; if none matches, nothing is selected.
        /// </summary>
        private void PrepareLanguagesList()
        {
            cbLanguages.Items.Clear();
            cbLanguages.BeginUpdate();
            cbLanguages.Items.Add(new LangItem(ELanguages.English, ELanguages.English.ToString()));
            cbLanguages.Items.Add(new LangItem(ELanguages.Polski, ELanguages.Polski.ToString()));
            cbLanguages.Items.Add(new LangItem(ELanguages.Ceske, "České"));
            cbLanguages.Items.Add(new LangItem(ELanguages.Deutsch, ELanguages.Deutsch.ToString()));
            cbLanguages.Items.Add(new LangItem(ELanguages.Norsk, "Norsk"));
            for (int i = 0; i < cbLanguages.Items.Count; ++i)
                if (((LangItem)(cbLanguages.Items[i])).languageType == _Settings.Language)
                {
                    cbLanguages.SelectedIndex = i;
                    break;
                }
            // The handler is attached only after the stored language has been selected, so the
            // preselection does not save settings or show the restart notice.
            cbLanguages.SelectedIndexChanged += new EventHandler(cbLanguages_SelectedIndexChanged);
            cbLanguages.EndUpdate();
        }
        /// <summary>
        /// Stores and saves the chosen language at once and then warns the user, because the
        /// resource culture is only set from this value at startup in Main.
        /// </summary>
        private void cbLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {
            LangItem li = cbLanguages.SelectedItem as LangItem;
            if (li != null)
            {
                _Settings.Language = li.languageType;
                _Settings.WriteSettings();
                MessageBox.Show(Properties.Resources.FormSettingsLangRefresh, Properties.Resources.GeneralWarningCaption);
            }
        }
        private void chkbNewResultAtStartup_CheckStateChanged(object sender, EventArgs e)
        {
            // The check box has no separate save step: every state change overwrites the flag and
            // writes the settings.
            _Settings.NewResultAtStartup = chkbNewResultAtStartup.Checked;
            _Settings.WriteSettings();
        }

        public class LangItem
        {
            public ELanguages languageType = ELanguages.English;
            public string languageName = "";
            public LangItem(ELanguages langType, string langName) { languageType = langType; languageName = langName; }
            /// <summary>
            /// Returns the display name, which the combo box shows as the item text, so for example
            /// Ceske appears as České.
            /// </summary>
            public override string ToString() { return languageName; }
        }
    }
}
