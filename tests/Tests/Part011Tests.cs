/*
 * Tests the Terrain2 form. "Create Terrain" asks for an elevation image and then a satellite
 * image, each through a queued file answer and a dialog. It builds the terrain, places the camera
 * and saves the world to Save/terrain.3dstate, whose text the test parses. The keyboard then moves
 * the camera.
 */
extern alias part011;
using System;
using System.IO;
using System.Windows.Forms;
using part011::Terrain2;
using _3dstate;
using Xunit;

public class Part011Tests : EngineTest
{
    Terrain2 form;
    readonly uint camera = _3D.STATE_camera_get_default_camera();

    public Part011Tests()
    {
        AssetsInDir("worlds", "Docs");
        form = new Terrain2();
        Show(form);
    }

    public override void Dispose() { form.Close(); base.Dispose(); }

    [Fact]
    public void Create_terrain_builds_it_from_the_two_images_places_the_camera_and_saves_the_world()
    {
        // The answers are used in order: first a white 4 by 4 elevation image, then a green
        // satellite image.
        FileAnswers.Enqueue(Bmp("elevation.bmp", 4, 4, 255, 255, 255));
        FileAnswers.Enqueue(Bmp("satellite.bmp", 4, 4, 0, 200, 0));
        Call(form, "button_create_terrain_Click", null, EventArgs.Empty);
        // Each image choice is preceded by its prompt, and saving ends with a confirmation dialog.
        Assert.Equal(new[] { "Select the elevation data source", "Select the Satellite image", "The world was saved !" }, Dialogs);
        double[] loc = new double[3];
        _3D.STATE_camera_get_location1(camera, loc);
        // After the build the camera stands at (-15000, -15000, 60000).
        Assert.Equal(new[] { -15000.0, -15000, 60000 }, loc);
        string saved = File.ReadAllText(Path.Combine(Environment.CurrentDirectory, "Save", "terrain.3dstate"));
        // A 4 by 4 elevation image gives 3 by 3 cells; the white one stands 120000 high.
        Assert.Equal(9, System.Text.RegularExpressions.Regex.Matches(saved, "^f ", System.Text.RegularExpressions.RegexOptions.Multiline).Count);
        Assert.Contains("v 0 1000000 120000", saved);

        // Then the keys move the camera.
        Holding("h", () => Call(form, "move_camera_according_to_keyboard_input"));
        _3D.STATE_camera_get_location1(camera, loc);
        Assert.True(loc[2] > 60000);
    }

    [Fact]
    public void Help_shows_the_help_text()
    {
        Call(form, "button_help_Click", null, EventArgs.Empty);
        Assert.Equal(new[] { "Istructions" }, Dialogs);
    }
}
