using System;
using System.Runtime.InteropServices;

namespace State3D
{
    public partial class StateApi
    {
        /// <summary>
        /// Bit flags meant to be combined with OR; each nonzero value is a distinct power of two.
        /// USER_DEFINED_BEHAVIOR and MIPMAP_DISABLE are 0 and so add no bit.
        /// </summary>
        public struct LoadConstants
        {
            public const int USER_DEFINED_BEHAVIOR = 0;
            public const int AUTO_BEHAVIOR01 = 1;
            public const int AUTO_BEHAVIOR02 = 2;
            public const int EDITOR_MODE = 4;
            public const int DONT_USE_ZBUFFER = 8;
            public const int RESAMPLE_UP = 16;
            public const int RESAMPLE_CLOSEST = 32;
            public const int RESAMPLE_DOWN = 64;
            public const int MIPMAP_DISABLE = 0;
            public const int MIPMAP_STABLE = 128;
            public const int MIPMAP_RESOLUTION = 512;
            public const int MIPMAP_NORMAL = 1024;
            public const int ENABLE_BRIGHT_LIGHT = 2048;
            public const int ENABLE_VERY_BRIGHT_LIGHT = 4096;
            public const int CREATE_BSP_FOR_DYNAMIC_OBJECTS = 8192;
            public const int NO_BSP_FOR_STATIC_WORLD = 16384;
            public const int DONT_CREATE_ADDITIONAL_BITMAPS = 32768;
            public const int DONT_LOAD_BITMAPS = 65536;
            public const int OUTPUT_RENDER_LOCATIONS = 131072;
            public const int BUILD_BSP_FAST = 262144;
            public const int BUILD_BSP_WITH_LESS_POLYGONS = 524288;
            /// <summary>
            /// The OR of the two build flags, 262144 | 524288 = 786432, so both bits are set at
            /// once.
            /// </summary>
            public const int BUILD_BSP_WITH_MINIMUM_POLYGONS = (BUILD_BSP_FAST | BUILD_BSP_WITH_LESS_POLYGONS);
        }

        /// <summary>
        /// Several values overlap: OK, NO and OFF are all 0, and YES and ON are both 1. Compare a
        /// return value only against the constants that the called function documents.
        /// </summary>
        public struct Constants
        {
            public const int OK = 0;
            public const int VR_ERROR = -1;
            public const int YES = 1;
            public const int NO = 0;
            public const int ON = 1;
            public const int OFF = 0;
            public const int DELETE = 1;
            public const int DISABLE = 2;
        }

        /// <summary>
        /// Powers of two, so these can be combined with OR.
        /// </summary>
        public struct Patches
        {
            public const int ALL_PATCHES = 1;
            public const int REGULAR_PATCHES = 2;
            public const int SHADOW_PATCHES = 4;
        }

        //----------------------------------------------------------------------
        // Engine-Level - Selection
        //----------------------------------------------------------------------

        [DllImport("3DSTATE8.dll")]
        static extern unsafe int STATE_engine_2D_point_to_3D(
                int x, int y, double[] result_xyz,
                uint* selected_object_handle,
                uint* selected_polygon_handle);

        //Parameters:
        //x: input, x value in screen coordinates
        //y: input, y value in screen coordinates
        //result_xyz: output, x,y,z value in world coordinates (if a position returns)
        //selected_object_handle:  output, an object instance number if an object is selected, 0 if none is selected.
        //selected_polygon_handle:  output, a polygon handle if a polygon is selected, 0 if none is selected.

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe int STATE_engine_is_movement_possible(
                           double[] start_location,
                           double[] STATE_end_location,
                           uint* intersected_polygon,
                           double[] intersection,
                            uint* blocking_object);
        //Parameters:
        //		
        //       start_location:  input 3x1 table representing a x-y-z location
        //      end_location:   input 3x1 table representing a x-y-z location 
        //      intersected_polygon:  When the function finds an intersection it 
        //	    returns here the polygon handle pointer (an unique polygon ID number).
        //      intersection:   When the function finds an intersection 
        //	    it returns the point in here, otherwise it just copies the End_location
        //      blocking_object   returns the object handle is such object found to blocks the movement. 0 if no blocks

        // returns:
        //    YES:  if the two points can be connected without any meshes (polygons) 
        //     are intersected in between
        //    NO:   if the line the two points make intersects any polygon
        //    VR_ERROR;  

        //----------------------------------------------------------------------
        // Management Level
        //----------------------------------------------------------------------

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe sbyte* STATE_object_get_name(uint object_handle);

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe sbyte* STATE_polygon_get_name(uint poly_handle);
        //returns NULL if no name found, or polygon inexistent

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe sbyte* STATE_polygon_get_bitmap_name(uint polygon_handle);

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe sbyte* STATE_group_get_name(uint group_handle);

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe void STATE_group_get_location(uint group_handle, double* X, double* Y, double* Z);

        //----------------------------------------------------------------------
        // 3DSTATE Animations  
        //----------------------------------------------------------------------

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe sbyte* STATE_3D_animation_get_name(uint anim3d_handle);

        [DllImport("3DSTATE8.dll")]
        static extern unsafe sbyte* STATE_3D_sequence_get_name(uint sequence3d_handle);

        /// <summary>
        /// Sequential values, not bit flags. Pass exactly one.
        /// </summary>
        public struct AnimationConstatnts
        {
            public const int BITMAP_LIST_FRONT = 1;  //this animation bitmap list is oriented to the front (for debug only)
            public const int BITMAP_LIST_FRONT_SIDED = 2;
            public const int BITMAP_LIST_SIDE = 3;  //this animation bitmap list is oriented to the side
            public const int BITMAP_LIST_BACK_SIDED = 4;
            public const int BITMAP_LIST_BACK = 5;  //this animation bitmap list is oriented to the back (for debug only)
        }

        //----------------------------------------------------------------------
        // Rendering Level - Lights
        //----------------------------------------------------------------------

        public struct Light
        {
            /// <summary>
            /// Sequential modes 0 to 2, not flags.
            /// </summary>
            public const int LIGHT_SET = 0;
            public const int LIGHT_ADD = 1;
            public const int LIGHT_SUBTRACT = 2;
        }
        ;

        [DllImport("3DSTATE8.dll")]
        public static extern unsafe sbyte* STATE_light_get_name(uint light_handle);

        //----------------------------------------------------------------------
        // Management Level - Stereoscopic view
        //----------------------------------------------------------------------

        public struct StereoscopicConstatnts
        {
            public const int OFF = 0;
            public const int CYAN_RED = 1;
            public const int RED_CYAN = 2;
            public const int BLUE_RED = 3;
            public const int RED_BLUE = 4;
            public const int GREEN_RED = 5;
            public const int RED_GREEN = 6;
            /// <summary>
            /// This is a count, not a mode. Valid modes are 0 to 6.
            /// </summary>
            public const int NUMBER_OF_MODES = 7;
        }

        //Chase consts
        public struct Chasing
        {   
            public const int NO_CHASE = 0;
            public const int CHASE_LOCATION = 2;
            public const int CHASE_PRECISE = 3;
            public const int CHASE_FLEXIBLE = 4;
            public const int CHASE_INSIDE_TRACK_BOUNDING_BOX = 6;
            public const int CHASE_PHYSICS = 9;

            /// <summary>
            /// All three track modes below have the 128 bit set: 133 = 128+5, 135 = 128+7, 136 =
            /// 128+8. Masking a mode with this value tells a track mode from the plain modes above.
            /// </summary>
            public const int CHASE_TRACK_FAMILY = 128; // 0x00000080
            public const int CHASE_ON_TRACK = 133; // 0x00000085
            public const int CHASE_TRACK = 135; // 0x00000087
            public const int CHASE_TRACK_AIRPLANE = 136; // 0x00000088
        }

        #region warppers

        /// <summary>
        /// The native call writes the handles through pointers, so they go into stack locals and
        /// are then copied to the out parameters. result_xyz needs at least 3 elements. A handle is
        /// 0 when nothing was hit.
        /// </summary>
        public static unsafe int STATE_engine_2D_point_to_3D(
                                                 int x, int y, double[] result_xyz, out uint selected_object_handle, out uint selected_polygon_handle)
        {
            uint selected_object_handleLocal;
            uint selected_polygon_handleLocal;
         int returnValue=STATE_engine_2D_point_to_3D(x, y, result_xyz, &selected_object_handleLocal, &selected_polygon_handleLocal);
         selected_polygon_handle = selected_polygon_handleLocal;
         selected_object_handle = selected_object_handleLocal;
         return returnValue;


        }

        /// <summary>
        /// start, end and intersection each need at least 3 elements. On return, intersection holds
        /// the hit point, or a copy of the end point when nothing was hit. The return value is YES,
        /// NO or VR_ERROR, unchanged from the native call.
        /// </summary>
        public static unsafe int STATE_engine_is_movement_possible(
                           double[] start_location,
                           double[] STATE_end_location,
                            out uint intersected_polygon,
                            double[] intersection,
                             out uint blocking_object)         
        {
            uint intersected_polygonLocal;
            uint blocking_objectLocal;
            int returnValue = STATE_engine_is_movement_possible(start_location, STATE_end_location, &intersected_polygonLocal, intersection, &blocking_objectLocal);
            intersected_polygon = intersected_polygonLocal;
            blocking_object = blocking_objectLocal;
            return returnValue;
        }

        /// <summary>
        /// new String(sbyte*) reads up to the terminating zero byte using the system ANSI code
        /// page.
        /// </summary>
        public static unsafe void STATE_object_get_name(
                      uint object_handle,out string name_str)
        {
            sbyte* retValuePtr = STATE_object_get_name(object_handle);

            name_str = new String(retValuePtr);
        }

        /// <summary>
        /// A null pointer, which the native call returns for a missing name or polygon, yields an
        /// empty string.
        /// </summary>
        public static unsafe void STATE_polygon_get_name(
                         uint polygon_handle, out string name)
        {
            sbyte* retValuePtr = STATE_polygon_get_name(polygon_handle);

            name = new String(retValuePtr);
        }
        //returns NULL if no name found, or polygon inexistent

        public static unsafe void STATE_polygon_get_bitmap_name(
                                uint polygon_handle, out string name)
        {
            sbyte* retValuePtr = STATE_polygon_get_bitmap_name(polygon_handle);

            name = new String(retValuePtr);
        }

        public static unsafe void STATE_group_get_name(
                            uint group_handle,out string name)
        {
            sbyte* retValuePtr = STATE_group_get_name(group_handle);

            name = new String(retValuePtr);
        }

        /// <summary>
        /// location needs at least 3 elements. The native call fills three stack doubles that are
        /// then copied in.
        /// </summary>
        public static unsafe void  STATE_group_get_location(
                            uint group_handle, double[]location)
        {
            
            double x, y, z;
            STATE_group_get_location(group_handle, &x,&y,&z);
            location[0] = x;
            location[1] = y;
            location[2] = z;
            
        }

        /// <summary>
        /// The suffix is needed because the extern with the same parameter list already uses the
        /// plain name, and C# cannot overload on return type alone.
        /// </summary>
        public static unsafe string  STATE_3D_animation_get_name2(
                            uint anim3d_handle)
        {

            return new String(STATE_3D_animation_get_name(anim3d_handle));
        }

        /// <summary>
        /// The extern behind this is not public, so this is its only outside entry point.
        /// </summary>
        public static unsafe string STATE_3D_sequence_get_name2(
                            uint sequence3d_handle)
        {
            return new String(STATE_3D_sequence_get_name(sequence3d_handle));
        }

        /// <summary>
        /// The name is both stored in the out parameter and returned.
        /// </summary>
        public static unsafe string STATE_light_get_name(
                            uint light_handle, out string name)
        {

            sbyte* retValuePtr = STATE_light_get_name(light_handle);

            name = new String(retValuePtr);
            return name;
         }
        #endregion


        public struct spaceFlags
        {   
             /// <summary>
             /// Sequential values that pick one coordinate space; they are not flags.
             /// </summary>
             public const int WORLD_SPACE=0;         
             public const int OBJECT_SPACE=1;    
             public const int CAMERA_SPACE=2;         
        }
        public struct SoundConstants{ 
        public const double DISTANCE_DEFAULT=1;
        public const int NO_LOOP=0;
        public const int LOOP_NORMAL=1;
        public const int PAUSED=1;
        public const int RESUME_PLAYING=0;
        }
        public struct translucentMode{ 
	/// <summary>
	/// Single values, not bit flags. Pass one of them as it stands.
	/// </summary>
	public const int DISABLE_BLENDING = 0;   //Remove blending from objects.
    public const int DARK_FILTER_GLASS = 49;
    public const int FILTER_GLASS = 51;
    public const int OPAQUE_FILTER_GLASS = 67;
    public const int CONTROL_GLASS = 68;
    public const int BRIGHT_TRANSPARENT_GLASS = 50;
    public const int BRIGHT_OPAQUE_GLASS = 35;
    public const int LIGHT_SOURCE_GLASS = 34;
    public const int INVERSE_GLASS = 81;
    public const int NORMAL_GLASS = 82;
        }
       
    }
}
