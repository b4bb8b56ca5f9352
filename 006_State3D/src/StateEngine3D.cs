/*
 * Exposes functions from 3DSTATE8.dll to managed code and wraps the ones that return data through
 * raw pointers. Each wrapper calls the native entry point with the addresses of its own stack
 * locals, then copies them into out parameters or into an array the caller supplies. Name getters
 * turn the null-terminated sbyte pointer the DLL returns into a managed string. Nested structs
 * group the integer codes passed to and compared against these calls.
 */
using System.Runtime.InteropServices;

namespace State3D
{
    public partial class StateEngine3D
    {
        #region Unsafe Dll functions

		/// <summary>
		/// This extern is private and takes raw pointers, so managed callers reach it through the
		/// out-parameter overload below; the two differ only in the last two parameter types.
		/// </summary>
		[DllImport("3DSTATE8.dll")]
		static extern unsafe int STATE_engine_2D_point_to_3D(int x, int y, double[] result,
                                           uint *selected_object_handle, uint *selected_polygon_handle);
		/// <summary>
		/// Kept public, so unsafe callers can still pass pointers directly instead of using the
		/// out-parameter overload.
		/// </summary>
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe int STATE_engine_is_movement_possible(double[] start_location,
                             double[] STATE_end_location, uint *intersected_polygon,
                             double[] intersection, uint *blocking_object);
		/// <summary>
		/// Returns a pointer to a null-terminated byte string held by the DLL; the wrappers copy it
		/// into a managed string at once.
		/// </summary>
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte * STATE_object_get_name(uint object_handle);
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte * STATE_polygon_get_name(uint poly_handle);
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte * STATE_polygon_get_bitmap_name(uint polygon_handle);
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte * STATE_group_get_name(uint group_handle);
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe void STATE_group_get_location(uint group_handle, double *X, double *Y, double *Z);
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte * STATE_3D_animation_get_name(uint anim3d_handle);
		[DllImport("3DSTATE8.dll")]
		static extern unsafe sbyte * STATE_3D_sequence_get_name(uint sequence3d_handle);
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte * STATE_light_get_name(uint light_handle);

		/// <summary>
		/// Locals of unmanaged type live on the stack and cannot be moved by the garbage collector,
		/// so taking their addresses needs no fixed block; the native code writes the selected
		/// handles into them.
		/// </summary>
		public static unsafe int STATE_engine_2D_point_to_3D(int x, int y, double[] result_xyz,
                            out uint selected_object_handle, out uint selected_polygon_handle)
        {
			//locals for the handles returned through pointers
			uint ObjHandle, PolyHandle;
			//call _3D function
            int returnVal = STATE_engine_2D_point_to_3D(x,y,result_xyz,&ObjHandle,&PolyHandle);
			// assign handles returned
			selected_polygon_handle = PolyHandle;
			// Both out parameters must be assigned before returning, so the handles are copied
			// even when the native call reports failure.
			selected_object_handle = ObjHandle;
			return returnVal;
        }
		/// <summary>
		/// Same pattern as the point-to-3D wrapper: stack locals receive the polygon and object
		/// handles, and the native return code is passed through unchanged.
		/// </summary>
		public static unsafe int STATE_engine_is_movement_possible(double[] start_location,
                  double[] STATE_end_location, out uint intersected_polygon,
                                        double[] intersection, out uint blocking_object)
        {
			uint PolyHandle;
			uint BlockingObj;
			int returnVal = STATE_engine_is_movement_possible(start_location,STATE_end_location,&PolyHandle,
                                           intersection, &BlockingObj);
			intersected_polygon = PolyHandle;
			blocking_object = BlockingObj;
			return returnVal;
        }
		
		/// <summary>
		/// This is an overload of the extern with the same name, told apart by the extra out string
		/// parameter; new string(sbyte*) reads bytes up to the first zero byte.
		/// </summary>
		public static unsafe void STATE_object_get_name(uint object_handle, out string name_str)
		{
			//call _3D function
			sbyte * s_name = STATE_object_get_name(object_handle);
            //copy name byte array to out parameter
			name_str = new string(s_name);
		}
		public static unsafe void STATE_polygon_get_name(uint polygon_handle, out string name)
		{
			//call _3D function
			sbyte * s_name = STATE_polygon_get_name(polygon_handle);
            //copy name byte array to out parameter
			name = new string(s_name);
		}
		public static unsafe void STATE_polygon_get_bitmap_name(uint polygon_handle, out string name)
		{
			//call _3D function
			sbyte * s_name = STATE_polygon_get_bitmap_name(polygon_handle);
            //copy name byte array to out parameter
			name = new string(s_name);
		}		
		public static unsafe void STATE_group_get_name(uint group_handle, out string name)
		{
			//call _3D function
			sbyte * s_name = STATE_group_get_name(group_handle);
            //copy byte array to out parameter
			name = new string(s_name);
		}
		/// <summary>
		/// The array must be non-null and hold at least three elements. The native call runs first,
		/// so a short array throws only while its values are being copied.
		/// </summary>
		public static unsafe void STATE_group_get_location(uint group_handle, double[] location)
		{
			double x;
			double y;
			double z;
			//call _3D function
			STATE_group_get_location( group_handle,  &x,  &y,  &z);
			//copy result to location array
			location[0] = x;
			location[1] = y;
			location[2] = z;
		}
		/// <summary>
		/// The suffix 2 is needed because C# cannot overload on return type alone, and the extern
		/// already takes a single uint.
		/// </summary>
		public static unsafe string STATE_3D_animation_get_name2(uint anim3d_handle)
		{
			//call _3D function, building name from list of chars returned
			return new string( STATE_3D_animation_get_name(anim3d_handle));
		}

		/// <summary>
		/// The same naming clash as the animation getter; here the extern is private, so this is
		/// the only way to reach it from outside the class.
		/// </summary>
		public static unsafe string STATE_3D_sequence_get_name2(uint sequence3d_handle)
		{
			//call _3D function, building name from list of chars returned
			return new string( STATE_3D_sequence_get_name(sequence3d_handle));
		}


		/// <summary>
		/// An overload of the extern, told apart by the out parameter; it hands the caller the same
		/// string twice, as the out value and as the return value.
		/// </summary>
		public static unsafe string STATE_light_get_name(uint light_handle, out string name)
		{
			sbyte * s_name = STATE_light_get_name(light_handle);
			//copy reult to out value
			name = new string(s_name);
			// return out value
			return name;
		}
		#endregion


		#region Constants and enums
		/// <summary>
		/// OK, NO and OFF share the value 0, and YES and ON share 1, so a return code cannot tell
		/// them apart by value alone.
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
		public struct Light
		{
			public const int LIGHT_SET = 0;
			public const int LIGHT_ADD = 1;
			public const int LIGHT_SUBTRACT = 2;
		}
	
		public struct Chasing
		{
			public const int NO_CHASE = 0;
			public const int CHASE_LOCATION = 2;
			public const int CHASE_PRECISE = 3;
			public const int CHASE_FLEXIBLE = 4;
			public const int CHASE_INSIDE_TRACK_BOUNDING_BOX = 6;
			public const int CHASE_PHYSICS = 9;
			public const int CHASE_TRACK_FAMILY = 128;
			public const int CHASE_ON_TRACK = 133;
			public const int CHASE_TRACK = 135;
			public const int CHASE_TRACK_AIRPLANE = 136;
		}
		/// <summary>
		/// Most values are single bits meant to be combined with bitwise OR; MIPMAP_DISABLE is 0,
		/// so OR-ing it in changes nothing.
		/// </summary>
		public struct LoadConstants
		{
			public const int USER_DEFINED_BEHAVIOR = 0;
			public const int AUTO_BEHAVIOR01 = 1;
			public const int AUTO_BEHAVIOR02 = 2;
			public const int EDITOR_MODE = 4;
			public const int DONT_USE_ZBUFFER = 8;
			public const int RESAMPLE_UP = 0x10; //16
			public const int RESAMPLE_CLOSEST = 0x20; //32
			public const int RESAMPLE_DOWN = 0x40; //64
			public const int MIPMAP_DISABLE = 0;
			public const int MIPMAP_STABLE = 0x80; //128
			public const int MIPMAP_RESOLUTION = 0x200; //512
			public const int MIPMAP_NORMAL = 0x400; //1024
			public const int ENABLE_BRIGHT_LIGHT = 0x800; //2048
			public const int ENABLE_VERY_BRIGHT_LIGHT = 0x1000; //4096
			public const int CREATE_BSP_FOR_DYNAMIC_OBJECTS = 0x2000; //8192
			public const int NO_BSP_FOR_STATIC_WORLD = 0x4000;// 16384
			public const int DONT_CREATE_ADDITIONAL_BITMAPS = 0x8000; //32768
			public const int DONT_LOAD_BITMAPS = 0x10000; //65536
			public const int OUTPUT_RENDER_LOCATIONS = 0x20000; //131072
			public const int BUILD_BSP_FAST = 0x40000;// 262144
			public const int BUILD_BSP_WITH_LESS_POLYGONS = 0x80000; //524288
			public const int BUILD_BSP_WITH_MINIMUM_POLYGONS = 0x0080000 | 0x00100000;//786432
		}

		/// <summary>
		/// These codes are not single bits (0x31 and 0x33 share bits, for example), so one mode is
		/// chosen at a time rather than OR-ing them together.
		/// </summary>
		public struct translucentMode
		{
			public const int DISABLE_BLENDING = 0;
			public const int DARK_FILTER_GLASS = 0x31;//49
			public const int FILTER_GLASS = 0x33; //51
			public const int OPAQUE_FILTER_GLASS = 0x43; //67
			public const int CONTROL_GLASS = 0x44; //68
			public const int BRIGHT_TRANSPARENT_GLASS = 0x32; //50
			public const int BRIGHT_OPAQUE_GLASS = 0x23; //35
			public const int LIGHT_SOURCE_GLASS = 0x22; //34
			public const int INVERSE_GLASS = 0x51; //81
			public const int NORMAL_GLASS = 0x52; //82

		}
		public struct spaceFlags
		{
			public const int WORLD_SPACE = 0;
			public const int OBJECT_SPACE = 1;
			public const int CAMERA_SPACE = 2;
		}
		/// <summary>
		/// Each value is a separate bit (1, 2, 4), so they can be combined with bitwise OR.
		/// </summary>
		public struct Patches
		{
			public const int ALL_PATCHES = 0x0001;
			public const int REGULAR_PATCHES = 0x0002;
			public const int SHADOW_PATCHES = 0x0004;
		}
		public struct SoundConstants
		{
			//defaults
			public const double DISTANCE_DEFAULT = 1.0;

			//loop
			public const int NO_LOOP = 0;
			/// <summary>
			/// Any positive value counts as looping, so a test should use greater than zero rather
			/// than equality with this constant.
			/// </summary>
			public const int LOOP_NORMAL = 1; //or any positive value
			//pause
			public const int PAUSED = 1;
			public const int RESUME_PLAYING = 0;
		}
		public struct AnimationConstatnts
		{
		public const	int BITMAP_LIST_FRONT = 1;
		public const	int BITMAP_LIST_FRONT_SIDED = 2;
		public const	int BITMAP_LIST_SIDE = 3;
		public const	int BITMAP_LIST_BACK_SIDED = 4;
		public const	int BITMAP_LIST_BACK = 5;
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
			/// The modes run from 0 to 6, so this count of 7 serves as an exclusive upper bound
			/// when checking or cycling a mode value.
			/// </summary>
			public const int NUMBER_OF_MODES = 7;
		}
		#endregion
    }
}
