/*
 * Lets the user choose a target path and writes the current profile's weight records to it as
 * comma-separated rows. When the form loads, the path box is set to the application folder. The
 * save dialog changes the box only when it is confirmed. The proceed button reads the profile file
 * named in the settings given to the constructor, builds one row per record and writes them all in
 * one call. A failed write shows an error box instead of the success box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace MyWeight
{
  /// <summary>
  /// Exports the records of the profile file named by Settings.LastProfileFileName as CSV rows
  /// that FormDataImport reads back.
  /// </summary>
  public class FormDataExport : FormBase
  {
    /// <summary>
    /// Created in LoadMainMenuStructure, not in InitializeComponent, so it stays null when the form
    /// has no main menu handle.
    /// </summary>
    private MenuItem menuItemExit;
    private System.Windows.Forms.Label labelTitle;
    private System.Windows.Forms.Button butProceed;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button butSaveFileDlg;
    private System.Windows.Forms.TextBox tbPath;
    private System.Windows.Forms.SaveFileDialog saveFileDialog;
    /// <summary>
    /// Supplies LastProfileFileName when proceeding. It is set in the constructor before
    /// InitializeComponent, so it is in place before any handler can run.
    /// </summary>
    private Settings _Settings = null;
    private System.ComponentModel.IContainer components = null;
    
    //#################################################################################
    public FormDataExport(Settings settings)
    {
      _Settings = settings;
      InitializeComponent();
      RefreshResourcesLocale();
    }

    //#################################################################################
    protected override void LoadMainMenuStructure() 
    {
      if (MainMenuHandle != null)
      {
        menuItemExit = new MenuItem();
        menuItemExit.Text = MyWeight.Properties.Resources.GeneralMenuBack;
        menuItemExit.Click += new EventHandler(menuItemExit_Click);
        MainMenuHandle.MenuItems.Add(menuItemExit);
      }
    }

    //#################################################################################
    private void menuItemExit_Click(object sender, EventArgs e)
    {
      Close();
    }

    //#################################################################################
    private void FormDataExport_Load(object sender, EventArgs e)
    {
      // The box starts at the static Settings.ApplicationPath, not at a file name. Proceeding
      // writes to exactly this text, so the user has to edit it or use the dialog first.
      tbPath.Text = Settings.ApplicationPath;
      saveFileDialog.FileName = tbPath.Text;
    }

    //#################################################################################
    private void ExportData()
    {
      // ReadFile fills Records before any row is built. A profile with no records gives an empty
      // Lines list, and WriteData then creates an empty file.
      DataFile df = new DataFile(_Settings.LastProfileFileName);
      df.ReadFile();

      // One row per record, in the order FormDataImport expects: date, height, weight, units
      // and note, with full-stop decimals.
      SynelixTools.CsvFormat csvFile = new SynelixTools.CsvFormat(tbPath.Text);
      // Example: a metric record of 170 cm and 70.25 kg on 2026-10-01 with the note a, "b"; c
      // becomes 2026-10-01,170.0,70.25,M,"a, ""b""; c". WriteData quotes the note because of its
      // comma and doubles each quote. Any units other than Metric are written as I.
      foreach (WeightRecordItem rec in df.Records)
        csvFile.Lines.Add(new string[] { rec.Date.ToString("yyyy-MM-dd"),
          SynelixTools.Tools.SetFullstopDecimalSeparator(rec.Height.ToString("0.0")),
          SynelixTools.Tools.SetFullstopDecimalSeparator(rec.Weight.ToString("0.00")),
          (rec.Units == EUnits.Metric) ? "M" : "I", rec.Info });

      // WriteData creates or truncates the file. A folder that does not exist makes it return
      // IOExceptionOccured, and the early return keeps the success box from showing as well.
      if (csvFile.WriteData() != SynelixTools.CsvFormat.EExitCode.OK)
      {
        MessageBox.Show(MyWeight.Properties.Resources.FormDataExportImportFileAccess, MyWeight.Properties.Resources.GeneralErrorCaption);
        return;
      }
      MessageBox.Show(MyWeight.Properties.Resources.FormDataExportSuccess, MyWeight.Properties.Resources.GeneralInfoCaption);
    }

    //#################################################################################
    private void butSaveFileDlg_Click(object sender, EventArgs e)
    {
      // Seeding the dialog with the typed path makes it open there. Cancel leaves the box as it
      // was.
      saveFileDialog.FileName = tbPath.Text;

      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        tbPath.Text = saveFileDialog.FileName;
      }
    }

    //#################################################################################
    private void butProceed_Click(object sender, EventArgs e)
    {
      ExportData();
    }

    //#################################################################################
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    //#################################################################################
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDataExport));
      this.labelTitle = new System.Windows.Forms.Label();
      this.butProceed = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.butSaveFileDlg = new System.Windows.Forms.Button();
      this.tbPath = new System.Windows.Forms.TextBox();
      this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this.SuspendLayout();
      // 
      // labelTitle
      // 
      resources.ApplyResources(this.labelTitle, "labelTitle");
      this.labelTitle.ForeColor = System.Drawing.Color.White;
      this.labelTitle.Name = "labelTitle";
      // 
      // butProceed
      // 
      resources.ApplyResources(this.butProceed, "butProceed");
      this.butProceed.Name = "butProceed";
      this.butProceed.TabStop = false;
      this.butProceed.Click += new System.EventHandler(this.butProceed_Click);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // butSaveFileDlg
      // 
      resources.ApplyResources(this.butSaveFileDlg, "butSaveFileDlg");
      this.butSaveFileDlg.Name = "butSaveFileDlg";
      this.butSaveFileDlg.TabStop = false;
      this.butSaveFileDlg.Click += new System.EventHandler(this.butSaveFileDlg_Click);
      // 
      // tbPath
      // 
      resources.ApplyResources(this.tbPath, "tbPath");
      this.tbPath.Name = "tbPath";
      this.tbPath.TabStop = false;
      // 
      // saveFileDialog
      // 
      resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
      // 
      // FormDataExport
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.IndianRed;
      this.Controls.Add(this.butProceed);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.butSaveFileDlg);
      this.Controls.Add(this.tbPath);
      this.Controls.Add(this.labelTitle);
      this.MinimizeBox = false;
      this.Name = "FormDataExport";
      this.Load += new System.EventHandler(this.FormDataExport_Load);
      this.ResumeLayout(false);

    }
  }
}
