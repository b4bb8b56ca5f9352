using System;
using System.Collections.Generic;
using System.Reflection;
using OneAgainst100Planes;
using _3dstate;

namespace OneAgainst100PlanesExample
{
    /// <summary>
    /// Builds a level of the game from the model table, loads its models, checks its time limit and
    /// turns 3D texts around the camera, printing what comes back.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            Level level = new Level("Fairy tale", 0.05, ModelIndex.F16, ModelIndex.Fairy, AI.Insect,
                                    EnemyShootingStyle.AimOnPlayer, EnemySpeed.Normal, EnemySize.Big,
                                    EnemyAggression.Normal, EnemyPlanes.Five, EnemyTanks.Zero,
                                    Mission.Kill_3_Planes, Mission.Kill_0_Tanks);
            Console.WriteLine(level.level_text);

            level.load_level_models();
            double[] scale = new double[3];
            _3D.STATE_object_get_scale(level.enemy_missile_obj, scale);
            Console.WriteLine("Enemy missile: a copy of the enemy at scale " + scale[0]);
            level.disable_level_objects();
            Sound jet = new Sound("jet.wav", level.player_plane.object_handle, 100, 600000);
            Console.WriteLine("Jet sound handle: " + jet.sound_handle);

            level.level_start_time = DateTime.Now;
            string left;
            TimeSpan time_left;
            Console.WriteLine("Time over: " + level.is_level_time_over(out left, out time_left) + ", left " + left);

            uint font = _3D.STATE_font_create("Ariel", 14, 0);
            Text3D texts = new Text3D(new[] { "Level 1", "Fairy tale", "Good luck !" }, font);
            // Text3D keeps its objects to itself; the first one is read to show where it stands.
            uint first = ((List<uint>)typeof(Text3D).GetField("m_text3d_objects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(texts))[0];
            double[] before = new double[3], after = new double[3];
            _3D.STATE_object_get_location1(first, before);
            texts.turn_text(10);
            _3D.STATE_object_get_location1(first, after);
            texts.clear();
            Console.WriteLine(string.Format("First 3D text turned from ({0:0}, {1:0}, {2:0}) to ({3:0}, {4:0}, {5:0}), then cleared",
                                            before[0], before[1], before[2], after[0], after[1], after[2]));
        }
    }
}
