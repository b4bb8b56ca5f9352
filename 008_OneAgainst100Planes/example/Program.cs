using System;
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
            texts.turn_text(10);
            texts.clear();
            Console.WriteLine("3D texts turned around the camera and cleared");
        }
    }
}
