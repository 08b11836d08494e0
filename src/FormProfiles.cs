/*
 * Lets the user choose, create, edit or delete a user profile from a combo box filled with profile
 * names from the shared Settings object. New, Edit and Delete each open a FormProfile dialog in
 * the matching mode and refill the list when it returns OK. OK accepts only a name that matches an
 * existing profile; it saves that profile's file name as the last one used and writes the
 * settings. Cancel can first warn when there are no profiles or none has been chosen yet.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MyWeight
{
    public class FormProfiles : FormBase
    {
        private System.Windows.Forms.MenuItem menuItemOK;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.ComboBox comboBoxProfiles;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Button buttonDelete;
        /// <summary>
        /// Supplied by the caller and shared with the child FormProfile dialogs; its PIC collection
        /// is the list of profiles shown here.
        /// </summary>
        Settings _Settings = null;
        private System.ComponentModel.IContainer components = null;
        //-----------------------------------------------------------------------------
        public FormProfiles(Settings settings)
        {
            // By this point the base constructor has already run LoadMainMenuStructure and a
            // localization pass under the name "FormBase". The second pass here uses the name
            // "FormProfiles" set by this form's InitializeComponent.
            InitializeComponent();
            RefreshResourcesLocale();

            _Settings = settings;
        }
        //-----------------------------------------------------------------------------
        protected override void LoadMainMenuStructure()
        {
            // This runs from inside the FormBase constructor, after the base form created the
            // menu, so it must not use fields this constructor sets, such as _Settings.
            if (MainMenuHandle != null)
            {
                menuItemOK = new MenuItem();
                menuItemOK.Text = Properties.Resources.FormProfilesMenuOK;
                menuItemOK.Click += new EventHandler(menuItemOK_Click);

                menuItemCancel = new MenuItem();
                menuItemCancel.Text = Properties.Resources.GeneralMenuCancel;
                menuItemCancel.Click += new EventHandler(menuItemCancel_Click);

                MainMenuHandle.MenuItems.Add(menuItemOK);
                MainMenuHandle.MenuItems.Add(menuItemCancel);
            }
        }
        //-----------------------------------------------------------------------------
        private void menuItemOK_Click(object sender, EventArgs e)
        {
            GoToOK();
        }
        //-----------------------------------------------------------------------------
        private void menuItemCancel_Click(object sender, EventArgs e)
        {
            GoToCancel();
        }
        //-----------------------------------------------------------------------------
        private void FormProfiles_Load(object sender, EventArgs e)
        {
            // Preselects the profile last used; if that file name is unknown, the combo box text
            // is left empty.
            ProfileHeaderItem lastProfile = _Settings.PIC.GetProfileByFileName(_Settings.LastProfileFileName);
            LoadComboBoxProfiles(lastProfile != null ? lastProfile.Name : "");
        }
        //-----------------------------------------------------------------------------
        private bool LoadComboBoxProfiles(string name)
        {
            // Rebuilds the item list from PIC and sets the text to name only when some profile has
            // exactly that name; otherwise the text is cleared. The return value tells whether
            // such a profile was found.
            bool exists = false;
            string tempName = "";
            comboBoxProfiles.Items.Clear();
            foreach (ProfileHeaderItem profile in _Settings.PIC.Profiles)
            {
                comboBoxProfiles.Items.Add(profile.Name);
                if (profile.Name == name)
                {
                    exists = true;
                    tempName = profile.Name;
                }
            }
            comboBoxProfiles.Text = tempName;
            return exists;
        }
        //-----------------------------------------------------------------------------
        private void GoToOK()
        {
            // The combo box text may be typed, so it is checked against the profile names with an
            // exact, case-sensitive match before it is used.
            bool exists = false;
            foreach (ProfileHeaderItem profile in _Settings.PIC.Profiles)
                if (profile.Name == comboBoxProfiles.Text)
                    exists = true;
            if (!exists)
            {
                MessageBox.Show(Properties.Resources.FormProfilesChooseExistProf, Properties.Resources.GeneralErrorCaption);
                return;
            }
            _Settings.LastProfileFileName = _Settings.PIC.GetProfileByName(comboBoxProfiles.Text).FileName;
            _Settings.WriteSettings();
            // Setting DialogResult closes the modal form and returns OK to whoever showed it.
            DialogResult = DialogResult.OK;
        }
        //-----------------------------------------------------------------------------
        private void GoToCancel()
        {
            if (_Settings.PIC.Profiles.Count == 0)
            {
                // Answering OK to the warning keeps this form open; Cancel falls through and
                // closes it with Cancel.
                if (MessageBox.Show(Properties.Resources.FormProfilesNoProfDef, Properties.Resources.GeneralWarningCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    return;
            }
            else if (_Settings.LastProfileFileName.Trim().Length == 0)
            {
                // Reached only when profiles exist but no last-used file name has been stored yet.
                if (MessageBox.Show(Properties.Resources.FormProfilesNoProfChosen, Properties.Resources.GeneralWarningCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    return;
            }
            DialogResult = DialogResult.Cancel;
        }
        //-----------------------------------------------------------------------------
        private void buttonNew_Click(object sender, EventArgs e)
        {
            // MaxProfilesNumber limits how many profiles can exist; at the limit only a warning is
            // shown.
            if (_Settings.PIC.Profiles.Count < Settings.MaxProfilesNumber)
            {
                ProfileHeaderItem phi = new ProfileHeaderItem();
                // phi is filled by the dialog, so after OK its Name is used to select the new
                // entry.
                FormProfile fp = new FormProfile(FormProfile.EMode.NewProfile, phi, _Settings);
                ChildShowDialogBegin();
                bool ok = (fp.ShowDialog() == DialogResult.OK);
                ChildShowDialogEnd(fp);
                if (ok)
                    LoadComboBoxProfiles(phi.Name);
            }
            else
                MessageBox.Show(Properties.Resources.FormProfilesMaxProfReached, Properties.Resources.GeneralWarningCaption);
        }
        //-----------------------------------------------------------------------------
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // The dialog edits this profile object directly, so after OK phi.Name already holds
            // any new name, which is then reselected.
            ProfileHeaderItem phi = _Settings.PIC.GetProfileByName(comboBoxProfiles.Text);
            if (phi != null)
            {
                FormProfile fp = new FormProfile(FormProfile.EMode.EditProfile, phi, _Settings);
                ChildShowDialogBegin();
                bool ok = (fp.ShowDialog() == DialogResult.OK);
                ChildShowDialogEnd(fp);
                if (ok)
                    LoadComboBoxProfiles(phi.Name);
            }
            else
                MessageBox.Show(Properties.Resources.FormProfilesProfNotExistsEdit, Properties.Resources.GeneralErrorCaption);
        }
        //-----------------------------------------------------------------------------
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            ProfileHeaderItem phi = _Settings.PIC.GetProfileByName(comboBoxProfiles.Text);
            if (phi != null)
            {
                FormProfile fp = new FormProfile(FormProfile.EMode.DeleteProfile, phi, _Settings);
                ChildShowDialogBegin();
                bool ok = (fp.ShowDialog() == DialogResult.OK);
                ChildShowDialogEnd(fp);
                // After a deletion nothing is selected, because the refill is given an empty name.
                if (ok)
                    LoadComboBoxProfiles("");
            }
            else
                MessageBox.Show(Properties.Resources.FormProfilesProfNotExistsDelete, Properties.Resources.GeneralErrorCaption);
        }
        //-----------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Releases this form's components and then the base form's own container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //-----------------------------------------------------------------------------
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProfiles));
            this.comboBoxProfiles = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxProfiles
            // 
            resources.ApplyResources(this.comboBoxProfiles, "comboBoxProfiles");
            this.comboBoxProfiles.Name = "comboBoxProfiles";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.BackColor = System.Drawing.Color.Brown;
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.TabStop = false;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.BackColor = System.Drawing.Color.Brown;
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.TabStop = false;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.BackColor = System.Drawing.Color.Brown;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.TabStop = false;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // FormProfiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.IndianRed;
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxProfiles);
            this.MinimizeBox = false;
            this.Name = "FormProfiles";
            this.Load += new System.EventHandler(this.FormProfiles_Load);
            this.ResumeLayout(false);
        }
    }
}
