/*
 * Declares entry points into the native 3DSTATE8.dll through P/Invoke and pairs the pointer-based
 * ones with managed overloads. Handles and coordinates come back through native out-pointers,
 * which the wrappers aim at stack locals and then copy into C# out parameters or caller arrays.
 * Names come back as native byte-string pointers that the wrappers turn into managed strings. The
 * partial class is shared with any other StateEngine3D declarations, and nested structs at the end
 * group named constants by topic.
 */
using System.Runtime.InteropServices;
namespace State3D
{
	/// <summary>
	///		Wrapper module to the 3DSTATE8 DLL.
	/// </summary>
	public partial class StateEngine3D
	{
		// *****************************************************************************
		// Render engine routines
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		private static extern unsafe int STATE_engine_2D_point_to_3D(int x, int y, double[] result, uint *selected_object_handle, uint *selected_polygon_handle);
		// *****************************************************************************
		//	STATE_engine_is_movement_possible 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe int STATE_engine_is_movement_possible(double[] start_location, double[] STATE_end_location, uint *intersected_polygon, double[] intersection, uint *blocking_object);
		// *****************************************************************************
		//	STATE_object_get_name 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte* STATE_object_get_name(uint object_handle);
		// *****************************************************************************
		//	STATE_polygon_get_name 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte* STATE_polygon_get_name(uint poly_handle);
		// *****************************************************************************
		//	STATE_polygon_get_bitmap_name 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte* STATE_polygon_get_bitmap_name(uint polygon_handle);
		// *****************************************************************************
		//	STATE_group_get_name 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte* STATE_group_get_name(uint group_handle);
		// *****************************************************************************
		//	STATE_group_get_location 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe void STATE_group_get_location(uint group_handle, double *X, double *Y, double *Z);
		// *****************************************************************************
		//	STATE_3D_animation_get_name 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte* STATE_3D_animation_get_name(uint anim3d_handle);
		// *****************************************************************************
		//	STATE_3D_sequence_get_name 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		private static extern unsafe sbyte* STATE_3D_sequence_get_name(uint sequence3d_handle);
		// *****************************************************************************
		//	STATE_light_get_name 
		// *****************************************************************************
		[DllImport("3DSTATE8.dll")]
		public static extern unsafe sbyte* STATE_light_get_name(uint light_handle);
		/// <summary>
		/// Calls pick this overload over the private pointer version because out uint and uint* are
		/// distinct parameter types. The handles land in stack locals, whose addresses can be taken
		/// without fixed; out parameters could not be addressed that way without pinning.
		/// result_xyz goes to the DLL as a pointer to its elements.
		/// </summary>
		public static unsafe int STATE_engine_2D_point_to_3D(int x, int y, double[] result_xyz, out uint selected_object_handle, out uint selected_polygon_handle)
		{
			uint selected_object_handle_temp;
			uint selected_polygon_handle_temp;
			// The engine's int result is returned unchanged, and the out parameters receive
			// whatever the DLL stored in the locals.
			int return_value = STATE_engine_2D_point_to_3D(x, y, result_xyz, &selected_object_handle_temp, &selected_polygon_handle_temp);
			selected_polygon_handle = selected_polygon_handle_temp;
			selected_object_handle = selected_object_handle_temp;
			return return_value;
		}
		/// <summary>
		/// Same pattern as the 2D-to-3D wrapper: the two handle outputs pass through stack locals,
		/// while start_location, STATE_end_location and intersection go directly as double arrays.
		/// </summary>
		public static unsafe int STATE_engine_is_movement_possible(double[] start_location, double[] STATE_end_location, out uint intersected_polygon, double[] intersection, out uint blocking_object)
		{
			uint intersected_polygon_temp;
			uint blocking_object_temp;
			// The native return code passes straight to the caller; the out values are assigned
			// whatever that code is.
			int return_value = STATE_engine_is_movement_possible(start_location, STATE_end_location, &intersected_polygon_temp, intersection, &blocking_object_temp);
			intersected_polygon = intersected_polygon_temp;
			blocking_object = blocking_object_temp;
			return return_value;
		}
		/// <summary>
		/// new string(sbyte*) reads bytes up to the first zero byte and decodes them with the
		/// platform default encoding; each name wrapper below converts its pointer this way.
		/// </summary>
		public static unsafe void STATE_object_get_name(uint object_handle, out string name_str)
		{
			sbyte* str_ptr = STATE_object_get_name(object_handle);
			name_str = new string(str_ptr);
		}
		public static unsafe void STATE_polygon_get_name(uint polygon_handle, out string name)
		{
			sbyte* str_ptr = STATE_polygon_get_name(polygon_handle);
			name = new string(str_ptr);
		}
		public static unsafe void STATE_polygon_get_bitmap_name(uint polygon_handle, out string name)
		{
			sbyte* str_ptr = STATE_polygon_get_bitmap_name(polygon_handle);
			name = new string(str_ptr);
		}
		public static unsafe void STATE_group_get_name(uint group_handle, out string name)
		{
			sbyte* str_ptr = STATE_group_get_name(group_handle);
			name = new string(str_ptr);
		}
		/// <summary>
		/// Three stack doubles receive the coordinates and are stored in location[0], [1] and [2]
		/// in X, Y, Z order; location needs at least three elements, or the copy throws
		/// IndexOutOfRangeException after the native call has already run.
		/// </summary>
		public static unsafe void STATE_group_get_location(uint group_handle, double[] location)
		{
			double x;
			double y;
			double z;
			STATE_group_get_location(group_handle, &x, &y, &z);
			location[0] = x; location[1] = y; location[2] = z;
		}
		/// <summary>
		/// The 2 suffix is needed because a method named STATE_3D_animation_get_name taking one
		/// uint would clash with the extern of that exact signature, and C# cannot overload on
		/// return type alone.
		/// </summary>
		public static unsafe string STATE_3D_animation_get_name2(uint anim3d_handle)
		{
			return new string(STATE_3D_animation_get_name(anim3d_handle));
		}
		public static unsafe string STATE_3D_sequence_get_name2(uint sequence3d_handle)
		{
			return new string(STATE_3D_sequence_get_name(sequence3d_handle));
		}
		/// <summary>
		/// Returns the converted name and also stores the same string reference in name, so either
		/// can be used.
		/// </summary>
		public static unsafe string STATE_light_get_name(uint light_handle, out string name)
		{
			sbyte* str_ptr = STATE_light_get_name(light_handle);
			name = new string(str_ptr);
			return name;
		}
		/// <summary>
		/// OK, NO and OFF all equal 0, and YES and ON both equal 1, so a bare int does not tell
		/// which group it belongs to.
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

		public struct AnimationConstatnts
		{
			public const int BITMAP_LIST_FRONT = 1;
			public const int BITMAP_LIST_FRONT_SIDED = 2;
			public const int BITMAP_LIST_SIDE = 3;
			public const int BITMAP_LIST_BACK_SIDED = 4;
			public const int BITMAP_LIST_BACK = 5;
		}

		/// <summary>
		/// The last three codes all contain the CHASE_TRACK_FAMILY bit: 133 is 128+5, 135 is 128+7
		/// and 136 is 128+8.
		/// </summary>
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

		public struct Light
		{
			public const int LIGHT_SET = 0;
			public const int LIGHT_ADD = 1;
			public const int LIGHT_SUBTRACT = 2;
		}

		/// <summary>
		/// Most entries are single bits that combine with |, for example EDITOR_MODE | RESAMPLE_UP
		/// gives 4 + 16 = 20; USER_DEFINED_BEHAVIOR is 0 and adds nothing.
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
			/// <summary>
			/// MIPMAP_DISABLE is 0, so OR-ing it in changes nothing; it is the value left when no
			/// other MIPMAP bit is set.
			/// </summary>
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
			/// 786432 is 262144 + 524288, so this value sets both the BUILD_BSP_FAST and
			/// BUILD_BSP_WITH_LESS_POLYGONS bits.
			/// </summary>
			public const int BUILD_BSP_WITH_MINIMUM_POLYGONS = 786432;
		}

		public struct Patches
		{
			public const int ALL_PATCHES = 1;
			public const int REGULAR_PATCHES = 2;
			public const int SHADOW_PATCHES = 4;
		}

		public struct SoundConstants
		{

			/// <summary>
			/// DISTANCE_DEFAULT is the only double among these constants; all the others are int.
			/// </summary>
			public const double DISTANCE_DEFAULT = 1.0;
			public const int NO_LOOP = 0;
			public const int LOOP_NORMAL = 1;

			// STATE_sound_pause
			public const int PAUSED = 1;
			/// <summary>
			/// RESUME_PLAYING shares the value 0 with NO_LOOP, and PAUSED shares 1 with
			/// LOOP_NORMAL.
			/// </summary>
			public const int RESUME_PLAYING = 0;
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
			/// NUMBER_OF_MODES equals the count of modes above, 0 through 6, so valid modes lie in
			/// 0 to NUMBER_OF_MODES - 1.
			/// </summary>
			public const int NUMBER_OF_MODES = 7;
		}

		public struct spaceFlags
		{
			public const int WORLD_SPACE = 0;
			public const int OBJECT_SPACE = 1;
			public const int CAMERA_SPACE = 2;
		}

		public struct translucentMode
		{

			/// <summary>
			/// The deeper indentation of the next four lines has no effect; every entry is a plain
			/// member of this struct.
			/// </summary>
			public const int DISABLE_BLENDING = 0;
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
