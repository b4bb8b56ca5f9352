/*
 * Tests the Hello_3D_World2 form. Each test shows the form and loads a floor-and-wall world, then
 * calls move_camera_according_to_keyboard_input with keys held and reads the default camera back.
 * Moves are in STEP units and turns and tilts are in ANGLES degrees, both read from the form's
 * fields. The collision checkbox decides whether a step near the wall is refused.
 */
extern alias part007;
using System;
using System.Windows.Forms;
using part007::Hello_3D_World2;
using _3dstate;
using Xunit;

public class Part007Tests : EngineTest
{
    readonly Form1 form = new Form1();
    readonly uint camera = _3D.STATE_camera_get_default_camera();

    public Part007Tests()
    {
        Show(form);
        // load_world returns a bool, and it must be true so that every test starts from a loaded
        // world.
        Assert.True((bool)Call(form, "load_world", FloorAndWall("yard.wld")));
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    double[] Location() { double[] l = new double[3]; _3D.STATE_camera_get_location1(camera, l); return l; }

    double[] Direction() { double[] d = new double[3]; _3D.STATE_camera_get_direction1(camera, d); return d; }

    void Keys() => Call(form, "move_camera_according_to_keyboard_input");

    [Fact]
    public void Start_loads_the_world_sets_the_step_from_its_size_and_shows_the_instructions()
    {
        Assert.Equal(new[] { "Instructions" }, Dialogs);
        // 400 / 40000 = 0.01, the same distance one held Up moves the camera below.
        Assert.Equal(400 / 40000.0, Field<double>(form, "STEP"), 12);
        Assert.Equal(0, _3D.STATE_engine_is_engine_empty());
    }

    [Fact]
    public void Arrows_move_and_turn_A_and_Z_tilt_and_Q_levels()
    {
        Holding("Up", Keys);
        Assert.Equal(0.01, Location()[0], 9);
        Holding("Down", Keys);
        // The first Down only returns to x = 0, so a second one is needed to reach -0.01.
        Holding("Down", Keys);
        Assert.Equal(-0.01, Location()[0], 9);

        // ANGLES is in degrees. One Left turns the +x direction by it, so the direction's y
        // becomes sin(turn), and Right twice gives -sin(turn).
        double turn = Field<double>(form, "ANGLES") * Math.PI / 180;
        Holding("Left", Keys);
        Assert.Equal(Math.Sin(turn), Direction()[1], 9);
        Holding("Right", Keys);
        Holding("Right", Keys);
        Assert.Equal(-Math.Sin(turn), Direction()[1], 9);

        // a tilts by the same angle, z twice tilts below level, and q brings the z component back
        // to exactly 0.
        Holding("a", Keys);
        Assert.Equal(Math.Sin(turn), Direction()[2], 9);
        Holding("z", Keys);
        Holding("z", Keys);
        Assert.True(Direction()[2] < 0);
        Holding("q", Keys);
        Assert.Equal(0, Direction()[2], 12);
    }

    [Fact]
    public void With_collision_detection_a_wall_stops_the_move()
    {
        // From 99.95, a 0.01 step with collision on leaves x unchanged, while the same step with
        // the checkbox cleared lands at 99.96.
        _3D.STATE_camera_set_location(camera, 99.95, 0, 50);
        Holding("Up", Keys);
        Assert.Equal(99.95, Location()[0], 9);

        Field<CheckBox>(form, "checkBox_collision").Checked = false;
        Holding("Up", Keys);
        Assert.Equal(99.96, Location()[0], 9);
    }
}
