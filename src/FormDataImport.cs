/*
 * Imports weight records from a CSV file into the data file of the last used profile. The path box
 * starts at the application folder from Settings and can be changed with a file dialog. Proceed
 * passes the clear checkbox and the overwrite radio button to ImportData. ImportData parses every
 * line, merges it into the loaded records and writes the file only if all lines parse. Checking
 * the clear box disables both radio buttons, and errors and success are reported with message
 * boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace MyWeight
{
  public class FormDataImport : FormBase
  {
    private MenuItem menuItemExit;
    private System.Windows.Forms.Label labelTitle;
    private System.Windows.Forms.CheckBox cbClearData;
    private System.Windows.Forms.RadioButton rbNotOverwrite;
    private System.Windows.Forms.RadioButton rbOverwrite;
    private System.Windows.Forms.Button butProceed;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button butOpenFileDlg;
    private System.Windows.Forms.TextBox tbPath;
    private System.Windows.Forms.OpenFileDialog openFileDialog;
    private System.Windows.Forms.Button butRequirements;
    /// <summary>
    /// Supplies LastProfileFileName, the profile data file that imports are merged into. It is set
    /// in the constructor before any handler can run.
    /// </summary>
    private Settings _Settings = null;
    private System.ComponentModel.IContainer components = null;
    
    //#################################################################################
    public FormDataImport(Settings settings)
    {
      _Settings = settings;
      InitializeComponent();
      RefreshResourcesLocale();
    }

    //#################################################################################
    protected override void LoadMainMenuStructure() 
    {
      // The back item is added only when the base form supplies a main menu; clicking it closes
      // this form.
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
    private void FormDataImport_Load(object sender, EventArgs e)
    {
      // Both the text box and the dialog start at the application folder read from the registry.
      // This may be an empty string if the registry value was empty or had to be created.
      tbPath.Text = Settings.ApplicationPath;
      openFileDialog.FileName = tbPath.Text;
    }

    //#################################################################################
    private void ImportData(bool clearAll, bool overwriteExisting)
    {
      // The reader is built from the path text as it stands, so a path typed by hand is used
      // without going through the dialog.
      SynelixTools.CsvFormat csvFile = new SynelixTools.CsvFormat(tbPath.Text);
      
      SynelixTools.CsvFormat.EExitCode exitCode = csvFile.ReadData();
      if (exitCode == SynelixTools.CsvFormat.EExitCode.OK)
      {
        //---------
        // load data file and clear all if specified
        //---------
        DataFile df = new DataFile(_Settings.LastProfileFileName);
        // Existing records are read first so imported rows can be merged with them. With clearAll
        // they are dropped in memory only; the file changes only when WriteDataFile runs below.
        df.ReadFile();
        if (clearAll)
          df.Records.Clear();

        //---------
        // update and write data
        //---------
        bool inconsistentData = false;
        foreach (string[] line in csvFile.Lines)
        {
          WeightRecordItem rec = new WeightRecordItem();
          // Each line must have exactly four or five fields: date, height, weight, units and
          // optional info. Any other count empties the in-memory records and stops the loop, so no
          // partial import is written.
          if ((line.Length != 4) && (line.Length != 5))
          {
            inconsistentData = true;
            df.Records.Clear();
            break;
          }
          try
          {
            // The date is read from fixed positions: year from characters 0-3, month from 5-6 and
            // day from 8-9. The characters at positions 4 and 7 are not checked. A field that is
            // too short or not a number throws and lands in the catch below.
            rec.Date = new DateTime(int.Parse(line[0].Substring(0, 4)), int.Parse(line[0].Substring(5, 2)), int.Parse(line[0].Substring(8, 2)));
            // Height and weight pass through SetCorrectDecimalSeparator before float.Parse, which
            // reads them with the current culture.
            rec.Height = float.Parse(SynelixTools.Tools.SetCorrectDecimalSeparator(line[1]));
            rec.Weight = float.Parse(SynelixTools.Tools.SetCorrectDecimalSeparator(line[2]));
            // Only an exact "M" gives metric; any other text, including "m", is read as imperial.
            rec.Units = (line[3] == "M") ? EUnits.Metric : EUnits.Imperial;
            rec.Info = (line.Length < 5) ? "" : line[4];
            
            // A date already present is replaced only when overwriting is chosen; otherwise the
            // imported line is skipped. This also applies to a date repeated within the CSV
            // itself, even after clearing.
            if (df.FindRecordByDate(rec.Date) != null)
            {
              if (overwriteExisting)
                df.UpdateRecordByDate(rec.Date, rec);
            }
            else
            {
              df.Records.Add(rec);
              // The records are re-sorted after each added line rather than once at the end.
              df.SortRecords();
            }
          }
          catch (Exception)
          {
            // A parse error in any field is handled like a wrong field count: records cleared,
            // loop left, nothing written.
            inconsistentData = true;
            df.Records.Clear();
            break;
          }
        }
        if (!inconsistentData)
        {
          //---------
          // save last height and last units into profile record
          //---------
          df.ProfileFollowsLastRecord();
          // The success message at the end is reached only when WriteDataFile returns true. On
          // false the method returns without showing it.
          if (!WriteDataFile(df))
            return;
        }
        else
        {
          MessageBox.Show(MyWeight.Properties.Resources.FormDataImportInconsistenData, MyWeight.Properties.Resources.GeneralErrorCaption);
          return;
        }
      }
      else
      {
        // Exit codes other than the two handled below keep the plain fallback text "Error".
        string msg = "Error";
        switch (exitCode)
        {
          case SynelixTools.CsvFormat.EExitCode.NotExistingFile:
              msg = MyWeight.Properties.Resources.FormDataImportNoFile;
              break;
          case SynelixTools.CsvFormat.EExitCode.IOExceptionOccured:
              msg = MyWeight.Properties.Resources.FormDataExportImportFileAccess;
              break;
        }
        MessageBox.Show(msg, MyWeight.Properties.Resources.GeneralErrorCaption);
        return;
      }
      MessageBox.Show(MyWeight.Properties.Resources.FormDataImportSuccess, MyWeight.Properties.Resources.GeneralInfoCaption);
    }

    //#################################################################################
    private void butOpenFileDlg_Click(object sender, EventArgs e)
    {
      // The dialog opens at the current text. If it is cancelled, the path box keeps its previous
      // value.
      openFileDialog.FileName = tbPath.Text;

      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
        tbPath.Text = openFileDialog.FileName;
      }
    }

    //#################################################################################
    private void butProceed_Click(object sender, EventArgs e)
    {
      // The overwrite choice is passed even while its radio buttons are disabled by the clear box.
      // It then still decides what happens to dates repeated within the file.
      ImportData(cbClearData.Checked, rbOverwrite.Checked);
    }

    //#################################################################################
    private void cbClearData_CheckStateChanged(object sender, EventArgs e)
    {
      // Clearing removes all existing records, so both overwrite options are greyed out while the
      // box is checked and enabled again when it is unchecked.
      rbOverwrite.Enabled = !cbClearData.Checked;
      rbNotOverwrite.Enabled = !cbClearData.Checked;
    }

    //#################################################################################
    private void butRequirements_Click(object sender, EventArgs e)
    {
      MessageBox.Show(MyWeight.Properties.Resources.FormDataImportReq, MyWeight.Properties.Resources.GeneralInfoCaption);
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDataImport));
      this.labelTitle = new System.Windows.Forms.Label();
      this.cbClearData = new System.Windows.Forms.CheckBox();
      this.rbNotOverwrite = new System.Windows.Forms.RadioButton();
      this.rbOverwrite = new System.Windows.Forms.RadioButton();
      this.butProceed = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.butOpenFileDlg = new System.Windows.Forms.Button();
      this.tbPath = new System.Windows.Forms.TextBox();
      this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.butRequirements = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // labelTitle
      // 
      resources.ApplyResources(this.labelTitle, "labelTitle");
      this.labelTitle.ForeColor = System.Drawing.Color.White;
      this.labelTitle.Name = "labelTitle";
      // 
      // cbClearData
      // 
      resources.ApplyResources(this.cbClearData, "cbClearData");
      this.cbClearData.Name = "cbClearData";
      this.cbClearData.TabStop = false;
      this.cbClearData.CheckStateChanged += new System.EventHandler(this.cbClearData_CheckStateChanged);
      // 
      // rbNotOverwrite
      // 
      resources.ApplyResources(this.rbNotOverwrite, "rbNotOverwrite");
      this.rbNotOverwrite.Checked = true;
      this.rbNotOverwrite.Name = "rbNotOverwrite";
      this.rbNotOverwrite.TabStop = false;
      // 
      // rbOverwrite
      // 
      resources.ApplyResources(this.rbOverwrite, "rbOverwrite");
      this.rbOverwrite.Name = "rbOverwrite";
      this.rbOverwrite.TabStop = false;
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
      // butOpenFileDlg
      // 
      resources.ApplyResources(this.butOpenFileDlg, "butOpenFileDlg");
      this.butOpenFileDlg.Name = "butOpenFileDlg";
      this.butOpenFileDlg.TabStop = false;
      this.butOpenFileDlg.Click += new System.EventHandler(this.butOpenFileDlg_Click);
      // 
      // tbPath
      // 
      resources.ApplyResources(this.tbPath, "tbPath");
      this.tbPath.Name = "tbPath";
      this.tbPath.TabStop = false;
      // 
      // openFileDialog
      // 
      resources.ApplyResources(this.openFileDialog, "openFileDialog");
      // 
      // butRequirements
      // 
      resources.ApplyResources(this.butRequirements, "butRequirements");
      this.butRequirements.BackColor = System.Drawing.Color.Firebrick;
      this.butRequirements.Name = "butRequirements";
      this.butRequirements.Click += new System.EventHandler(this.butRequirements_Click);
      // 
      // FormDataImport
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.IndianRed;
      this.Controls.Add(this.butRequirements);
      this.Controls.Add(this.butProceed);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.butOpenFileDlg);
      this.Controls.Add(this.tbPath);
      this.Controls.Add(this.rbOverwrite);
      this.Controls.Add(this.rbNotOverwrite);
      this.Controls.Add(this.cbClearData);
      this.Controls.Add(this.labelTitle);
      this.MinimizeBox = false;
      this.Name = "FormDataImport";
      this.Load += new System.EventHandler(this.FormDataImport_Load);
      this.ResumeLayout(false);

    }
  }
}
