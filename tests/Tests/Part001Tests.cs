/*
 * Drives the part001 Form1 model viewer through its private members and checks the results through
 * the _3D engine calls. Each test gets a fresh form, shown by the constructor and closed in
 * Dispose before the base cleanup. Idle calls the form's OnIdle handler directly, so a frame pass
 * happens only where a test asks for one, and Frame reads the current frame of whatever sequence
 * the model plays at that moment. Most tests first load Walker, an md2 with three stand frames and
 * two run frames, so the sequence list and the frame counts are known in advance.
 */
extern alias part001;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using part001::_3D_animation1;
using _3dstate;
using Xunit;

public class Part001Tests : EngineTest
{
    readonly Form1 form = new Form1();
    ListBox List => Field<ListBox>(form, "listBox_sequences");
    /// <summary>
    /// Read again on every use, since load_md2_object replaces the handle and a failed load leaves
    /// it 0.
    /// </summary>
    uint Model => Field<uint>(form, "m_md2_object");

    public Part001Tests() { Show(form); }

    public override void Dispose() { form.Close(); base.Dispose(); }

    /// <summary>
    /// The frame names group into the two sequences the listing test expects: stand with 3 frames
    /// and run with 2.
    /// </summary>
    string Walker() => Md2("walker.md2", "stand01", "stand02", "stand03", "run1", "run2");

    void Idle() => Call(form, "OnIdle", null, EventArgs.Empty);

    double Frame() => _3D.STATE_3D_sequence_get_current_frame(_3D.STATE_object_get_3D_sequence(Model));

    [Fact]
    public void Start_loads_the_default_model_and_places_the_camera()
    {
        Assert.NotEqual(0u, Model);
        Assert.Empty(List.Items);
        Assert.Equal("Mclain", _3D.STATE_3D_animation_get_name2(Field<uint>(form, "m_3d_animation")));
        _3D.STATE_camera_get_location(_3D.STATE_camera_get_default_camera(), out double x, out double y, out double z);
        Assert.Equal(new[] { 50.0, 0, 0 }, new[] { x, y, z });
        // The blank placeholder has no sequence: the frame line shows "error" and -1.
        Assert.Equal(0u, _3D.STATE_object_get_3D_sequence(Model));
        Idle();
        // The frame line is written with one font for all frames.
        uint font = _3D.STATE_font_create("Ariel", 14, 1);
        // The font created just before is the one the passes should reuse; if either of these two
        // passes made a font of its own, the next handle created would be larger than font + 1.
        Idle();
        Idle();
        Assert.Equal(font + 1, _3D.STATE_font_create("Ariel", 14, 1));
    }

    [Fact]
    public void Turn_object_turns_the_model_on_each_idle_pass_while_checked()
    {
        Call(form, "load_md2_object", Walker());
        double[,] before = new double[2, 3], after = new double[2, 3];
        _3D.STATE_object_get_bounding_box(Model, before);
        Idle();
        _3D.STATE_object_get_bounding_box(Model, after);
        // The auto-turn checkbox starts checked, so a single pass moves the x of the box's second
        // corner; 6 is the number of decimals compared.
        Assert.NotEqual(before[1, 0], after[1, 0], 6);

        // Once unchecked, a further pass leaves that corner where the last reading found it.
        Field<CheckBox>(form, "checkBox_auto_turn").Checked = false;
        Idle();
        _3D.STATE_object_get_bounding_box(Model, before);
        Assert.Equal(after[1, 0], before[1, 0], 6);
    }

    [Fact]
    public void Loading_an_md2_lists_its_sequences_and_a_failed_load_empties_the_list()
    {
        Call(form, "load_md2_object", Walker());
        Assert.Equal(new[] { "stand (3 frames)", "run (2 frames)" }, List.Items.Cast<object>().Select(i => i.ToString()));

        // A file with text instead of md2 data makes the load fail, which must reset the handle to
        // 0 and empty the list.
        System.IO.File.WriteAllText(Dir + "/broken.md2", "not an md2");
        Call(form, "load_md2_object", Dir + "/broken.md2");
        Assert.Equal(0u, Model);
        Assert.Empty(List.Items);
    }

    [Fact]
    public void Set_skin_puts_the_bitmap_on_the_model()
    {
        Call(form, "load_md2_object", Walker());
        Call(form, "set_skin", Bmp("green_skin.bmp", 4, 4, 0, 255, 0));
        _3D.STATE_polygon_get_bitmap_name(_3D.STATE_object_get_first_polygon(Model), out string name);
        Assert.Equal("green_skin", name);
    }

    [Fact]
    public void Choosing_a_sequence_plays_it()
    {
        Call(form, "load_md2_object", Walker());
        List.SelectedIndex = 1;
        uint run = _3D.STATE_object_get_3D_sequence(Model);
        Assert.Equal("run", _3D.STATE_3D_sequence_get_name2(run));
        Idle();
        // The 60 ms between the two passes lets the time-driven sequence advance past 0.4 frames.
        Thread.Sleep(60);
        Idle();
        Assert.True(Frame() > 0.4, "frame " + Frame());
    }

    [Fact]
    public void Play_pause_reverse_and_speed_control_the_sequence()
    {
        Call(form, "load_md2_object", Walker());
        Button play = Field<Button>(form, "button_play_pause");
        play.PerformClick();
        Assert.Equal("Play", play.Text);
        Idle(); Thread.Sleep(60); Idle();
        // Paused, the frame stays at 0 across the sleep.
        Assert.Equal(0, Frame());

        play.PerformClick();
        Assert.Equal("Pause", play.Text);
        Field<CheckBox>(form, "checkBox_reverse").Checked = true;
        Idle(); Thread.Sleep(60); Idle();
        Assert.InRange(Frame(), 1.9, 2.6);

        Field<CheckBox>(form, "checkBox_reverse").Checked = false;
        // A fresh load, with reverse already off, starts the speed check from a new sequence.
        Call(form, "load_md2_object", Walker());
        Field<NumericUpDown>(form, "numericUpDown1").Value = 2;
        Idle(); Thread.Sleep(60); Idle();
        Assert.InRange(Frame(), 0.95, 2.05);
    }

    [Fact]
    public void Zoom_buttons_move_the_camera_within_the_limits()
    {
        uint camera = _3D.STATE_camera_get_default_camera();
        double x, y, z;
        Call(form, "button_closer_MouseDown", null, null);
        // The closer button only sets the direction; each zoom_camera call makes one step, and
        // after 400 the camera must rest between -0.3 and 0 on x instead of passing through.
        for (int i = 0; i < 400; i++) Call(form, "zoom_camera");
        _3D.STATE_camera_get_location(camera, out x, out y, out z);
        Assert.InRange(x, -0.3, 0);

        Call(form, "button_away_MouseDown", null, null);
        // Moving away, the far limit stops it between 200 and 200.3.
        for (int i = 0; i < 1000; i++) Call(form, "zoom_camera");
        _3D.STATE_camera_get_location(camera, out x, out y, out z);
        Assert.InRange(x, 200, 200.3);

        // Once the button is released, a zoom step leaves the camera where it was.
        Call(form, "button_away_MouseUp", null, null);
        Call(form, "zoom_camera");
        _3D.STATE_camera_get_location(camera, out double x2, out y, out z);
        Assert.Equal(x, x2);
    }

    [Fact]
    public void Light_checkbox_creates_the_light_once_and_switches_it()
    {
        CheckBox light = Field<CheckBox>(form, "checkBox_light");
        // Checking creates the light and stores its handle in m_light; unchecking and checking
        // again must reuse that handle rather than create another.
        light.Checked = true;
        uint handle = Field<uint>(form, "m_light");
        Assert.NotEqual(0u, handle);
        light.Checked = false;
        light.Checked = true;
        Assert.Equal(handle, Field<uint>(form, "m_light"));
    }
}
