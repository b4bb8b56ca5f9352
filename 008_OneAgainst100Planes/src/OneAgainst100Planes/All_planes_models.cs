/*
 * Holds the game's shared model table and three helpers built on the 3D engine wrapper.
 * AllModels.models is a positional catalogue that Level reads by casting ModelIndex values to int,
 * so every level takes its player plane, enemy, missiles, bombs, tanks and explosion from the same
 * array. Level turns enum-typed settings into numbers and a briefing text when it is built, loads
 * its models when load_level_models is called, and measures elapsed time against level_start_time.
 * Sound loads one file attached to an engine object and sets its volume. Text3D lays text objects
 * out on an arc in front of the camera and keeps them there while turning them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OneAgainst100Planes
{
    /// <summary>
    /// Static holder for the one model table shared by all levels; its entries are created once,
    /// when the class is first touched.
    /// </summary>
    public static class AllModels
    {
        /// <summary>
        /// Entries are looked up by position through (int)ModelIndex, both here in Level and
        /// through each Model's missile_index, so inserting, removing or reordering an entry shifts
        /// every lookup after it; keep the order aligned with the ModelIndex values.
        /// </summary>
        public static Model[] models = new Model[]{
            new Model("airplane\\airplane.x",//Note: "\\" is interpritent as "\".
                                                    2000,
                                                    180,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "plane2.wav",
                                                    null),

            new Model("enemies\\dino\\pterano.3dstate",//Note: "\\" is interpreted as "\".
                                                    6,
                                                    -90,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "hawk.wav",
                                                    "monster_dead1.wav"),

            new Model("enemies\\Fairy\\Faerie.md2",//Note: "\\" is interpreted as "\".
                                                  "enemies\\Fairy\\Faerie_3d.bmp",
                                                    "stand",
                                                    300,
                                                    0,
                                                    -90,
                                                    ObjectType.Plane,
                                                    ModelIndex.None,
                                                    "hawk2.wav",
                                                    "monster_dead6.wav"),

            new Model("airplane\\f16.3dstate",//Note: "\\" is interpreted as "\".
                                                    16,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),
                                                 
            new Model("missiles\\rocket.X",//Note: "\\" is interpreted as "\".
                                                    100,
                                                    -90,
                                                    ObjectType.Missile,
                                                    ModelIndex.None,
                                                    null,
                                                    null),

            new Model("enemies\\Bat\\Bat.3dstate", //Note: "\\" is interpreted as "\".
                                                    3,
                                                    90,
                                                    -50,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "bat1.wav",
                                                    "monster3.wav"),

            new Model("enemies\\DragonFly\\Dragonfly.3dstate",//Note: "\\" is interpreted as "\".
                                                    6,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "bee2.wav",
                                                    "monster1.wav"),

            new Model("enemies\\Fly\\fly.3dstate", //Note: "\\" is interpreted as "\".
                                                   3,
                                                   0,
                                                   ObjectType.Plane,
                                                   ModelIndex.Missile1,
                                                   "fly.wav",
                                                   "monster2.wav"),

            new Model("bombs\\oildrum.3dstate",//Note: "\\" is interpreted as "\".
                                                   100,
                                                   0,
                                                   ObjectType.Bomb,
                                                   ModelIndex.None,
                                                   null,
                                                   null),

            new Model("effects\\explosion.wld", //Note: "\\" is interpreted as "\".
                                                    10000,
                                                    0,
                                                    ObjectType.Unknown,
                                                    ModelIndex.None,
                                                    null,
                                                    null),

            new Model("tanks\\t72bm-tank_des.3dstate", //Note: "\\" is interpreted as "\".
                                                    10,
                                                    180,
                                                    ObjectType.Tank,
                                                    ModelIndex.None,
                                                    null,
                                                    null),
            
            new Model("tanks\\t72bm-tank_des_X1.3dstate", //Note: "\\" is interpreted as "\".
                                                    10,
                                                    180,
                                                    ObjectType.Tank,
                                                    ModelIndex.None,
                                                    null,
                                                    null),

            new Model("airplane\\A-10thunderbolt1.3dstate",//Note: "\\" is interpreted as "\".
                                                    10,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\f111.3dstate",//Note: "\\" is interpreted as "\".
                                                    10,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\junkers52.3dstate",//Note: "\\" is interpreted as "\".
                                                    10,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\junkers88.3dstate",//Note: "\\" is interpreted as "\".
                                                    10,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\ling.3dstate",//Note: "\\" is interpreted as "\".
                                                    10,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\mig29.3dstate",//Note: "\\" is interpreted as "\".
                                                    10,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\SR-17blackbird.3dstate",//Note: "\\" is interpreted as "\".
                                                    15,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\Stealth.3dstate",//Note: "\\" is interpreted as "\".
                                                    20,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null),

            new Model("airplane\\su37-flanker-fighter_rus.3dstate",//Note: "\\" is interpreted as "\".
                                                    15,
                                                    0,
                                                    ObjectType.Plane,
                                                    ModelIndex.Missile1,
                                                    "jet.wav",
                                                    null)
        };
    }

    /// <summary>
    /// One game level: it stores the player and enemy models, enemy behaviour settings and mission
    /// targets, builds the briefing text, loads the models into the engine and tracks the time
    /// limit.
    /// </summary>
    public class Level
    {
        /// <summary>
        /// Shared by every Level and never reset, so it counts constructions over the program's
        /// life; the first Level built gets number 1, the second 2, and so on.
        /// </summary>
        private static int number_of_levels = 0;
        public  Model       player_plane;
        public  Model       player_missile;
        public  Model       enemy_plane;
        /// <summary>
        /// Engine handle of the object enemies fire, filled by load_level_models; zero until then.
        /// </summary>
        public  uint        enemy_missile_obj;
        public  AI          enemy_AI;
        public  EnemyShootingStyle enemy_shooting_style;
        public  double      enemy_speed;
        private EnemySize   enemy_size;
        public  double      enemy_firing_delay;
        public  string      level_name;
        /// <summary>
        /// The four counts below are copied straight from enum values by casting to int, so the
        /// enum values themselves are the numbers used.
        /// </summary>
        public  int         number_of_enemy_planes; 
        public  int         number_of_enemy_tanks; 
        public  int         number_of_enemy_planes_to_kill; 
        public  int         number_of_enemy_tanks_to_kill;
        /// <summary>
        /// Zero or negative means no time limit, both in the briefing text and in
        /// is_level_time_over.
        /// </summary>
        public  double      level_time_limit_in_minutes;
        /// <summary>
        /// Not assigned anywhere in this class; callers must set it when play starts, otherwise
        /// get_time_passed and is_level_time_over measure from DateTime.MinValue.
        /// </summary>
        public  DateTime    level_start_time;
        /// <summary>
        /// These field initialisers run before the constructor body and read AllModels.models by
        /// fixed index, so every Level refers to the same shared Model instances for bomb,
        /// explosion and tanks.
        /// </summary>
        public  Model       bomb = AllModels.models[(int)ModelIndex.Bomb];
        public  Model       explosion = AllModels.models[(int)ModelIndex.Explosion];
        public  Model       tank = AllModels.models[(int)ModelIndex.Tank];
        public  Model       tank_destroyed = AllModels.models[(int)ModelIndex.TankDestroyed];
        public  Model       alternative_plane = AllModels.models[(int)ModelIndex.Piper];
        public  string      level_text;
        public  List<uint>  text3D_objects;
        /// <summary>
        /// Base enemy speed; the EnemySpeed value acts as a percentage of it in the constructor.
        /// </summary>
        private double      default_enemy_speed = 25000;
        private int         level_number;
        private string[]    well_done_texts     = {"Good Job !",
                                                   "Well Done !",
                                                   "Captin, you made it !",
                                                   "You did a good job !",
                                                   "Great, Couldn't have done it better myself !",
                                                   "Great !"};
        /// <summary>
        /// Seeded from the current millisecond, so the seed is only one of 1000 values (0 to 999).
        /// </summary>
        private Random      rnd                 = new Random(DateTime.Now.Millisecond);
       
        public Level(string level_name_str, 
                     double time_limit_in_minutes, 
                     ModelIndex pl_model, 
                     ModelIndex en_model,
                     AI         en_artificial_inteligence,
                     EnemyShootingStyle en_shooting_style,
                     EnemySpeed en_speed,
                     EnemySize  en_size,
                     EnemyAggression en_violent_behavior,
                     EnemyPlanes num_of_enemy_planes,
                     EnemyTanks  num_of_enemy_tanks,
                     Mission    num_of_planes_to_kill,
                     Mission    num_of_tanks_to_kill)
        {
            // Increment before copying, so level numbers start at 1.
            number_of_levels++;
            level_number = number_of_levels;
            level_name = level_name_str;
            level_time_limit_in_minutes = time_limit_in_minutes;
            player_plane = AllModels.models[(int)pl_model];
            // A player plane with no missile of its own falls back to the Missile1 entry, so
            // player_missile is never left null.
            if(player_plane.missile_index != ModelIndex.None)
                player_missile = AllModels.models[(int)player_plane.missile_index];
            else
                player_missile = AllModels.models[(int)ModelIndex.Missile1];
            enemy_plane = AllModels.models[(int)en_model];
            enemy_AI = en_artificial_inteligence;
            enemy_shooting_style = en_shooting_style;
            number_of_enemy_planes = (int)num_of_enemy_planes;
            number_of_enemy_tanks = (int)num_of_enemy_tanks;
            number_of_enemy_planes_to_kill = (int)num_of_planes_to_kill;
            number_of_enemy_tanks_to_kill = (int)num_of_tanks_to_kill;
            // The aggression enum value is used directly as the firing delay.
            enemy_firing_delay = (int)en_violent_behavior;
            // Percentage scaling of the base speed: an EnemySpeed value of 50 gives 25000 * 50 /
            // 100 = 12500. The multiply happens in double because default_enemy_speed is double.
            enemy_speed = default_enemy_speed * (int)en_speed / 100;
            enemy_size = en_size;
            // Must come last, because the text reads the level name, AI type and all counts
            // assigned above.
            create_level_texts();
        }

        private string get_random_well_done_text()
        {
            return well_done_texts[rnd.Next(well_done_texts.Length)];
        }

        /// <summary>
        /// Builds level_text as newline-separated lines: number, quoted name, optional kill
        /// targets, enemy count, time limit, and closing lines.
        /// </summary>
        private void create_level_texts()
        {
            string str = "";
            str += "Level " + level_number + "\n";
            str += "\"" + level_name + "\"\n";

            string planes_str = " plane";
            // Insect AI levels call enemies monsters in every line below.
            if (enemy_AI == AI.Insect)
                planes_str = " monster";
            // The kill line is left out when the target is zero; for example 1 target with Insect
            // AI gives "Shoot down 1 monster", and 3 without it give "Shoot down 3 planes".
            if (number_of_enemy_planes_to_kill > 0)
            {
                str += "Shoot down " + number_of_enemy_planes_to_kill + planes_str;
                if (number_of_enemy_planes_to_kill > 1)
                    str += "s\n";
                else
                    str += "\n";
            }

            // Plural by default, so any count other than exactly 1 reads "tanks"; the line is only
            // added when the target is above zero.
            string tanks_str = " tanks\n";
            if (number_of_enemy_tanks_to_kill == 1)
                tanks_str = " tank\n";
            if (number_of_enemy_tanks_to_kill > 0)
            str += "Destroy " + number_of_enemy_tanks_to_kill + tanks_str;

            // planes_str is still singular here, because the earlier "s" went into str; this
            // plural depends on the total number of enemy planes, not on the kill target. With 5
            // planes the line reads "It is you against 5 planes !".
            if (number_of_enemy_planes > 1)
                planes_str += "s";

            str += "It is you against " + number_of_enemy_planes + planes_str + " !\n";

            if (level_time_limit_in_minutes <= 0)
                str += "There is no time limit\n";
            else
                str += "You must complete your mission within " + level_time_limit_in_minutes + " minutes !\n";

            str += "Good luck !\n";
            str += "Press Continue to go to the next level";

            level_text = str;
        }

        /// <summary>
        /// Returns the engine object enemies fire. enemy_plane must already be loaded, because the
        /// fallback branch copies its object_handle.
        /// </summary>
        private uint load_enemy_missile()
        {
            Model missile;
            // Enemy with its own missile model: load that model and use its handle.
            if (enemy_plane.missile_index != ModelIndex.None)
            {
                missile = AllModels.models[(int)enemy_plane.missile_index];
                missile.load(false);
                return missile.object_handle;
            }
            else
            {
                // Enemy without a missile model: the projectile is a copy of the enemy plane's own
                // object, shrunk to a quarter size.
                uint missile_obj = Game.object_create_copy(enemy_plane.object_handle, 0);
                double[] sc = new double[3];
                _3dstate._3D.STATE_object_get_scale(missile_obj, sc);
                // Each axis is scaled separately, so a scale of (4, 4, 4) becomes (1, 1, 1).
                sc[0] *= 0.25;
                sc[1] *= 0.25;
                sc[2] *= 0.25;
                _3dstate._3D.STATE_object_set_scale(missile_obj, sc);
                // Disabled right after creation so the copy is not shown in the scene.
                _3dstate._3D.STATE_object_disable(missile_obj);
                return missile_obj;
            }
        }

        /// <summary>
        /// Loads every model the level uses into the engine; call before the enemy missile handle
        /// or any of these models' objects are used.
        /// </summary>
        public void load_level_models()
        {
            player_plane.load(false);
            player_missile.load(false);
            enemy_plane.load(false);
            // Enlarged before load_enemy_missile runs, which copies enemy_plane's object in the
            // fallback branch.
            enemy_plane.increase_size((int)enemy_size);
            // Must follow enemy_plane.load, because the fallback path copies the enemy plane's
            // object.
            enemy_missile_obj = load_enemy_missile();
            bomb.load(false);
            explosion.load(false);
            tank.load(false);
            tank_destroyed.load(false);
            alternative_plane.load(false);
        }

        /// <summary>
        /// Only the player plane and the alternative plane are disabled here; enemies, missiles,
        /// bombs and tanks are left as they are.
        /// </summary>
        public void disable_level_objects()
        {
            player_plane.enable(false);
            alternative_plane.enable(false);
        }

        /// <summary>
        /// Elapsed wall-clock time since level_start_time, whether or not the level has a time
        /// limit.
        /// </summary>
        public TimeSpan get_time_passed()
        {
            return DateTime.Now - level_start_time;
        }
        
        /// <summary>
        /// Returns true once elapsed minutes reach the limit. When the limit is zero or negative it
        /// returns false, with an empty string and a zero TimeSpan in the outputs.
        /// </summary>
        public bool is_level_time_over(out string time_left_str, out TimeSpan time_left)
        {
            time_left_str = "";
            time_left = new TimeSpan();

            if(level_time_limit_in_minutes <= 0)
                return false; // There is no time limit

            // Example: a 2.5 minute limit with 1:10 elapsed leaves 1:20, so time_left_str is
            // "01:20" and the result is false.
            DateTime now = DateTime.Now;
            TimeSpan t_span = now - level_start_time;
            time_left = get_time_left(t_span, level_time_limit_in_minutes);
            time_left_str = level_get_time_left_string(time_left);

            // Reaching the limit exactly counts as over.
            if(t_span.TotalMinutes >= level_time_limit_in_minutes)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Limit minus elapsed time; the result turns negative once the limit has passed.
        /// </summary>
        private TimeSpan get_time_left(TimeSpan time_passed, double time_limit_in_minutes)
        {
             // The limit is converted to whole milliseconds in an int: 2.5 minutes becomes 150000.
             // Limits must stay below about 35791 minutes for the value to fit in an int.
             TimeSpan ts_time_limit = new TimeSpan(0, 0, 0, 0,(int)(time_limit_in_minutes * 60000));
             return ts_time_limit - time_passed;
        }

        /// <summary>
        /// Formats a remaining time as "MM:SS", with each part padded to two digits.
        /// </summary>
        private string level_get_time_left_string(TimeSpan time_left)
        {
            // Zero or negative time left shows "00:00" instead of a negative value.
            if (time_left.TotalSeconds <= 0)
                return "00:00";

            // TimeSpan.Minutes is only the 0 to 59 part, so hours are not included in the string.
            string min_str = time_left.Minutes.ToString().PadLeft(2, '0');
            string sec_str = time_left.Seconds.ToString().PadLeft(2, '0');

            return min_str + ":" + sec_str;
        }
    }

    /// <summary>
    /// A sound loaded from the sound folder, attached to an engine object, with a reach distance
    /// and a volume.
    /// </summary>
    public class Sound
    {
        private string  file_name;
        private int     volume;//Volume range is from 0 to 100.
        private uint    object_attached;
        private double  distance_reach;
        public  uint    sound_handle;

        /// <summary>
        /// The sound is loaded at once, so the engine handle is ready when the constructor returns.
        /// </summary>
        public Sound(string file, uint obj, int sound_volume, double sound_distance_reach)
        {
            file_name = file;
            volume = sound_volume;
            object_attached = obj;
            distance_reach = sound_distance_reach;
            Load();
        }
        
        /// <summary>
        /// Loads the file and, on success, sets its volume; sound_handle keeps the raw result, so
        /// it stays zero on failure.
        /// </summary>
        private uint Load()
        {
            // The path is relative to the current directory, going up four levels and then into
            // the sound folder.
            sound_handle = _3dstate._3D.STATE_sound_load("..\\..\\..\\..\\sound\\" + file_name, object_attached, distance_reach);
            // A zero handle means loading failed, so the volume call is skipped.
            if (sound_handle == 0)
                return 0;
            _3dstate._3D.STATE_sound_set_volume(sound_handle, volume);

            return sound_handle;
        }
    }

    /// <summary>
    /// Text lines shown as 3D objects on a circle around a centre point kept a fixed distance ahead
    /// of the camera on the z axis, so the texts can be turned around that centre while following
    /// the camera.
    /// </summary>
    public class Text3D
    {
        private List<uint>  m_text3d_objects;
        /// <summary>
        /// Current centre of the circle; turn_text moves it with the camera.
        /// </summary>
        private double[]    m_3d_text_rotation_center;
        private double      m_3d_text_turning_radius = 200000;//Radius of measurement from 3d-Text to 3d-Text_Rotation center
        
        /// <summary>
        /// Creates one text object per string, places each at the camera and rotates it around the
        /// centre so the texts are spread along an arc. texts must not be empty, because the angle
        /// step divides by its length.
        /// </summary>
        public Text3D(string[] texts, uint font)
        {
            m_text3d_objects = new List<uint>(texts.Length);
            // Get camera's location and create rotation center for the text where the middle text-object will locate
            uint def_camera = _3dstate._3D.STATE_camera_get_default_camera();
            double[] cam_loc = new double[3];
            _3dstate._3D.STATE_camera_get_location1(def_camera, cam_loc);
            m_3d_text_rotation_center = Math3D.Vector.copy(cam_loc);
            m_3d_text_rotation_center[2] += m_3d_text_turning_radius;//--> (x,y,z) of text_3d_rotation_center

            // Integer division: with 4 texts, 270 / 4 gives 67, so the texts are turned by -67,
            // -134, -201 and -268 degrees.
            double angle_to_rotate = 270 / texts.Length;
            double acc_angle = angle_to_rotate;
            
            foreach (string text in texts)
            {
                uint text3df_obj = _3dstate._3D.STATE_object_create_from_text(font, text, 255, 128, 128, 3);// STATE_object_create_from_text() create one 3d-text per call
                // Placed at the camera before rotating, so turning around a centre 200000 units
                // away puts the text on a circle of that radius.
                _3dstate._3D.STATE_object_set_location1(text3df_obj, cam_loc);
                
                _3dstate._3D.STATE_object_rotate_around_point(text3df_obj, -acc_angle, 1, m_3d_text_rotation_center);
                acc_angle += angle_to_rotate;

                // Each text is set to a uniform scale of 1000 on all three axes.
                double[] sc = { 1000, 1000, 1000 };
                _3dstate._3D.STATE_object_set_scale(text3df_obj, sc);

                m_text3d_objects.Add(text3df_obj);
            }
        }

        /// <summary>
        /// Keeps the text arrangement following camera movement: it computes where the centre
        /// should now be, moves every text by the offset from the old centre, then stores the new
        /// centre.
        /// </summary>
        private void update_text_objects_location_according_to_camera()
        {
            //Update text_3d_rotation_center according to camera's movement
            uint def_camera = _3dstate._3D.STATE_camera_get_default_camera();
            double[] cam_loc = new double[3];
            _3dstate._3D.STATE_camera_get_location1(def_camera, cam_loc);
            double[] pov_new_location = Math3D.Vector.copy(cam_loc);
            pov_new_location[2] += m_3d_text_turning_radius;// pov_new_location is the new target location to text_3d_rotation_center

            //Update current text_3d_rotation_center
            double[] vec_pov_camera_diff = Math3D.Vector.copy(pov_new_location);
            Math3D.Vector.sub_vec(vec_pov_camera_diff, m_3d_text_rotation_center);//vec_pov_camera_diff --> the movement vector between current text_3d_rotation_center and target location

            //Move all text3d-objects according to vec_pov_camera_diff
            foreach (uint text3d_obj in m_text3d_objects)
                _3dstate._3D.STATE_object_move(text3d_obj, 0, vec_pov_camera_diff[0], vec_pov_camera_diff[1], vec_pov_camera_diff[2]);

            //update text_3d_rotation_center
            Math3D.Vector.copy(m_3d_text_rotation_center, pov_new_location);
        }

        /// <summary>
        /// Follows the camera first, then turns every text by angle around the centre, so the
        /// rotation uses the up-to-date centre.
        /// </summary>
        public void turn_text(double angle)
        {
            //Adjust text3d_objects location to camera's movement
            update_text_objects_location_according_to_camera();

            //Rotate all text3d objects around the axis-y
            foreach(uint obj in m_text3d_objects)
                _3dstate._3D.STATE_object_rotate_around_point(obj, angle, 1, m_3d_text_rotation_center);
        }

        /// <summary>
        /// Deletes every text object from the engine and empties the list, so later turn_text calls
        /// have no objects to move or rotate.
        /// </summary>
        public void clear()
        {
            foreach (uint obj in m_text3d_objects)
                _3dstate._3D.STATE_object_delete(obj);

            m_text3d_objects.Clear();
        }
    }
}
