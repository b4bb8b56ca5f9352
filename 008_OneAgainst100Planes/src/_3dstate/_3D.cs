/*
 * Wraps the native 3DSTATE8.dll engine for managed callers. Nested structs hold the constants the
 * engine calls expect, and extern declarations bind the raw entry points. Overloads with managed
 * signatures convert the pointer-based results. For pointer out-parameters, the wrappers pass the
 * addresses of locals and copy them into out arguments after the call; for returned char pointers,
 * they build a managed string from the null-terminated bytes. The wrappers are unsafe, so the
 * project must be compiled with unsafe code allowed.
 */
using System;
using System.Runtime.InteropServices;

namespace _3dstate
{
  public partial class _3D
  {
    /// <summary>
    /// The nested structs carry only const fields and act as named groups; values overlap across
    /// them, e.g. OK and NO are both 0, and YES and ON are both 1.
    /// </summary>
    public struct Constants
    {
      public const int OK = 0;
      public const int VR_ERROR = -1;
      public const int YES  = 1;
      public const int NO   = 0;
      public const int ON   = 1;
      public const int OFF  = 0;
      public const int DELETE = 1;
      public const int DISABLE = 2;
    }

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
        /// NUMBER_OF_MODES equals the count of the modes 0 through 6 above it.
        /// </summary>
        public const int NUMBER_OF_MODES = 7;
    }

    public struct Light
    {
      public const int LIGHT_SET       =0;
      public const int LIGHT_ADD       =1;
      public const int LIGHT_SUBTRACT  =2;
    }

    public struct spaceFlags
    {
      public const int WORLD_SPACE  = 0;
      public const int OBJECT_SPACE = 1;
      public const int CAMERA_SPACE = 2;
    }

    /// <summary>
    /// The first three values are small plain numbers that occupy the low two bits, while the rest
    /// are single bits from 1&lt;&lt;2 upward that can be OR-ed together.
    /// </summary>
    public struct LoadConstants
    {
      public const int USER_DEFINED_BEHAVIOR  = 0;
      public const int AUTO_BEHAVIOR01        = 1;
      public const int AUTO_BEHAVIOR02        = 2;
      public const int EDITOR_MODE              = (1 << 2);
      public const int DONT_USE_ZBUFFER         = (1 << 3);
      public const int RESAMPLE_UP              = (1 << 4);
      public const int RESAMPLE_CLOSEST         = (1 << 5);
      public const int RESAMPLE_DOWN            = (1 << 6);
      /// <summary>
      /// 0 &lt;&lt; 7 is 0, so OR-ing MIPMAP_DISABLE into a flag set changes nothing.
      /// </summary>
      public const int MIPMAP_DISABLE           = (0 << 7);
      public const int MIPMAP_STABLE            = (1 << 7);
      public const int MIPMAP_RESOLUTION        = (1 << 9);
      public const int MIPMAP_NORMAL            = (1 << 10);
      public const int ENABLE_BRIGHT_LIGHT      = (1 << 11);
      public const int ENABLE_VERY_BRIGHT_LIGHT = (1 << 12);
      public const int CREATE_BSP_FOR_DYNAMIC_OBJECTS = (1 << 13);
      public const int NO_BSP_FOR_STATIC_WORLD = (1 << 14);
      public const int DONT_CREATE_ADDITIONAL_BITMAPS = (1 << 15);
      public const int DONT_LOAD_BITMAPS        = (1 << 16);
      public const int OUTPUT_RENDER_LOCATIONS  = (1 << 17);
      public const int BUILD_BSP_FAST    = (1 << 18);
      public const int BUILD_BSP_WITH_LESS_POLYGONS = (1 << 19);
      /// <summary>
      /// Sets both BSP build bits: (1&lt;&lt;18)|(1&lt;&lt;19) = 262144 + 524288 = 786432, so it
      /// includes BUILD_BSP_FAST and BUILD_BSP_WITH_LESS_POLYGONS.
      /// </summary>
      public const int BUILD_BSP_WITH_MINIMUM_POLYGONS = ((1 << 18) | (1 << 19));
    }

    public struct AnimationConstatnts
    {
      public const int BITMAP_LIST_FRONT        = 1;
      public const int BITMAP_LIST_FRONT_SIDED  = 2;
      public const int BITMAP_LIST_SIDE         = 3;
      public const int BITMAP_LIST_BACK_SIDED   = 4;
      public const int BITMAP_LIST_BACK         = 5;
    }

    /// <summary>
    /// Each mode is a fixed bit combination; for example, FILTER_GLASS is 32+16+2+1 = 51 and
    /// BRIGHT_OPAQUE_GLASS is 32+2+1 = 35. Many modes share bits, so a single bit does not identify
    /// a mode.
    /// </summary>
    public struct translucentMode
    {
      public const int DISABLE_BLENDING       = 0;
      public const int DARK_FILTER_GLASS      = (1<<5) | (1<<4)        | (1<<0);
      public const int FILTER_GLASS           = (1<<5) | (1<<4) | (1<<1) | (1<<0);
      public const int OPAQUE_FILTER_GLASS    = (1<<6)                 | (1<<1) | (1<<0);
      public const int CONTROL_GLASS          = (1<<6)                 | (1<<2)     ;
      public const int BRIGHT_TRANSPARENT_GLASS = (1<<5) | (1<<4)                   | (1<<1);
      public const int BRIGHT_OPAQUE_GLASS    = (1<<5)                 | (1<<1)        | 1;
      public const int LIGHT_SOURCE_GLASS     = (1<<5)                 | (1<<1);
      public const int INVERSE_GLASS          = (1<<6) | (1<<4)        | (1<<0);
      public const int NORMAL_GLASS           = (1<<6) | (1<<4) | (1<<1)       ;
    }

    public struct Patches
    {
      public const int ALL_PATCHES        = 1;
      public const int REGULAR_PATCHES    = 2;
      public const int SHADOW_PATCHES     = 4;
    }

    /// <summary>
    /// Bit 7 (128, CHASE_TRACK_FAMILY) is set in each of the last four values, and CHASE_PRECISE is
    /// CHASE_LOCATION plus bit 0.
    /// </summary>
    public struct Chasing
    {
      public const int NO_CHASE                 = 0;
      public const int CHASE_LOCATION            = (1<<1);
      public const int CHASE_PRECISE             = (1<<1) | (1<<0);
      public const int CHASE_FLEXIBLE            = (1<<2);
      public const int CHASE_INSIDE_TRACK_BOUNDING_BOX = (1<<2) | (1<<1);
      public const int CHASE_PHYSICS             = (1<<3) | (1<<0);
      public const int CHASE_TRACK_FAMILY        = (1<<7);
      public const int CHASE_ON_TRACK            = (1<<7) | (1<<2) | (1<<0);
      public const int CHASE_TRACK               = (1<<7) | (1<<2) | (1<<1) | (1<<0);
      public const int CHASE_TRACK_AIRPLANE      = (1<<7) | (1<<3);
    }

    public struct SoundConstants
    {
      public const double DISTANCE_DEFAULT = 1.0;
      public const int NO_LOOP   = 0;
      public const int LOOP_NORMAL = 1;
      public const int PAUSED = 1;
      public const int RESUME_PLAYING = 0;
    }

    /// <summary>
    /// This raw entry point is private; callers use the overload below, which takes out parameters
    /// instead of pointers.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    private static unsafe extern int STATE_engine_2D_point_to_3D(int x, int y, double[] result, UInt32 * selected_object_handle, UInt32 * selected_polygon_handle);

    [DllImport("3DSTATE8.dll")]
    public static unsafe extern int STATE_engine_is_movement_possible(double[] start_location, double [] STATE_end_location, UInt32 * intersected_polygon, double [] intersection, UInt32 * blocking_object);

    [DllImport("3DSTATE8.dll")]
    public static unsafe extern sbyte* STATE_object_get_name(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static unsafe extern sbyte* STATE_polygon_get_name(uint poly_handle);
    [DllImport("3DSTATE8.dll")]
    public static unsafe extern sbyte* STATE_polygon_get_bitmap_name(uint polygon_handle);

    [DllImport("3DSTATE8.dll")]
    public static unsafe extern sbyte* STATE_group_get_name(uint group_handle);
    [DllImport("3DSTATE8.dll")]
    public static unsafe extern void STATE_group_get_location(uint group_handle, double* X, double* Y, double* Z);

    [DllImport("3DSTATE8.dll")]
    public static unsafe extern sbyte* STATE_3D_animation_get_name(uint anim3d_handle);
    [DllImport("3DSTATE8.dll")]
    private static unsafe extern sbyte* STATE_3D_sequence_get_name(uint sequence3d_handle);
    [DllImport("3DSTATE8.dll")]
    public static unsafe extern sbyte* STATE_light_get_name(uint light_handle);

    /// <summary>
    /// Passes the addresses of two uninitialized stack locals for the native call to fill, then
    /// copies them into the out handles and returns the engine's int status unchanged; result_xyz
    /// goes straight to the native function as a double array.
    /// </summary>
    public static unsafe int STATE_engine_2D_point_to_3D(int x, int y, double[] result_xyz, out UInt32 selected_object_handle, out UInt32 selected_polygon_handle)
    {
      UInt32 _obj_handle;
      UInt32 _poly_handle;
      int ret = STATE_engine_2D_point_to_3D(x, y, result_xyz, &_obj_handle, &_poly_handle);
      selected_polygon_handle = _poly_handle;
      selected_object_handle = _obj_handle;
      return ret;
    }

    /// <summary>
    /// Follows the same pattern as the 2D-to-3D wrapper: the three double arrays go to the native
    /// call directly, and the two handle pointers are backed by locals that are copied out
    /// afterwards.
    /// </summary>
    public static unsafe int STATE_engine_is_movement_possible(double[] start_location, double[] STATE_end_location, out UInt32 intersected_polygon, double[] intersection, out UInt32 blocking_object)
    {
      UInt32 _intersected_polygon, _blocking_object;
      int ret = STATE_engine_is_movement_possible(start_location, STATE_end_location, &_intersected_polygon, intersection, &_blocking_object);
      intersected_polygon = _intersected_polygon;
      blocking_object = _blocking_object;
      return ret;
    }

    /// <summary>
    /// Builds a new managed string from the null-terminated bytes the engine returns, so the result
    /// does not depend on the native buffer after this call.
    /// </summary>
    public static unsafe void STATE_object_get_name(UInt32 object_handle, out string name_str)
    {
      sbyte* name = STATE_object_get_name(object_handle);
      name_str = new string(name);
    }

    public static unsafe void STATE_polygon_get_name(UInt32 polygon_handle, out string name)
    {
      sbyte* p_name = STATE_polygon_get_name(polygon_handle);
      name = new string(p_name);
    }

    public static unsafe void STATE_polygon_get_bitmap_name(UInt32 polygon_handle, out string name)
    {
      sbyte* p_name = STATE_polygon_get_bitmap_name(polygon_handle);
      name = new string(p_name);
    }

    public static unsafe void STATE_group_get_name(UInt32 group_handle, out string name)
    {
      sbyte* pName = STATE_group_get_name(group_handle);
      name = new string(pName);
    }

    /// <summary>
    /// Reads the three coordinates into locals, then writes them to location[0..2]; location needs
    /// at least three elements, or an IndexOutOfRangeException is thrown after the native call.
    /// </summary>
    public static unsafe void STATE_group_get_location(UInt32 group_handle, double [] location)
    {
      double X, Y, Z;
      STATE_group_get_location(group_handle, &X, &Y, &Z);
      location[0] = X;
      location[1] = Y;
      location[2] = Z;
    }

    /// <summary>
    /// The 2 suffix is needed because a method with the extern's name and the same single UInt32
    /// parameter could not be told apart by return type alone.
    /// </summary>
    public static unsafe string STATE_3D_animation_get_name2(UInt32 anim3d_handle)
    {
      return new string(STATE_3D_animation_get_name(anim3d_handle));
    }

    public static unsafe string STATE_3D_sequence_get_name2(UInt32 sequence3d_handle)
    {
      return new string(STATE_3D_sequence_get_name(sequence3d_handle));
    }

    /// <summary>
    /// Assigns the out parameter and also returns the same string, so callers can use either one.
    /// </summary>
    public static unsafe string STATE_light_get_name(UInt32 light_handle, out string name)
    {
	    sbyte* p_name = STATE_light_get_name(light_handle);
	    name = new string(p_name);

      return name;
    }

  }
}
