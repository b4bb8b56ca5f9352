/*
 * Exercises the part002 _3D_Animation2 form, which animates a figure split into legs, body, head
 * and weapon objects read from the form's fields. Each test shows a fresh form and closes it in
 * Dispose. Playing and Frame report the name and position of the sequence an object plays at that
 * moment, Items gives a list box's entries as text, and Skin names the bitmap on an object's first
 * polygon. Idle calls OnIdle directly, so frame passes happen only where a test asks for them.
 */
extern alias part002;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using part002::animation2;
using _3dstate;
using Xunit;

public class Part002Tests : EngineTest
{
    readonly _3D_Animation2 form = new _3D_Animation2();
    uint Legs => Field<uint>(form, "m_legs_obj");
    uint Body => Field<uint>(form, "m_body_obj");

    public Part002Tests() { Show(form); }

    public override void Dispose() { form.Close(); base.Dispose(); }

    string Playing(uint obj) => _3D.STATE_3D_sequence_get_name2(_3D.STATE_object_get_3D_sequence(obj));

    double Frame(uint obj) => _3D.STATE_3D_sequence_get_current_frame(_3D.STATE_object_get_3D_sequence(obj));

    string[] Items(string list) => Field<ListBox>(form, list).Items.Cast<object>().Select(i => i.ToString()).ToArray();

    void Idle() => Call(form, "OnIdle", null, EventArgs.Empty);

    /// <summary>
    /// A part without a bitmap reports an empty name, which the weapon check relies on.
    /// </summary>
    string Skin(uint obj)
    {
        _3D.STATE_polygon_get_bitmap_name(_3D.STATE_object_get_first_polygon(obj), out string name);
        return name;
    }

    [Fact]
    public void Start_loads_the_four_parts_with_skin_1_and_default_sequences()
    {
        foreach (string part in new[] { "m_legs_obj", "m_body_obj", "m_head_obj", "m_weapon_obj" })
            Assert.NotEqual(0u, Field<uint>(form, part));
        Assert.Equal("skin1", Skin(Legs));
        Assert.Equal("skin1", Skin(Field<uint>(form, "m_head_obj")));
        Assert.Equal("LANDB", Playing(Legs));
        Assert.Equal("STAND", Playing(Body));
        // Only WALK is looked for in the legs list, while the body list must match in order; each
        // entry shows the name and its frame count.
        Assert.Contains("WALK (8 frames)", Items("listBox_legs"));
        Assert.Equal(new[] { "STAND (10 frames)", "ATTACK (6 frames)", "GESTURE (8 frames)" }, Items("listBox_body"));
        _3D.STATE_camera_get_location(_3D.STATE_camera_get_default_camera(), out double x, out double y, out double z);
        Assert.Equal(new[] { 50.0, 0, 0 }, new[] { x, y, z });
        // The two frame lines of each pass are written with one font for all passes.
        Idle();
        // Taken after one pass, this font handle must be followed directly by the next one two
        // passes later, which fails if those passes create fonts of their own.
        uint font = _3D.STATE_font_create("Ariel", 14, 1);
        Idle();
        Idle();
        Assert.Equal(font + 1, _3D.STATE_font_create("Ariel", 14, 1));
    }

    [Fact]
    public void Choosing_in_a_list_plays_that_sequence_on_that_part()
    {
        ListBox legs = Field<ListBox>(form, "listBox_legs"), body = Field<ListBox>(form, "listBox_body");
        // The entry is picked by its text, so the check does not depend on the order of the legs
        // list; only the legs change sequence.
        legs.SelectedIndex = Array.IndexOf(Items("listBox_legs"), "RUN (8 frames)");
        Assert.Equal("RUN", Playing(Legs));
        Assert.Equal("STAND", Playing(Body));
        body.SelectedIndex = 2;
        Assert.Equal("GESTURE", Playing(Body));
    }

    [Fact]
    public void Play_pause_reverse_and_speed_work_for_each_part()
    {
        Button legs = Field<Button>(form, "button_play_pause_legs");
        // Each part has its own button: pausing the legs leaves the body running, and the caption
        // turns to Play.
        legs.PerformClick();
        Assert.Equal("Play", legs.Text);
        Assert.Equal(1, _3D.STATE_3D_sequence_is_paused(_3D.STATE_object_get_3D_sequence(Legs)));
        Assert.Equal(0, _3D.STATE_3D_sequence_is_paused(_3D.STATE_object_get_3D_sequence(Body)));

        Field<CheckBox>(form, "checkBox_reverse_body").Checked = true;
        Field<NumericUpDown>(form, "numericUpDown_body_speed").Value = 2;
        Idle(); Thread.Sleep(60); Idle();
        // The paused legs stay at frame 0 while the body runs.
        Assert.Equal(0, Frame(Legs));
        // 10 frames at 15 a second, twice as fast and backwards: about 8 after 60 ms.
        Assert.InRange(Frame(Body), 6.5, 8.9);

        // A second click resumes the legs and brings back the Pause caption.
        legs.PerformClick();
        Assert.Equal("Pause", legs.Text);
        Assert.Equal(0, _3D.STATE_3D_sequence_is_paused(_3D.STATE_object_get_3D_sequence(Legs)));
    }

    [Fact]
    public void The_skins_list_puts_a_skin_on_legs_body_and_head_and_a_failed_skin_changes_nothing()
    {
        // Index 2 is skin3; the legs, body and head take it, but the weapon keeps no bitmap.
        Field<ListBox>(form, "listBox_skins").SelectedIndex = 2;
        foreach (string part in new[] { "m_legs_obj", "m_body_obj", "m_head_obj" })
            Assert.Equal("skin3", Skin(Field<uint>(form, part)));
        Assert.Equal("", Skin(Field<uint>(form, "m_weapon_obj")));

        // The array is changed in place, so the first entry now names a file that does not exist;
        // choosing it must fail and leave skin3 on the legs.
        Field<string[]>(form, "m_skin_files")[0] = Dir + "/missing.jpg";
        Field<ListBox>(form, "listBox_skins").SelectedIndex = 0;
        Assert.Equal("skin3", Skin(Legs));
    }

    [Fact]
    public void The_weapon_checkbox_shows_and_hides_the_weapon()
    {
        // A gun box spanning x 100 to 110 lies across the ray from the origin to x 200, so a
        // movement check along that ray is blocked (0) and reports the weapon as the object it
        // hit.
        uint weapon = (uint)Call(form, "load_object", Md3("gun.md3", new[] { 100.0, -5, -5 }, new[] { 110.0, 5, 5 }), null, null, null);
        SetField(form, "m_weapon_obj", weapon);
        double[] hit = new double[3];
        Assert.Equal(0, _3D.STATE_engine_is_movement_possible(new double[] { 0, 0, 0 }, new double[] { 200, 0, 0 }, out uint poly, hit, out uint obj));
        Assert.Equal(weapon, obj);

        // Hidden, the weapon no longer blocks the ray (1); shown again, it blocks it once more.
        Field<CheckBox>(form, "checkBox_weapon").Checked = false;
        Assert.Equal(1, _3D.STATE_engine_is_movement_possible(new double[] { 0, 0, 0 }, new double[] { 200, 0, 0 }, out poly, hit, out obj));
        Field<CheckBox>(form, "checkBox_weapon").Checked = true;
        Assert.Equal(0, _3D.STATE_engine_is_movement_possible(new double[] { 0, 0, 0 }, new double[] { 200, 0, 0 }, out poly, hit, out obj));
    }

    [Fact]
    public void Zoom_stays_within_its_limits_and_turning_turns_the_connected_parts()
    {
        Call(form, "button_closer_MouseDown", null, null);
        // Starting from 50, the near limit stops the camera between 19.7 and 20.
        for (int i = 0; i < 200; i++) Call(form, "zoom_camera");
        _3D.STATE_camera_get_location(_3D.STATE_camera_get_default_camera(), out double x, out double y, out double z);
        Assert.InRange(x, 19.7, 20);
        Call(form, "button_closer_MouseUp", null, null);

        // After one pass, all four parts, the weapon included, have a direction y of -sin(1°), so
        // they turn together.
        Idle();
        foreach (string part in new[] { "m_legs_obj", "m_body_obj", "m_head_obj", "m_weapon_obj" })
        {
            double[] dir = new double[3];
            _3D.STATE_object_get_direction1(Field<uint>(form, part), dir);
            Assert.Equal(-Math.Sin(Math.PI / 180), dir[1], 9);
        }
    }

    [Fact]
    public void A_missing_sequence_name_or_a_part_without_animation_changes_nothing()
    {
        // An unknown name returns 0 and leaves LANDB playing.
        Assert.Equal(0u, (uint)Call(form, "set_animation_sequence", Legs, "FLY", false));
        Assert.Equal("LANDB", Playing(Legs));

        string[] before = Items("listBox_legs");
        // The head has no animation, so filling the legs list from it must leave the list as it
        // was.
        Call(form, "fill_sequence_listbox", Field<ListBox>(form, "listBox_legs"), Field<uint>(form, "m_head_obj"));
        Assert.Equal(before, Items("listBox_legs"));
    }
}
