using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Small model and bitmap files made by the tests, a fresh engine for each test, and access to the
/// forms' own handlers and fields.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected static readonly string Here = Path.GetDirectoryName(typeof(EngineTest).Assembly.Location);
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The captions of the modal dialogs that opened, each closed as soon as it showed.
    /// </summary>
    protected readonly List<string> Dialogs = new List<string>();
    readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 20 };
    readonly System.Threading.Timer poster;

    protected EngineTest()
    {
        // From tests/Tests/bin/Debug the parts' ..\..\..\..\ paths reach the asset folders.
        Environment.CurrentDirectory = Here;
        _3dstate._3D.STATE_engine_close();
        Directory.CreateDirectory(Dir);
        closer.Tick += CloseDialogs;
        // A form that renders on every pass can keep the loop from its timers and Idle; a call
        // posted from another thread still gets its turn.
        poster = new System.Threading.Timer(_ =>
        {
            System.Windows.Forms.Form modal = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList().FirstOrDefault(f => f.Modal);
            try { modal?.BeginInvoke((Action)(() => CloseDialogs(null, EventArgs.Empty))); } catch (InvalidOperationException) { }
        }, null, 200, 200);
        // A form that renders on Idle can keep the timer from its turn inside a modal loop.
        System.Windows.Forms.Application.Idle += CloseDialogs;
        closer.Start();
    }

    /// <summary>
    /// Closes each dialog that shows, letting go of the held keys first as a person would.
    /// </summary>
    void CloseDialogs(object sender, EventArgs e)
    {
        StopIdleRendering();
        foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
        {
            if (!f.Modal || !f.Visible) continue;
            if (held != null) { Xdotool("keyup " + held); held = null; }
            // A file dialog is answered as a person would: the next file chosen, then Open.
            object fileDialog = f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Select(fi => fi.GetValue(f)).FirstOrDefault(v => v is System.Windows.Forms.FileDialog);
            if (!showing.Contains(f))
            {
                // Each showing counts once, however many tries it takes to close; the same
                // dialog may show again (a file dialog asked twice) once it has been hidden.
                showing.Add(f);
                Dialogs.Add(f.Text);
                EventHandler hidden = null;
                hidden = (o, a) => { if (!f.Visible) { showing.Remove(f); f.VisibleChanged -= hidden; } };
                f.VisibleChanged += hidden;
                if (fileDialog != null && FileAnswers.Count > 0)
                {
                    ((System.Windows.Forms.FileDialog)fileDialog).FileName = FileAnswers.Dequeue();
                    typeof(System.Windows.Forms.FileDialog).GetField("disable_form_closed_event", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fileDialog, true);
                    f.DialogResult = System.Windows.Forms.DialogResult.OK;
                    f.BeginInvoke((Action)(() => { }));
                    continue;
                }
            }
            if (f.DialogResult == System.Windows.Forms.DialogResult.None)
                f.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Mono's modal loop looks at the result only after a message; a form that renders on
            // Idle sends none, so one is posted.
            f.BeginInvoke((Action)(() => { }));
        }
    }

    readonly HashSet<System.Windows.Forms.Form> showing = new HashSet<System.Windows.Forms.Form>();

    /// <summary>
    /// The files that the next file dialogs choose, in order.
    /// </summary>
    protected readonly Queue<string> FileAnswers = new Queue<string>();

    static string held;

    /// <summary>
    /// Shows the form (its Load runs) and stops its rendering on Idle: the tests call its idle
    /// pass themselves.
    /// </summary>
    protected void Show(System.Windows.Forms.Form form)
    {
        shown = form;
        form.Show();
        form.Activate();
        StopIdleRendering();
    }

    /// <summary>
    /// Takes the shown form's rendering off Idle, also while its Load still shows a dialog, when
    /// Mono would otherwise spin on Idle and never come back to the dialog.
    /// </summary>
    void StopIdleRendering()
    {
        FieldInfo idle = shown?.GetType().GetField("m_idleEventHandler", BindingFlags.Instance | BindingFlags.NonPublic);
        if (idle != null && idle.GetValue(shown) != null) System.Windows.Forms.Application.Idle -= (EventHandler)idle.GetValue(shown);
    }

    System.Windows.Forms.Form shown;

    public virtual void Dispose()
    {
        System.Windows.Forms.Application.Idle -= CloseDialogs;
        closer.Dispose();
        poster.Dispose();
        _3dstate._3D.STATE_engine_close();
        Directory.Delete(Dir, true);
    }

    /// <summary>
    /// Holds keys down on the X server, where the engine reads them, while the action runs.
    /// </summary>
    protected static void Holding(string keys, Action action)
    {
        Xdotool("keydown " + keys);
        held = keys;
        try { action(); }
        finally { if (held != null) Xdotool("keyup " + keys); held = null; }
    }

    protected static void Xdotool(string args)
    {
        using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
            p.WaitForExit();
    }

    /// <summary>
    /// Copies the repository's asset folders into the test's folder and works from four levels
    /// below it, so a part loads the files the test puts there.
    /// </summary>
    protected void AssetsInDir(params string[] folders)
    {
        string root = Path.GetFullPath(Path.Combine(Here, "..", "..", "..", ".."));
        foreach (string folder in folders)
            foreach (string file in Directory.GetFiles(Path.Combine(root, folder), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(Dir, file.Substring(root.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        string work = Path.Combine(Dir, "a", "b", "c", "d");
        Directory.CreateDirectory(work);
        Environment.CurrentDirectory = work;
    }

    /// <summary>
    /// OBJ text: one polygon a line, each given by its points.
    /// </summary>
    protected string Obj(string name, params double[][] polygons)
    {
        var text = new System.Text.StringBuilder();
        int n = 0;
        foreach (double[] poly in polygons)
        {
            for (int i = 0; i < poly.Length; i += 3)
                text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "v {0} {1} {2}\n", poly[i], poly[i + 1], poly[i + 2]);
            text.Append("f");
            for (int i = 0; i < poly.Length / 3; i++) text.Append(" " + (++n));
            text.Append("\n");
        }
        string path = Path.Combine(Dir, name);
        File.WriteAllText(path, text.ToString());
        return path;
    }

    /// <summary>
    /// A box model of the given half size around the origin.
    /// </summary>
    protected string Box(string name, double h) => Obj(name,
        new double[] { -h, -h, -h, h, -h, -h, h, h, -h, -h, h, -h },
        new double[] { -h, -h, h, h, -h, h, h, h, h, -h, h, h },
        new double[] { -h, -h, -h, h, -h, -h, h, -h, h, -h, -h, h },
        new double[] { -h, h, -h, h, h, -h, h, h, h, -h, h, h });

    /// <summary>
    /// A floor 400 by 400 around the origin, and a wall across x = 100.
    /// </summary>
    protected string FloorAndWall(string name) => Obj(name,
        new double[] { -200, -200, 0, 200, -200, 0, 200, 200, 0, -200, 200, 0 },
        new double[] { 100, -200, 0, 100, 200, 0, 100, 200, 100, 100, -200, 100 });

    protected static object Call(object target, string method, params object[] args)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        try { return m.Invoke(target, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    protected static T Field<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }

    protected static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// An md2 of two triangles whose frames are named as given; frame 0 spans x 0..10, y 0..4,
    /// z 0..20.
    /// </summary>
    protected string Md2(string name, params string[] frames)
    {
        byte[][] verts = { new byte[] { 0, 0, 0 }, new byte[] { 10, 0, 0 }, new byte[] { 10, 4, 20 }, new byte[] { 0, 4, 20 } };
        int frameSize = 40 + 4 * verts.Length, ofsTris = 68, ofsFrames = ofsTris + 24;
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write(Encoding.ASCII.GetBytes("IDP2"));
        foreach (int v in new[] { 8, 64, 64, frameSize, 0, verts.Length, 0, 2, 0, frames.Length, 68, 68, ofsTris, ofsFrames, ofsFrames + frameSize * frames.Length, ofsFrames + frameSize * frames.Length })
            w.Write(v);
        foreach (short v in new short[] { 0, 1, 2, 0, 0, 0, 0, 2, 3, 0, 0, 0 })
            w.Write(v);
        foreach (string f in frames)
        {
            foreach (float v in new float[] { 1, 1, 1, 0, 0, 0 })
                w.Write(v);
            w.Write(Encoding.ASCII.GetBytes(f.PadRight(16, '\0')));
            foreach (byte[] v in verts) { w.Write(v); w.Write((byte)0); }
        }
        string path = Path.Combine(Dir, name);
        File.WriteAllBytes(path, s.ToArray());
        return path;
    }

    /// <summary>
    /// An md3 whose frame 0 spans the given box.
    /// </summary>
    protected string Md3(string name, double[] min, double[] max)
    {
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write(Encoding.ASCII.GetBytes("IDP3"));
        w.Write(15);
        w.Write(Encoding.ASCII.GetBytes(name.PadRight(64, '\0')));
        foreach (int v in new[] { 0, 1, 0, 0, 0, 108, 164, 164, 164 })
            w.Write(v);
        foreach (double v in new[] { min[0], min[1], min[2], max[0], max[1], max[2], 0, 0, 0, 0 })
            w.Write((float)v);
        w.Write(Encoding.ASCII.GetBytes("frame0".PadRight(16, '\0')));
        string path = Path.Combine(Dir, name);
        File.WriteAllBytes(path, s.ToArray());
        return path;
    }

    /// <summary>
    /// A 24-bit BMP of one colour.
    /// </summary>
    protected string Bmp(string name, int width, int height, byte r, byte g, byte b)
    {
        int stride = (width * 3 + 3) & ~3;
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write((byte)'B'); w.Write((byte)'M');
        w.Write(54 + stride * height); w.Write(0); w.Write(54);
        w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24);
        w.Write(0); w.Write(stride * height); w.Write(2835); w.Write(2835); w.Write(0); w.Write(0);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < stride; x++)
                w.Write(x >= width * 3 ? (byte)0 : x % 3 == 0 ? b : x % 3 == 1 ? g : r);
        string path = Path.Combine(Dir, name);
        File.WriteAllBytes(path, s.ToArray());
        return path;
    }
}
