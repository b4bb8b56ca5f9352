using System;

namespace OneAgainst100Planes
{
    /// <summary>
    /// One entry of AllModels.models: a model file under models\, loaded once into an engine object
    /// scaled by size and turned by the given angles.
    /// </summary>
    public class Model
    {
        public  uint        object_handle;
        public  ModelIndex  missile_index;
        private string      file_name;
        private string      skin_file_name;
        private string      sequence_name;
        private double      size;
        private double      rotate_x;
        private double      rotate_z;

        public Model(string file, double model_size, double rotation_z, ObjectType obj_type,
                     ModelIndex missile, string sound, string dead_sound)
            : this(file, null, null, model_size, 0, rotation_z, obj_type, missile, sound, dead_sound)
        {
        }

        public Model(string file, double model_size, double rotation_x, double rotation_z, ObjectType obj_type,
                     ModelIndex missile, string sound, string dead_sound)
            : this(file, null, null, model_size, rotation_x, rotation_z, obj_type, missile, sound, dead_sound)
        {
        }

        /// <summary>
        /// An md2 model, with its skin and the sequence it plays.
        /// </summary>
        public Model(string file, string skin, string sequence, double model_size, double rotation_x, double rotation_z,
                     ObjectType obj_type, ModelIndex missile, string sound, string dead_sound)
        {
            file_name = file;
            skin_file_name = skin;
            sequence_name = sequence;
            size = model_size;
            rotate_x = rotation_x;
            rotate_z = rotation_z;
            missile_index = missile;
        }

        /// <summary>
        /// Loads the model unless it is loaded already and reload is false; 0 in object_handle
        /// means the file could not be loaded.
        /// </summary>
        public void load(bool reload)
        {
            if (object_handle != 0 && !reload)
                return;
            if (object_handle != 0)
                _3dstate._3D.STATE_object_delete(object_handle);

            object_handle = _3dstate._3D.STATE_object_create_from_file("..\\..\\..\\..\\models\\" + file_name);
            if (object_handle == 0)
                return;

            if (skin_file_name != null)
            {
                uint skin = _3dstate._3D.STATE_bitmap_load("..\\..\\..\\..\\models\\" + skin_file_name, -1);
                if (skin != 0)
                    _3dstate._3D.STATE_object_set_bitmap(object_handle, skin, 0);
                uint animation = _3dstate._3D.STATE_object_get_3D_animation(object_handle);
                uint seq = _3dstate._3D.STATE_3D_sequence_get_using_name(animation, sequence_name);
                if (seq != 0)
                    _3dstate._3D.STATE_object_set_3D_sequence(object_handle, seq, 0);
            }

            double[] scale = { size, size, size };
            _3dstate._3D.STATE_object_set_scale(object_handle, scale);
            _3dstate._3D.STATE_object_rotate_x(object_handle, rotate_x, 1);
            _3dstate._3D.STATE_object_rotate_z(object_handle, rotate_z, 1);
        }

        public void enable(bool yes)
        {
            if (object_handle == 0)
                return;
            if (yes)
                _3dstate._3D.STATE_object_enable(object_handle);
            else
                _3dstate._3D.STATE_object_disable(object_handle);
        }

        /// <summary>
        /// Scales the loaded object to a percentage of the model's own size: 100 keeps it, 150 makes
        /// it one and a half times bigger, however often it is called.
        /// </summary>
        public void increase_size(int percent)
        {
            double[] scale = { size, size, size };
            Math3D.Vector.mul_vec(scale, percent / 100.0);
            _3dstate._3D.STATE_object_set_scale(object_handle, scale);
        }
    }

    public static class Game
    {
        /// <summary>
        /// A copy of the object with its polygons and settings; flags go to the engine as they are.
        /// </summary>
        public static uint object_create_copy(uint object_handle, int flags)
        {
            return _3dstate._3D.STATE_object_duplicate(object_handle, flags);
        }
    }
}
