using System;
using System.IO;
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

    protected EngineTest()
    {
        // From tests/Tests/bin/Debug the parts' ..\..\..\..\ paths reach the asset folders.
        Environment.CurrentDirectory = Here;
        _3dstate._3D.STATE_engine_close();
        Directory.CreateDirectory(Dir);
    }

    public virtual void Dispose()
    {
        _3dstate._3D.STATE_engine_close();
        Directory.Delete(Dir, true);
    }

    protected static object Call(object target, string method, params object[] args)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        try { return m.Invoke(target, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    protected static T Field<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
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
