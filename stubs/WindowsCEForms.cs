// Stand-in for Microsoft.WindowsCE.Forms, the Pocket PC platform, which does not exist here:
// a soft input panel that only reports its state, and the LOGFONT type GraphicsTools fills in.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
  public class InputPanel : Component
  {
    private bool _Enabled = false;

    public InputPanel(IContainer container)
    {
      container.Add(this);
    }

    public event EventHandler EnabledChanged;

    public bool Enabled
    {
      get { return _Enabled; }
      set
      {
        if (_Enabled == value) return;
        _Enabled = value;
        if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// There is no panel on screen, so the whole working area stays visible.
    /// </summary>
    public Rectangle VisibleDesktop { get { return Screen.PrimaryScreen.WorkingArea; } }
  }

  public enum LogFontCharSet { Default = 1 }
  public enum LogFontQuality { ClearType = 5 }

  public class LogFont
  {
    public int Height;
    public int Width;
    public int Escapement;
    public int Orientation;
    public int Weight;
    public byte Italic;
    public byte Underline;
    public byte StrikeOut;
    public LogFontCharSet CharSet;
    public int OutPrecision;
    public int ClipPrecision;
    public LogFontQuality Quality;
    public int PitchAndFamily;
    public string FaceName;
  }
}
