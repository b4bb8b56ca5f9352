/*
 * Tests the TrainYard2 form with an animated character. The world and the legs, body, head and
 * weapon model files are written before the form is shown. The legs object carries the character:
 * arrow keys walk it, start and end its WALK or LANDB sequences, play step sounds and stop it at
 * walls. The camera either follows behind it or moves freely with w. OnIdle shoots while aiming,
 * at most once every 0.3 seconds, and set_crosshair_location moves the crosshair layer to the
 * aimed point. A skins list and a light checkbox round out the tests.
 */
extern alias part013;
using System;
using System.Windows.Forms;
using part013::TrainYard2;
using _3dstate;
using Xunit;

public class Part013Tests : EngineTest
{
    readonly TrainYard2 form = new TrainYard2();
    readonly uint camera = _3D.STATE_camera_get_default_camera();
    /// <summary>
    /// The handle is read from the form on every use.
    /// </summary>
    uint Legs => Field<uint>(form, "m_legs_obj");

    public Part013Tests()
    {
        AssetsInDir("models", "sound", "worlds");
        FloorAndWall("worlds/TrainYard/TrainYard.3dstate");
        Md3("models/human_character/Lower.md3", new[] { -10.0, -10, -24 }, new[] { 10.0, 10, 0 });
        Md3("models/human_character/Upper.md3", new[] { -10.0, -10, 0 }, new[] { 10.0, 10, 20 });
        Md3("models/human_character/Head.md3", new[] { -5.0, -5, 20 }, new[] { 5.0, 5, 30 });
        // Each model file is written with two corners. The weapon's spans x from -30 to -10, and
        // the flash test reads that -30 back.
        Md3("models/human_character/railgun.md3", new[] { -30.0, 2, 10 }, new[] { -10.0, 6, 14 });
        Show(form);
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    double[] Loc(uint obj) { double[] l = new double[3]; _3D.STATE_object_get_location1(obj, l); return l; }

    /// <summary>
    /// Returns the lower z of the two box corners, whichever order they come in.
    /// </summary>
    double Bottom(uint obj) { double[,] box = new double[2, 3]; _3D.STATE_object_get_bounding_box(obj, box); return box[1, 2] < box[0, 2] ? box[1, 2] : box[0, 2]; }

    /// <summary>
    /// This is the name of the 3D sequence the object is currently running.
    /// </summary>
    string Playing(uint obj) => _3D.STATE_3D_sequence_get_name2(_3D.STATE_object_get_3D_sequence(obj));

    bool Sounding(string field) => _3D.STATE_sound_is_sound_playing(Field<uint>(form, field)) == 1;

    void Walk() => Call(form, "move_object_according_to_keyboard_input");

    [Fact]
    public void Start_loads_the_world_the_character_on_the_floor_the_flash_the_sounds_and_the_layer()
    {
        Assert.Equal(new[] { "Instructions" }, Dialogs);
        // At start the legs stand with their bottom at z = 0.
        Assert.Equal(0, Bottom(Legs), 6);
        Assert.Equal("LANDB", Playing(Legs));
        Assert.Equal("STAND", Playing(Field<uint>(form, "m_body_obj")));
        foreach (uint sound in Field<uint[]>(form, "m_step_sounds"))
            Assert.NotEqual(0u, sound);
        Assert.NotEqual(0u, Field<uint>(form, "m_crosshair_layer"));
        // The flash stands at the tip of the weapon, its point of smallest x.
        double[] xyz = new double[3];
        _3D.STATE_point_get_xyz(_3D.STATE_polygon_get_first_point(Field<uint>(form, "m_fire_effect_polygon_front")), xyz);
        Assert.Equal(-30, xyz[0], 6);
        Assert.NotEqual(0u, Field<uint>(form, "m_fire_effect_polygon_back"));
    }

    [Fact]
    public void Up_and_Down_walk_the_character_on_the_ground_and_a_wall_stops_it()
    {
        double x = Loc(Legs)[0];
        Holding("Up", Walk);
        // One Up moves the legs 2 units toward -x, switches them to WALK and starts the first step
        // sound.
        Assert.Equal(x - 2, Loc(Legs)[0], 6);
        Assert.Equal("WALK", Playing(Legs));
        Assert.Equal(1, _3D.STATE_sound_is_sound_playing(Field<uint[]>(form, "m_step_sounds")[0]));
        Assert.Equal(5, Bottom(Legs), 6);
        Holding("Down", Walk);
        Assert.Equal(x, Loc(Legs)[0], 6);
        // A call with no key held puts the legs back on LANDB.
        Walk();
        Assert.Equal("LANDB", Playing(Legs));
        Holding("Left", Walk);
        double[] dir = new double[3];
        _3D.STATE_object_get_direction1(Legs, dir);
        // A Left turn leaves the legs' direction with a negative y.
        Assert.True(dir[1] < 0);

        _3D.STATE_object_set_location(Legs, 150, 0, Loc(Legs)[2]);
        _3D.STATE_object_rotate_z(Legs, -1, 0);
        Holding("Up", Walk);
        // Placed at x = 150 and rotated, the character is not moved by Up, and the hit-wall sound
        // plays.
        Assert.Equal(150, Loc(Legs)[0], 6);
        Assert.True(Sounding("m_hit_wall_sound"));
    }

    [Fact]
    public void The_camera_follows_behind_the_character_short_of_walls_or_moves_freely()
    {
        _3D.STATE_object_set_location(Legs, 50, 0, Loc(Legs)[2]);
        Call(form, "put_camera_behind_object", Legs);
        double[] cam = new double[3];
        _3D.STATE_camera_get_location1(camera, cam);
        double target = 50 + Field<double>(form, "m_model_height") / 10;
        // The aimed point is m_model_height / 10 beyond the legs at x = 50, and the camera stands
        // 80% of the way from it to x = 100. For example, a height of 50 gives a point at 55 and a
        // camera at 55 + 0.8 * 45 = 91.
        Assert.Equal(target + 0.8 * (100 - target), cam[0], 6);

        Field<CheckBox>(form, "checkBox_follow_model").Checked = false;
        // Clearing follow_model shows the free-camera instructions.
        Assert.True(Field<Label>(form, "label_instructions").Visible);
        _3D.STATE_camera_set_location(camera, 0, 0, 50);
        _3D.STATE_camera_point_at(camera, 100, 0, 50);
        Holding("w", () => Call(form, "move_camera_according_to_keyboard_input"));
        _3D.STATE_camera_get_location1(camera, cam);
        // w moves the free camera 2 units along +x, but from 85 the same key leaves it in place.
        Assert.Equal(2, cam[0], 6);
        _3D.STATE_camera_set_location(camera, 85, 0, 50);
        Holding("w", () => Call(form, "move_camera_according_to_keyboard_input"));
        _3D.STATE_camera_get_location1(camera, cam);
        Assert.Equal(85, cam[0], 6);
    }

    [Fact]
    public void The_crosshair_follows_the_aimed_point_and_aiming_at_nothing_hits_nothing()
    {
        double[] hit = new double[3];
        // With the start pose, the aim hits nothing and the method returns 0.
        Assert.Equal(0u, (uint)Call(form, "set_crosshair_location", hit, null));

        _3D.STATE_object_rotate_z(Legs, 180, 0);
        double[] legs = Loc(Legs);
        double chest = legs[2] + Field<double>(form, "m_model_height") / 2;
        // The camera is placed at half the model height above the legs and looks along +x.
        _3D.STATE_camera_set_location(camera, 0, 0, chest);
        _3D.STATE_camera_point_at(camera, 100, 0, chest);
        object[] args = { hit, null };
        // Invoked through reflection with an args array, it returns a nonzero polygon and fills
        // hit with x = 100.
        Assert.NotEqual(0u, (uint)form.GetType().GetMethod("set_crosshair_location", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, args));
        Assert.Equal(100, hit[0], 6);
        double[] corner = new double[3];
        _3D.STATE_point_get_xyz(_3D.STATE_polygon_get_first_point(Field<uint>(form, "m_crosshair_layer")), corner);
        Assert.Equal(new[] { 45.0, 45 }, new[] { corner[0], corner[1] });
    }

    [Fact]
    public void Ctrl_while_aiming_shoots_a_mark_with_its_sound_at_most_every_0_3_seconds()
    {
        _3D.STATE_object_rotate_z(Legs, 180, 0);
        // Setting the last shot one second back clears the 0.3-second wait.
        SetField(form, "m_last_shooting", DateTime.Now.AddSeconds(-1));
        Holding("ctrl", () => Call(form, "OnIdle", null, EventArgs.Empty));
        DateTime shot = Field<DateTime>(form, "m_last_shooting");
        Assert.True((DateTime.Now - shot).TotalSeconds < 0.3);
        Assert.True(Sounding("m_shooting_sound"));

        System.Threading.Thread.Sleep(350);
        // 350 ms later, an idle pass with ctrl no longer held leaves the stamp unchanged.
        Call(form, "OnIdle", null, EventArgs.Empty);
        Assert.Equal(shot, Field<DateTime>(form, "m_last_shooting"));
    }

    [Fact]
    public void The_skins_list_dresses_the_character_a_failed_skin_changes_nothing_and_light_switches()
    {
        Field<ListBox>(form, "listBox_skins").SelectedIndex = 1;
        _3D.STATE_polygon_get_bitmap_name(_3D.STATE_object_get_first_polygon(Legs), out string name);
        // Index 1 dresses the legs' first polygon with skin2.
        Assert.Equal("skin2", name);
        Field<string[]>(form, "m_skin_files")[2] = Dir + "/missing.jpg";
        Field<ListBox>(form, "listBox_skins").SelectedIndex = 2;
        _3D.STATE_polygon_get_bitmap_name(_3D.STATE_object_get_first_polygon(Legs), out name);
        // Pointing entry 2 at a missing file and choosing it keeps skin2 in place.
        Assert.Equal("skin2", name);

        Field<CheckBox>(form, "checkBox_light").Checked = true;
        // Checking the light creates a light with a nonzero handle.
        Assert.NotEqual(0u, Field<uint>(form, "m_light"));
    }
}
