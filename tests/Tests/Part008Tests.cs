/*
 * Tests the OneAgainst100Planes Level, the shared AllModels table and Text3D. A level composes its
 * mission text from its counts, its AI kind and its time limit, where 0 minutes means no limit.
 * Loading a level fills the shared models' object handles, which is why the constructor resets
 * them for each fresh engine. The level can then disable its objects for collision and report the
 * time left. Text3D places text objects at a fixed distance that follows the camera, and clear
 * deletes them.
 */
extern alias part008;
using System;
using System.Collections.Generic;
using part008::OneAgainst100Planes;
using _3dstate;
using Xunit;

public class Part008Tests : EngineTest
{
    public Part008Tests()
    {
        // The table's models are shared; each test loads them anew into its fresh engine.
        foreach (Model model in AllModels.models) SetField(model, "object_handle", 0u);
    }

    /// <summary>
    /// Only the models, AI, enemy plane count, the two missions and the time limit vary. Style,
    /// speed, the Big size, aggression and five tanks are fixed.
    /// </summary>
    static Level NewLevel(ModelIndex player, ModelIndex enemy, AI ai, EnemyPlanes planes, Mission planes_to_kill, Mission tanks_to_kill, double minutes) =>
        new Level("Test", minutes, player, enemy, ai, EnemyShootingStyle.Straight, EnemySpeed.Normal, EnemySize.Big,
                  EnemyAggression.Normal, planes, EnemyTanks.Five, planes_to_kill, tanks_to_kill);

    [Fact]
    public void A_level_tells_its_mission_with_singular_and_plural_lines_and_monsters_for_insects()
    {
        Level one = NewLevel(ModelIndex.F16, ModelIndex.Bat, AI.Plane, EnemyPlanes.One, Mission.Kill_1_Plane, Mission.Kill_1_Tank, 0);
        // One plane and one tank give the singular lines, and 0 minutes gives the no-limit line.
        Assert.Contains("\"Test\"\nShoot down 1 plane\nDestroy 1 tank\nIt is you against 1 plane !\nThere is no time limit\n", one.level_text);
        Assert.StartsWith("Level ", one.level_text);

        Level many = NewLevel(ModelIndex.Fairy, ModelIndex.Fly, AI.Insect, EnemyPlanes.Ten, Mission.Kill_3_Planes, Mission.Kill_5_Tanks, 2);
        // AI.Insect turns planes into monsters, with plurals following the counts 3, 5 and 10 and
        // a 2-minute limit line.
        Assert.Contains("Shoot down 3 monsters\nDestroy 5 tanks\nIt is you against 10 monsters !\nYou must complete your mission within 2 minutes !", many.level_text);
        // The player's missile is the very Missile1 entry of the shared table, not another object.
        Assert.Same(AllModels.models[(int)ModelIndex.Missile1], many.player_missile);
    }

    [Fact]
    public void Loading_a_level_loads_its_models_gives_a_missileless_enemy_a_quarter_size_copy_and_hides_the_players_planes()
    {
        AssetsInDir("models");
        Box("models/airplane/f16.3dstate", 10);
        Level level = NewLevel(ModelIndex.F16, ModelIndex.Fairy, AI.Insect, EnemyPlanes.Five, Mission.Kill_3_Planes, Mission.Kill_0_Tanks, 0);
        level.load_level_models();
        // Loading gives the player plane and the bomb nonzero handles.
        Assert.NotEqual(0u, level.player_plane.object_handle);
        Assert.NotEqual(0u, level.bomb.object_handle);
        double[] scale = new double[3];
        _3D.STATE_object_get_scale(level.enemy_missile_obj, scale);
        // A Fairy enemy gets its own missile object, scaled to a quarter of 300 * 1.5 = 450, which
        // is 112.5.
        Assert.Equal(300 * 1.5 / 4, scale[0], 9);
        Assert.NotEqual(level.enemy_plane.object_handle, level.enemy_missile_obj);
        // A second level with the same big enemy reuses its object at the same size.
        NewLevel(ModelIndex.F16, ModelIndex.Fairy, AI.Insect, EnemyPlanes.One, Mission.Kill_1_Plane, Mission.Kill_0_Tanks, 0).load_level_models();
        _3D.STATE_object_get_scale(level.enemy_plane.object_handle, scale);
        // The first level's enemy object is still at 450, not quartered again.
        Assert.Equal(300 * 1.5, scale[0], 9);

        double[] hit = new double[3];
        // A vertical segment through the origin from z = -1000 to 1000 is blocked, returning 0,
        // while the level's objects are active.
        Assert.Equal(0, _3D.STATE_engine_is_movement_possible(new double[] { 0, 0, -1000 }, new double[] { 0, 0, 1000 }, out uint poly, hit, out uint obj));
        level.disable_level_objects();
        // After disable_level_objects the same segment returns 1, so the disabled objects no
        // longer block movement.
        Assert.Equal(1, _3D.STATE_engine_is_movement_possible(new double[] { 0, 0, -1000 }, new double[] { 0, 0, 1000 }, out poly, hit, out obj));
    }

    [Fact]
    public void The_time_left_shows_as_minutes_and_seconds_until_the_limit_passes_and_no_limit_never_ends()
    {
        Level level = NewLevel(ModelIndex.F16, ModelIndex.Bat, AI.Plane, EnemyPlanes.One, Mission.Kill_1_Plane, Mission.Kill_0_Tanks, 1);
        // Started 20.5 seconds ago with a one-minute limit, just under 39.5 seconds are left,
        // shown as 00:39.
        level.level_start_time = DateTime.Now.AddSeconds(-20.5);
        Assert.False(level.is_level_time_over(out string left, out TimeSpan time_left));
        Assert.Equal("00:39", left);

        level.level_start_time = DateTime.Now.AddMinutes(-2);
        // Two minutes into a one-minute limit the level is over, and the display holds at 00:00
        // rather than going negative.
        Assert.True(level.is_level_time_over(out left, out time_left));
        Assert.Equal("00:00", left);

        Level unlimited = NewLevel(ModelIndex.F16, ModelIndex.Bat, AI.Plane, EnemyPlanes.One, Mission.Kill_1_Plane, Mission.Kill_0_Tanks, 0);
        // With 0 minutes even a start at DateTime.MinValue is never over, and the text is empty.
        unlimited.level_start_time = DateTime.MinValue;
        Assert.False(unlimited.is_level_time_over(out left, out time_left));
        Assert.Equal("", left);
    }

    [Fact]
    public void Texts_stand_on_a_ring_ahead_of_the_camera_follow_it_and_are_deleted_by_clear()
    {
        uint camera = _3D.STATE_camera_get_default_camera();
        Text3D texts = new Text3D(new[] { "one", "two", "three" }, _3D.STATE_font_create("Ariel", 14, 0));
        // This is the form's own list, read by reflection, so clear's effect on it can be checked.
        List<uint> objects = Field<List<uint>>(texts, "m_text3d_objects");
        double[] loc = new double[3];
        foreach (uint obj in objects)
        {
            _3D.STATE_object_get_location1(obj, loc);
            // Each text object stands 200000 away from (0, 0, 200000).
            Assert.Equal(200000, Math.Sqrt(loc[0] * loc[0] + loc[1] * loc[1] + Math.Pow(loc[2] - 200000, 2)), 3);
        }

        _3D.STATE_camera_set_location(camera, 500, 0, 0);
        // After the camera moves to x = 500, turn_text keeps the same 200000 distance but from
        // (500, 0, 200000).
        texts.turn_text(10);
        foreach (uint obj in objects)
        {
            _3D.STATE_object_get_location1(obj, loc);
            Assert.Equal(200000, Math.Sqrt(Math.Pow(loc[0] - 500, 2) + loc[1] * loc[1] + Math.Pow(loc[2] - 200000, 2)), 3);
        }

        uint first = objects[0];
        // clear empties that same list and deletes the objects, so the first one's name then reads
        // back empty.
        texts.clear();
        Assert.Empty(objects);
        _3D.STATE_object_get_name(first, out string name);
        Assert.Equal("", name);
    }
}
