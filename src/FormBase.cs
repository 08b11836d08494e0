/*
 * Serves as the base form for the app's screens. On construction it measures the screen DPI,
 * attaches a soft input panel, applies localized control texts from resources and calls the
 * virtual LoadMainMenuStructure so derived forms can fill the main menu. When the input panel is
 * shown or hidden, it resizes and scrolls the control named "panel". It also provides helpers for
 * showing a child dialog while saving and restoring the window caption, and for writing a DataFile
 * with an error message on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Resources;
using Microsoft.WindowsCE.Forms;

namespace MyWeight
{
    /// <summary>
    /// Forma podstawowa dla wszystkich innych form. Zawiera metody obslugi wsp. obrazu.
    /// </summary>
    public class FormBase : System.Windows.Forms.Form
    {
        /// <summary>
        /// Only Disabled vs. anything else matters to InputPanelEnabled; Regular and Numeric both
        /// just enable the panel.
        /// </summary>
        protected enum SIPMode
        {
            Disabled,
            Regular,
            Numeric
        }
        
        /// <summary>
        /// The ratio of the screen DPI to 96 on each axis, e.g. 192 DPI gives 2.0.
        /// </summary>
        protected SizeF _ScaleFactor = new SizeF();
        /// <summary>
        /// Nazwa zadania wg. menadzera zadan WM.
        /// </summary>
        private string _TextTaskManager = "";
        private System.ComponentModel.IContainer components = null;
        private InputPanel inputPanel = null;
        private System.Windows.Forms.MainMenu mainMenu;
        //===================================================================================
        public FormBase()
        {
            // A Graphics object is needed only to read the DPI, so it is disposed right away.
            Graphics g = CreateGraphics();
            _ScaleFactor.Height = g.DpiY / 96;
            _ScaleFactor.Width = g.DpiX / 96;
            g.Dispose();

            components = new System.ComponentModel.Container();
            // The input panel is added to components, so Dispose releases it along with them.
            inputPanel = new InputPanel(components);
            inputPanel.EnabledChanged += new EventHandler(inputPanel_EnabledChanged);
            // InitializeComponent must come before LoadMainMenuStructure because it creates the
            // menu that MainMenuHandle returns. The virtual call runs a derived override before
            // the derived constructor body, so fields that constructor sets are still unset at
            // that point.
            InitializeComponent();
            RefreshResourcesLocale();
            LoadMainMenuStructure();
        }
        //===================================================================================
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBase));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "FormBase";
            this.ResumeLayout(false);
        }
        //===================================================================================
        protected override void OnLoad(EventArgs e)
        {
            // The caption is saved before base.OnLoad, so the value restored later is the one set
            // while the form was being built.
            SetTaskManagerName();
            base.OnLoad(e);

            AutoScaleMode = AutoScaleMode.Dpi;
        }
        //===================================================================================
        /// <summary>
        /// Pobranie nazwy okna do wskaznika Text.
        /// </summary>
        private void SetTaskManagerName()
        {
            _TextTaskManager = Text;
        }
        //===================================================================================
        protected void ChildShowDialogBegin()
        {
            // Call this before a child's ShowDialog and ChildShowDialogEnd after it. The caption
            // stays blank while the child is open.
            Text = "";
        }
        //===================================================================================
        protected void ChildShowDialogEnd(Form childForm)
        {
            Text = _TextTaskManager;
            Activate();
            // The child is disposed here, so callers must read its DialogResult before this call.
            childForm.Dispose();
        }
        //===================================================================================
        protected bool WriteDataFile(DataFile df)
        {
            // A profile file that cannot be written is reported, and the caller keeps its form
            // open; the file on disk stays as it was.
            try { df.WriteFile(); }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.FormDataExportImportFileAccess, Properties.Resources.GeneralErrorCaption);
                return false;
            }
            return true;
        }
        //===================================================================================
        protected void SIPEnabled(Panel p)
        {
            // Shrinks the panel to the desktop area the input panel leaves visible, then scrolls
            // so the focused control's top is at the top of the view.
            p.Width = inputPanel.VisibleDesktop.Width;
            p.Height = inputPanel.VisibleDesktop.Height;
            Control ctrlFocused = FindControlFocused(this.Controls);
            if (ctrlFocused != null) p.AutoScrollPosition = new Point(0, ctrlFocused.Location.Y);
        }
        //===================================================================================
        protected void SIPDisabled(Panel p)
        {
            // Puts the scroll back at the top before returning the panel to the full form size.
            p.AutoScrollPosition = new Point(0, 0);
            p.Width = this.Size.Width;
            p.Height = this.Size.Height;
        }
        //===================================================================================
        private Control FindControlFocused(Control.ControlCollection cc)
        {
            // Depth-first search in collection order; a parent is checked before its children, and
            // the first focused control found is returned.
            if (cc != null) foreach (Control c in cc)
                {
                    if (c.Focused) return c;
                    if (c.Controls.Count > 0)
                    {
                        Control ctrlChild = FindControlFocused(c.Controls);
                        if (ctrlChild != null) return ctrlChild;
                    }
                }
            return null;
        }
        //===================================================================================
        private Control FindControlByName(Control.ControlCollection cc, string name)
        {
            // Same depth-first order as FindControlFocused, with an exact, case-sensitive name
            // match.
            if (cc != null) foreach (Control c in cc)
                {
                    if (c.Name == name) return c;
                    if (c.Controls.Count > 0)
                    {
                        Control ctrlChild = FindControlByName(c.Controls, name);
                        if (ctrlChild != null) return ctrlChild;
                    }
                }
            return null;
        }
        //===================================================================================
        protected MainMenu MainMenuHandle
        {
            get
            {
                return this.mainMenu;
            }
        }
        //===================================================================================
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //===================================================================================
        /// <summary>
        /// Metoda ktora tworzy menu. Operuje na obiekcie 'mainMenu'.
        /// Powinna byc przeciazona.
        /// </summary>
        protected virtual void LoadMainMenuStructure()
        {
            // Derived forms override this to add items to MainMenuHandle instead.
            MainMenuHandle.Dispose();
        }
        //===================================================================================
        private void inputPanel_EnabledChanged(object sender, EventArgs e)
        {
            // The control to resize is found by the fixed name "panel" and must be a Panel for the
            // cast; forms without one are left unchanged.
            Control ctrlSelectPanel = FindControlByName(this.Controls, "panel");
            if (ctrlSelectPanel != null)
            {
                if (inputPanel.Enabled) SIPEnabled((Panel)ctrlSelectPanel);
                else SIPDisabled((Panel)ctrlSelectPanel);
            }
        }
        //===================================================================================
        protected SIPMode InputPanelEnabled
        {
            set
            {
                // This property can only be set; the panel's state is not read back.
                if (value == SIPMode.Disabled)
                {
                    inputPanel.Enabled = false;
                }
                else
                {
                    inputPanel.Enabled = true;
                }
            }
        }
        //===================================================================================
        //===================================================================================
        /// <summary>
        /// Odswieza wszystkie opisy w formie zgodnie z jezykiem wskazanym w Resource z projektu.
        /// </summary>
        protected void RefreshResourcesLocale()
        {
            // Only entries whose attribute is "Text" change anything; other attributes and names
            // that match no control are skipped. A "$this" key matches no child control, so the
            // form's own caption is not set here.
            List<LocalizationData> lstLOF = GetLocalizationDataFromForm(Name);
            foreach (LocalizationData lof in lstLOF)
            {
                Control ctrlFormControl = FindControlByName(this.Controls, lof.ControlName);
                if (ctrlFormControl != null)
                {
                    switch (lof.Attribute)
                    {
                        case "Text":
                            ctrlFormControl.Text = lof.Value;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        //===================================================================================
        private List<LocalizationData> GetLocalizationDataFromForm(string baseName)
        {
            List<LocalizationData> lstLOF = new List<LocalizationData>();
            // The resource base name comes from the assembly name and the form's current Name, so
            // for a form named FormProfiles it is the assembly name followed by ".FormProfiles";
            // the baseName argument is used only to tag the results.
            ResourceManager rm = new System.Resources.ResourceManager(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + Name, System.Reflection.Assembly.GetExecutingAssembly());

            // With parent fallback off, only the exact culture's set is read; if there is none, rs
            // is null and the list comes back empty.
            ResourceSet rs = rm.GetResourceSet(Properties.Resources.Culture, true, false);
            if (rs != null)
            {
                IDictionaryEnumerator de =
                    rs.GetEnumerator();
                while (de.MoveNext())
                {
                    // A key such as "buttonEdit.Text" splits at its first dot into control
                    // "buttonEdit" and attribute "Text". Keys with no dot, or starting with one,
                    // give p < 1 and are skipped.
                    int p = de.Entry.Key.ToString().IndexOf(".");
                    if (p < 1) continue;
                    string controlName = de.Entry.Key.ToString().Substring(0, p);
                    // Everything after the first dot is the attribute, so "a.b.c" gives the
                    // attribute "b.c".
                    string attrName = de.Entry.Key.ToString().Substring(p + 1);
                    if (controlName.Length > 0 && attrName.Length > 0)
                        if(controlName.IndexOf(">>") != 0)
                        {
                            // Keys whose control part starts with ">>" are excluded by the check
                            // above.
                            LocalizationData lof = new LocalizationData();
                            lof.FormName = baseName;
                            lof.ControlName = controlName;
                            lof.Attribute = attrName;
                            lof.Value = de.Entry.Value.ToString();
                            lstLOF.Add(lof);
                        }
                }
            }
            return lstLOF;
        }
        //===================================================================================
        private List<LocalizationData> GetLocalizationDataFromGlobals(string formName)
        {
            List<LocalizationData> lstLOF = new List<LocalizationData>();
            // Reads keys of the form "Form.Control.Attribute" from the shared ".Resources" set and
            // keeps only those for formName.
            ResourceManager rm = new System.Resources.ResourceManager(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Resources", System.Reflection.Assembly.GetExecutingAssembly());

            ResourceSet rs = rm.GetResourceSet(Properties.Resources.Culture, true, false);
            if (rs != null)
            {
                IDictionaryEnumerator de =
                    rs.GetEnumerator();
                while (de.MoveNext())
                {
                    int pf = de.Entry.Key.ToString().IndexOf(".");
                    if (pf < 1) continue;
                    // pc is the second dot. When there is none (-1) or it directly follows the
                    // first dot, which would leave an empty control part, the key is skipped.
                    int pc = de.Entry.Key.ToString().IndexOf(".", pf + 1);
                    if (pc <= pf + 1) continue;
                    string controlFormName = de.Entry.Key.ToString().Substring(0, pf);
                    // For "FormProfiles.buttonNew.Text": pf = 12 and pc = 22, which gives form
                    // "FormProfiles", control "buttonNew" and attribute "Text".
                    string controlName = de.Entry.Key.ToString().Substring(pf + 1, pc - pf - 1);
                    string attrName = de.Entry.Key.ToString().Substring(pc + 1);
                    if (controlFormName.Length > 0 && controlName.Length > 0 && attrName.Length > 0)
                        if(controlName.IndexOf(">>") != 0)
                    if(controlFormName == formName)
                        {
                            LocalizationData lof = new LocalizationData();
                            lof.FormName = controlFormName;
                            lof.ControlName = controlName;
                            lof.Attribute = attrName;
                            lof.Value = de.Entry.Value.ToString();
                            lstLOF.Add(lof);
                        }
                }
            }
            return lstLOF;
        }
    }
}
