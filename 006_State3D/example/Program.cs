using System;
using State3D;

namespace State3DExample
{
    /// <summary>
    /// Sets up a small scene through the engine and prints what the wrapper's own members give back:
    /// picking a 2D point, the movement check, and the name and location readers.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            uint group = StateEngine3D.STATE_group_create("wall_group");
            uint wall = StateEngine3D.STATE_polygon_create();
            foreach (double[] point in new[] { new double[] { 100, -50, -50, 0, 0 }, new double[] { 100, 50, -50, 1, 0 },
                                               new double[] { 100, 50, 50, 1, 1 }, new double[] { 100, -50, 50, 0, 1 } })
                StateEngine3D.STATE_polygon_add_point(wall, point);
            StateEngine3D.STATE_polygon_set_group(wall, group);
            StateEngine3D.STATE_engine_add_polygon(wall);
            uint light = StateEngine3D.STATE_light2_create_directional_light("sun", new double[] { -1, -1, -1 });
            uint box = StateEngine3D.STATE_object_create("box");

            // The default camera stands at the origin looking along x, at the wall 100 away.
            double[] point3d = new double[3];
            int ret = StateEngine3D.STATE_engine_2D_point_to_3D(320, 240, point3d, out uint obj, out uint poly);
            Console.WriteLine("2D point (320,240): result " + ret + ", polygon " + (poly == wall ? "wall" : poly.ToString())
                              + ", at (" + string.Join(", ", point3d) + ")");

            double[] hit = new double[3];
            ret = StateEngine3D.STATE_engine_is_movement_possible(new double[] { 0, 0, 0 }, new double[] { 200, 0, 0 },
                                                                  out uint blocking_polygon, hit, out uint blocking_object);
            Console.WriteLine("Move from (0,0,0) to (200,0,0): possible " + ret + ", stopped at (" + string.Join(", ", hit) + ")");

            StateEngine3D.STATE_group_get_name(group, out string group_name);
            double[] location = new double[3];
            StateEngine3D.STATE_group_get_location(group, location);
            Console.WriteLine("Group \"" + group_name + "\" at (" + string.Join(", ", location) + ")");
            StateEngine3D.STATE_object_get_name(box, out string object_name);
            Console.WriteLine("Object \"" + object_name + "\"");
            Console.WriteLine("Light \"" + StateEngine3D.STATE_light_get_name(light, out string light_name) + "\"");
        }
    }
}
