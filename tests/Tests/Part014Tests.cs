/*
 * Tests the Viewer form. At start the form lists model files from a folder, optionally including
 * sub-folders, and shows a prompt. Selecting a list entry loads the file, places the camera from
 * the model's size and sets the zoom limits. A zero-volume or unloadable file shows a dialog
 * instead. handle_mouse_dragging zooms on a and z and turns the camera around the model on a drag,
 * and the timer turns the model.
 */
extern alias part014;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using part014::Viewer;
using _3dstate;
using Xunit;

public class Part014Tests : EngineTest
{
    readonly Form1 form = new Form1();
    readonly uint camera = _3D.STATE_camera_get_default_camera();
    ListBox Models => Field<ListBox>(form, "listBox_models");

    public Part014Tests() { Show(form); }

    public override void Dispose() { form.Close(); base.Dispose(); }

    /// <summary>
    /// Writes an object file under the name with two square faces at z = -5 and z = 5, so every
    /// axis spans -5 to 5, and returns its path.
    /// </summary>
    string Cube(string name) => Obj(name,
        new double[] { -5, -5, -5, 5, -5, -5, 5, 5, -5, -5, 5, -5 },
        new double[] { -5, -5, 5, 5, -5, 5, 5, 5, 5, -5, 5, 5 });

    void Choose(string file)
    {
        Models.Items.Add(file);
        // Selecting the added entry triggers the load.
        Models.SelectedItem = file;
    }

    [Fact]
    public void Start_lists_the_model_files_and_sub_folders_count_when_checked()
    {
        Assert.Contains(Models.Items.Cast<string>(), f => f.Replace('\\', '/').EndsWith("models/airplane/f16.3dstate"));
        Assert.True(Field<Label>(form, "label_select_object").Visible);

        Cube("a.x");
        Directory.CreateDirectory(Dir + "/sub");
        File.WriteAllText(Dir + "/sub/b.wld", "");
        File.WriteAllText(Dir + "/notes.txt", "");
        string[] types = Field<string[]>(form, "m_3dfile_types");
        // The folder holds a.x, sub/b.wld and notes.txt. Counting sub-folders finds 2 model files,
        // without them 1, and the .txt file is never counted.
        Assert.Equal(2, (int)Call(form, "fill_list_box_with_files", Dir, types, true));
        Assert.Equal(1, (int)Call(form, "fill_list_box_with_files", Dir, types, false));
        // The scanned folder is shown in the folder text box.
        Assert.Equal(Dir, Field<TextBox>(form, "textBox_folder").Text);
        // Started where the models folder is not, the list is empty.
        Assert.Equal(0, (int)Call(form, "fill_list_box_with_files", Dir + "/missing", types, true));
    }

    [Fact]
    public void Clicking_a_file_loads_it_and_sets_the_camera_from_its_size()
    {
        Choose(Cube("cube.x"));
        Assert.NotEqual(0u, Field<uint>(form, "m_3d_obj"));
        double[] loc = new double[3];
        _3D.STATE_camera_get_location1(camera, loc);
        // For the 10-unit cube the camera starts 10 away on +x, and the zoom limits are 2.5 and
        // 40.
        Assert.Equal(new[] { 10.0, 0, 0 }, loc);
        Assert.Equal(2.5, Field<double>(form, "m_camera_min_distance_to_object"));
        Assert.Equal(40, Field<double>(form, "m_camera_max_distance_to_object"));
        Assert.True(Field<Label>(form, "label_instructions").Visible);
        Assert.Empty(Dialogs);
    }

    [Fact]
    public void A_model_that_fails_to_load_or_has_no_volume_says_so_and_changes_nothing_else()
    {
        Choose(Dir + "/missing.x");
        Assert.Equal(0u, Field<uint>(form, "m_3d_obj"));
        File.WriteAllText(Dir + "/flat.x", "v 0 0 0\nv 1 0 0\nf 1 2\n");
        File.WriteAllText(Dir + "/empty.x", "");
        Choose(Dir + "/empty.x");
        // The missing file gives "Failed to load model", and the empty file gives "Model volume is
        // 0".
        Assert.Equal(new[] { "Failed to load model", "Model volume is 0" }, Dialogs);
        double[] loc = new double[3];
        _3D.STATE_camera_get_location1(camera, loc);
        // Neither failure moves the camera or creates the timer.
        Assert.Equal(new[] { 0.0, 0, 0 }, loc);
        Assert.Null(Field<Timer>(form, "m_timer"));
    }

    [Fact]
    public void A_and_Z_zoom_within_the_limits_and_dragging_turns_the_camera_around_the_model()
    {
        Choose(Cube("cube.x"));
        Holding("a", () => { for (int i = 0; i < 60; i++) Call(form, "handle_mouse_dragging"); });
        // After 60 passes with a held, the distance ends at 2.5 or at most one 0.4 step below it.
        Assert.InRange(Field<double>(form, "m_camera_distance_to_object"), 2.5 - 0.4, 2.5);
        Holding("z", () => { for (int i = 0; i < 100; i++) Call(form, "handle_mouse_dragging"); });
        // After 100 passes with z held, it ends at 40 or at most 0.4 above it.
        Assert.InRange(Field<double>(form, "m_camera_distance_to_object"), 40, 40.4);

        double[] before = new double[3], after = new double[3];
        _3D.STATE_camera_get_direction1(camera, before);
        // A real mouse press at (300, 300), then a 40-pixel drag to the right, turns the view
        // between the two calls.
        Xdotool("mousemove 300 300 mousedown 1");
        Call(form, "handle_mouse_dragging");
        Xdotool("mousemove 340 300");
        Call(form, "handle_mouse_dragging");
        Xdotool("mouseup 1");
        _3D.STATE_camera_get_direction1(camera, after);
        Assert.NotEqual(before[1], after[1], 6);
        double[] loc = new double[3];
        _3D.STATE_camera_get_location1(camera, loc);
        // Through the drag the camera stays at the zoom distance from the origin.
        Assert.Equal(Field<double>(form, "m_camera_distance_to_object"), Math.Sqrt(loc[0] * loc[0] + loc[1] * loc[1] + loc[2] * loc[2]), 6);
    }

    [Fact]
    public void Turn_object_turns_the_model_and_light_switches()
    {
        Choose(Cube("cube.x"));
        uint obj = Field<uint>(form, "m_3d_obj");
        Call(form, "timer_Tick", null, EventArgs.Empty);
        double[] dir = new double[3];
        _3D.STATE_object_get_direction1(obj, dir);
        // One timer tick turns the model by 0.4 degrees, so its direction's y becomes -sin(0.4°).
        Assert.Equal(-Math.Sin(0.4 * Math.PI / 180), dir[1], 9);

        uint light = Field<uint>(form, "m_light");
        Assert.NotEqual(0u, light);
        Field<CheckBox>(form, "checkBox_light").Checked = false;
        Field<CheckBox>(form, "checkBox_light").Checked = true;
        // Clearing and rechecking the light keeps the same light handle.
        Assert.Equal(light, Field<uint>(form, "m_light"));
    }

    [Fact]
    public void Help_shows_the_help_text()
    {
        Call(form, "button_help_Click", null, EventArgs.Empty);
        // Help shows a single dialog.
        Assert.Equal(new[] { "Help" }, Dialogs);
    }
}
