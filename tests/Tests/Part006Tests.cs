/*
 * Exercises the StateEngine3D calls of State3D on one engine. A named group gets a three-point
 * polygon, and the polygon is added to the engine before any picking or movement check runs
 * against it. Picking turns a screen point into a 3D point plus the hit object and polygon, and
 * returns -1 on a miss. The movement check reports where a segment meets the polygon. The group,
 * object and light getters return the names given at creation.
 */
extern alias part006;
using part006::State3D;
using Xunit;

public class Part006Tests : EngineTest
{
    [Fact]
    public void The_wrapper_picks_checks_movement_and_reads_names_and_locations()
    {
        uint group = StateEngine3D.STATE_group_create("walls");
        uint wall = StateEngine3D.STATE_polygon_create();
        // Each row is x, y, z and then two texture coordinates. All three points share x = 100, so
        // the triangle lies in the plane x = 100 with y and z running from -50 to 50.
        foreach (double[] p in new[] { new double[] { 100, -50, -50, 0, 0 }, new double[] { 100, 50, -50, 1, 0 }, new double[] { 100, 50, 50, 1, 1 } })
            StateEngine3D.STATE_polygon_add_point(wall, p);
        StateEngine3D.STATE_polygon_set_group(wall, group);
        Assert.Equal(0, StateEngine3D.STATE_engine_add_polygon(wall));

        double[] point = new double[3];
        // Screen point (240, 300) lands on the triangle, and the assertions show the 3D point on x
        // = 100 with positive y and negative z.
        Assert.Equal(0, StateEngine3D.STATE_engine_2D_point_to_3D(240, 300, point, out uint obj, out uint poly));
        Assert.Equal(wall, poly);
        Assert.Equal(100, point[0], 6);
        Assert.True(point[1] > 0 && point[2] < 0);
        // Screen point (400, 240) misses the triangle, so the call returns -1.
        Assert.Equal(-1, StateEngine3D.STATE_engine_2D_point_to_3D(400, 240, point, out obj, out poly));

        double[] hit = new double[3];
        // The segment from x = 0 to x = 200 at y = 10, z = -10 crosses x = 100 inside the
        // triangle, since there z ≤ y. The call returns 0 and the hit is (100, 10, -10).
        Assert.Equal(0, StateEngine3D.STATE_engine_is_movement_possible(new double[] { 0, 10, -10 }, new double[] { 200, 10, -10 }, out poly, hit, out obj));
        Assert.Equal(new[] { 100.0, 10, -10 }, hit);

        StateEngine3D.STATE_group_get_name(group, out string name);
        Assert.Equal("walls", name);
        double[] location = new double[3];
        StateEngine3D.STATE_group_get_location(group, location);
        // This is the centre of the wall's box, with y and z each spanning -50 to 50. The mean of
        // the three points would give y ≈ 16.7 instead.
        Assert.Equal(new[] { 100.0, 0, 0 }, location);
        StateEngine3D.STATE_object_get_name(StateEngine3D.STATE_object_create("box"), out name);
        Assert.Equal("box", name);
        // Here the name is compared through the call's return value, not its out parameter.
        Assert.Equal("sun", StateEngine3D.STATE_light_get_name(StateEngine3D.STATE_light2_create_directional_light("sun", new double[] { 0, 0, -1 }), out name));
    }
}
