using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyWeight.Tests
{
  /// <summary>
  /// A new, empty data folder made the current one, as the program uses it when the registry
  /// names no folder. English resources, as Program.Main sets them.
  /// </summary>
  public class DataFolder : IDisposable
  {
    private readonly string _Old = Environment.CurrentDirectory;
    public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mw" + Guid.NewGuid().ToString("N"));

    public DataFolder()
    {
      Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\Synelix\\MyWeight").SetValue("Folder", "");
      Directory.CreateDirectory(Path);
      File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bmiagerev.dat"), System.IO.Path.Combine(Path, "bmiagerev.dat"));
      Environment.CurrentDirectory = Path;
      Properties.Resources.Culture = CultureInfo.InvariantCulture;
    }

    public void Dispose()
    {
      Environment.CurrentDirectory = _Old;
      Directory.Delete(Path, true);
    }
  }

  /// <summary>
  /// Steps a user takes, run in order by a timer that keeps ticking inside the modal loops the
  /// program opens. Each step waits until its form is the topmost one.
  /// </summary>
  public class Script
  {
    private readonly Queue<KeyValuePair<Func<Form, bool>, Action<Form>>> _Steps = new Queue<KeyValuePair<Func<Form, bool>, Action<Form>>>();
    private Exception _Error;
    private DateTime _Deadline;
    private bool _Pending;
    private DateTime _NotBefore;
    /// <summary>Forms met so far: one that has left Application.OpenForms but keeps its window is a
    /// closed dialog whose modal loop has not ended yet.</summary>
    private readonly HashSet<Form> _Met = new HashSet<Form>();
    /// <summary>Captions and texts of the message boxes met, in order.</summary>
    public readonly List<string> Boxes = new List<string>();

    public static Form Top
    {
      get { return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible); }
    }

    public Script Then<T>(Action<T> act) where T : Form
    {
      _Steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f is T, f => act((T)f)));
      return this;
    }

    /// <summary>Closes the next message box with the named button, noting its caption.</summary>
    public Script Box(string button = "OK")
    {
      _Steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => f.GetType().Name == "MessageBoxForm", f =>
      {
        Boxes.Add(f.Text + ": " + F<string>(f, "msgbox_text"));
        Button b = f.Controls.OfType<Button>().First(c => c.Text.Replace("&", "") == button);
        b.PerformClick();
      }));
      return this;
    }

    /// <summary>Lets the program run for a while before the next step, as while a panel is held.</summary>
    public Script Wait(int ms)
    {
      _Steps.Enqueue(new KeyValuePair<Func<Form, bool>, Action<Form>>(f => true, f => _NotBefore = DateTime.Now.AddMilliseconds(ms)));
      return this;
    }

    private static System.Collections.Concurrent.BlockingCollection<Action> _UiQueue;

    /// <summary>
    /// Every form of every test lives on one thread, as in the program: Mono's Windows Forms
    /// does not take forms from the changing threads the test runner uses.
    /// </summary>
    private static void OnUiThread(Action act)
    {
      lock (typeof(Script))
        if (_UiQueue == null)
        {
          _UiQueue = new System.Collections.Concurrent.BlockingCollection<Action>();
          System.Threading.Thread t = new System.Threading.Thread(() => { foreach (Action a in _UiQueue.GetConsumingEnumerable()) a(); });
          t.IsBackground = true;
          t.SetApartmentState(System.Threading.ApartmentState.STA);
          t.Start();
        }
      Exception error = null;
      using (System.Threading.ManualResetEventSlim done = new System.Threading.ManualResetEventSlim())
      {
        _UiQueue.Add(() => { try { act(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
        done.Wait();
      }
      if (error != null) throw new Exception(error.Message, error);
    }

    public void Run(Action start, int seconds = 30)
    {
      OnUiThread(() => RunHere(start, seconds));
    }

    private void RunHere(Action start, int seconds)
    {
      Timer timer = new Timer();
      timer.Interval = 50;
      timer.Tick += delegate { Tick(); };
      _Deadline = DateTime.Now.AddSeconds(seconds);
      timer.Start();
      try { start(); }
      finally { timer.Stop(); timer.Dispose(); }
      if (_Error != null) throw new Exception("step failed", _Error);
      Assert.True(_Steps.Count == 0, _Steps.Count + " steps not reached; boxes: " + string.Join(" | ", Boxes));
    }

    private void Tick()
    {
      Form top = Top;
      if (DateTime.Now > _Deadline || _Error != null)
      {
        if (_Error == null) _Error = new TimeoutException("waiting at " + (top == null ? "no form" : top.GetType().Name) + "; boxes: " + string.Join(" | ", Boxes));
        // One form a tick, so that each modal loop ends before the one beneath it.
        if (top != null) top.Close();
        return;
      }
      // A step waits for the modal loop of a closed dialog to end: Mono ends the program's loop
      // only when its main form is closed from that loop, not from a dialog's loop beneath it.
      _Met.UnionWith(Application.OpenForms.Cast<Form>());
      if (_Met.Any(f => f.IsHandleCreated && !Application.OpenForms.Cast<Form>().Contains(f))) return;
      if (top == null || _Steps.Count == 0 || !_Steps.Peek().Key(top)) return;
      if (_Pending || DateTime.Now < _NotBefore) return;
      // Posted, not run here: Mono fires no timer tick while its handler runs, so a step that
      // opens a dialog must leave the handler first.
      Action<Form> act = _Steps.Dequeue().Value;
      _Pending = true;
      top.BeginInvoke((MethodInvoker)delegate
      {
        _Pending = false;
        try { act(top); }
        catch (Exception ex) { _Error = ex; }
      });
    }

    /// <summary>
    /// Presses (down) or releases the left mouse button on what lies under the middle of a
    /// control, as the mouse does: the message goes to the child control there, if any.
    /// </summary>
    public static void Mouse(object form, string name, bool down)
    {
      Control c = F<Control>(form, name);
      c = c.GetChildAtPoint(new System.Drawing.Point(c.Width / 2, c.Height / 2)) ?? c;
      Call(c, "WndProc", Message.Create(c.Handle, down ? 0x201 : 0x202, (IntPtr)(down ? 1 : 0), IntPtr.Zero));
    }

    /// <summary>Calls a private method of a form, such as an event handler.</summary>
    public static object Call(object o, string name, params object[] args)
    {
      return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
    }

    /// <summary>Runs the program as it starts, through Program.Main.</summary>
    public static void Start()
    {
      typeof(Settings).Assembly.GetType("MyWeight.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    /// <summary>Writes a profile file with its records, as the program writes it.</summary>
    public static void Profile(string file, string name, EUnits units, float height, DateTime birthDay, bool female, params WeightRecordItem[] records)
    {
      DataFile df = new DataFile(file);
      df.Profile.Name = name;
      df.Profile.Units = units;
      df.Profile.Height = height;
      df.Profile.BirthDay = birthDay;
      df.Profile.SexFemale = female;
      df.Records.AddRange(records);
      df.WriteFile();
    }

    /// <summary>The record lines of a profile file, below its header.</summary>
    public static string[] Records(string file = "prof01.mwd")
    {
      return File.ReadAllLines(file).Skip(1).ToArray();
    }

    public static WeightRecordItem Rec(int daysAgo, float weight, float height = 170, EUnits units = EUnits.Metric, string info = "")
    {
      return new WeightRecordItem(DateTime.Now.Date.AddDays(-daysAgo), height, weight, units, info);
    }

    public static void Ini(string lastProfile, bool newResultAtStartup = false)
    {
      Settings s = new Settings();
      s.LastProfileFileName = lastProfile;
      s.NewResultAtStartup = newResultAtStartup;
      s.WriteSettings();
    }

    public static void Set(object form, string name, string text)
    {
      F<Control>(form, name).Text = text;
    }

    public static void Check(object form, string name)
    {
      Control c = F<Control>(form, name);
      if (c is RadioButton) ((RadioButton)c).Checked = true;
      else ((CheckBox)c).Checked = true;
    }

    /// <summary>A private field of a form, such as a control.</summary>
    public static T F<T>(object o, string name)
    {
      for (Type t = o.GetType(); t != null; t = t.BaseType)
      {
        FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (fi != null) return (T)fi.GetValue(o);
      }
      throw new MissingFieldException(o.GetType().Name, name);
    }

    public static void Click(object o, string name)
    {
      object c = F<object>(o, name);
      if (c is MenuItem) ((MenuItem)c).PerformClick();
      else ((Button)c).PerformClick();
    }
  }
}
