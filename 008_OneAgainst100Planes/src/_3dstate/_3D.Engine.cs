/*
 * Declares the native entry points of the 3D engine, plus one user32 call, as static extern
 * members of the partial _3D class. Callers reach them as _3D.STATE_..., or as
 * StateEngine3D.STATE_... because StateEngine3D derives from _3D. None of these members keeps
 * managed state. Objects, polygons, groups, bitmaps, lights, sounds and cameras are held by the
 * native engine and named here only by uint handles. Results come back as return values, or
 * through arrays and out parameters that the caller allocates and the engine fills in. Model.load
 * shows a typical order: create an object from a file, check the handle, then set its bitmap,
 * sequence, scale and rotation.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace _3dstate
{
  /// <summary>
  /// The engine functions that the parts call, beside the pointer wrappers in _3D.cs.
  /// </summary>
  public partial class _3D
  {
    /// <summary>
    /// The returned short has its high bit set while the key is down, so callers test for a
    /// negative value. Keys is passed as its integer value, which for a plain key without modifier
    /// bits is the Windows virtual-key code.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern short GetAsyncKeyState(Keys key);

    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_3D_card_set_texture_tiling_mode(int mode);
    /// <summary>
    /// bool marshals by default as a four-byte Win32 BOOL, 1 for true and 0 for false. It therefore
    /// sits where most other declarations here take an int yes_no_flag.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_3D_sequence_backwards_play(uint sequence3d_handle, bool yes_no_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern double STATE_3D_sequence_get_current_frame(uint sequence3d_handle);
    /// <summary>
    /// Together with STATE_3D_sequence_get_next, this walks the sequences of an animation handle
    /// obtained from STATE_object_get_3D_animation, one sequence handle at a time.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_3D_sequence_get_first(uint animation3d_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_3D_sequence_get_next(uint sequence3d_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_3D_sequence_get_number_of_frames(uint sequence3d_handle);
    /// <summary>
    /// No CharSet is set, so name goes to the engine as an ANSI char pointer. Model.load treats a
    /// zero result as no sequence of that name and leaves the object's sequence unchanged.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_3D_sequence_get_using_name(uint animation3d_handle, string name);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_3D_sequence_is_paused(uint sequence3d_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_3D_sequence_pause(uint sequence3d_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_3D_sequence_play(uint sequence3d_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_3D_sequence_set_speed(uint sequence3d_handle, double speed);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_animation_add_bitmap(uint animation_handle, int bitmap_list, uint bitmap_handle, int index);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_animation_create(string name);
    /// <summary>
    /// Only a pointer to the first element of times reaches the engine, so times_array_size has to
    /// agree with times.Length. A larger count would let the engine read past the array.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_animation_set_times(uint animation_handle, uint[] times, int times_array_size);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_bitmap_get_handle(string file_name, int transparent_index);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_bitmap_get_height(uint bitmap_handle);
    /// <summary>
    /// byte[] is blittable and pinned during the call, so the engine writes the pixel straight into
    /// the caller's array. That array must be allocated before the call.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_bitmap_get_pixel(uint bitmap_handle, int x, int y, byte[] rgba);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_bitmap_get_width(uint bitmap_handle);
    /// <summary>
    /// Model.load passes -1 as transparent_index and treats a zero handle as a failed load. In that
    /// case it skips STATE_object_set_bitmap and keeps going with the rest of the setup.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_bitmap_load(string file_name, int transparent_index);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_bitmap_set_default_format(int format);
    /// <summary>
    /// Unlike STATE_bitmap_get_pixel, this takes a mipmap_level before the coordinates, so
    /// arguments carried over from a get_pixel call must be reordered.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_bitmap_set_pixel(uint bitmap_handle, int mipmap_level, int x, int y, byte[] rgba);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_bitmap_unload(uint bitmap_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_camera_create(string name);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_get_chase_offset(uint camera_handle, double[] offset);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_camera_get_default_camera();
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_get_direction1(uint camera_handle, double[] direction);
    /// <summary>
    /// The height comes back through the out parameter, separately from the uint result.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_camera_get_height_above_ground(uint camera_handle, int polygon_check, out double height);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_get_location(uint camera_handle, out double x, out double y, out double z);
    /// <summary>
    /// Variants ending in 1 take a caller-allocated array of three doubles instead of three
    /// separate values or out parameters. The same pairing appears for camera and object locations.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_get_location1(uint camera_handle, double[] location);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_move(uint camera_handle, int space_flag, double x, double y, double z);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_move_around_point_according_to_mouse_position(uint camera_handle, double[] point, double distance, int rotation_sensitivity, int space_flag);
    /// <summary>
    /// new_location is read from the caller's array. The int result reports whether the move went
    /// ahead.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_camera_move_with_collision_detection(uint camera_handle, double[] new_location, double width);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_point_at(uint camera_handle, double x, double y, double z);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_rotate_y(uint camera_handle, double degrees, int space_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_rotate_z(uint camera_handle, double degrees, int space_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_chase_distance(uint camera_handle, double distance);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_chase_offset(uint camera_handle, double[] offset);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_chase_softness(uint camera_handle, double softness);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_chase_type(uint camera_handle, int chase_type);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_direction(uint camera_handle, double x, double y, double z);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_distance_from_eye(uint camera_handle, double distance);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_location(uint camera_handle, double x, double y, double z);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_location1(uint camera_handle, double[] location);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_object_to_chase(uint camera_handle, uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_camera_set_tilt(uint camera_handle, double angle);
    /// <summary>
    /// point2d is an int array that the engine fills, so the caller allocates it before the call.
    /// point3d is read the same way as the other location arrays.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_3D_point_to_2D(double[] point3d, int[] point2d);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_add_polygon(uint polygon_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_engine_close();
    /// <summary>
    /// Besides the three out values, north_west and south_east are arrays the engine may write
    /// into. The caller allocates them, as with the other array parameters.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_create_terrain2(string elevation_file, string bitmap_file, double[] dimensions, int flags, int max_rows, int min_elevation, int max_elevation, int x_offset, int y_offset, string temp_folder, out int rows, out int columns, out double altitude_per_cell, double[] north_west, double[] south_east, string world_file, string projection_file);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_get_rendering_window_height();
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_get_rendering_window_width();
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_engine_ignore_dynamic_objects_for_collision_detection(int yes_no_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_is_engine_empty();
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_load_world(string world_file, string world_directory, string bitmaps_directory, int mode);
    /// <summary>
    /// window_handle is passed through as given, so a WinForms caller hands over a control's
    /// Handle. camera_handle picks the view, for example the one from
    /// STATE_camera_get_default_camera.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_render(IntPtr window_handle, uint camera_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_engine_save(string file_name, uint group_handle, int save_flags);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_engine_set_background_color(int red, int green, int blue);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_engine_set_fog(int on_off_flag, int red, int green, int blue, double fog_start, double visible_distance, double density, int fog_type);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_engine_show_frames_per_second_rate(int yes_no_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_engine_using_skybox(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_engine_write_error_messages_to_the_screen(int yes_no_flag);
    /// <summary>
    /// The example in this program passes a font name, size 14 and style 0, and hands the returned
    /// handle to Text3D.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_font_create(string font_name, int size, int style);
    /// <summary>
    /// All four colour components and the timeout are passed as given; flags is a uint bit field.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_font_write_text(uint font_handle, string text, int x, int y, int red, int green, int blue, int alpha, uint flags, int timeout);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_group_calculate_points_normals(uint group_handle);
    /// <summary>
    /// In the example, a group is created first and a polygon is assigned to it with
    /// STATE_polygon_set_group before STATE_engine_add_polygon puts that polygon into the engine.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_group_create(string name);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_group_create_reduced_copy(uint group_handle, double optimization_level);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_group_delete_members(uint group_handle);
    /// <summary>
    /// A double[,] of a blittable type travels as one contiguous row-major block, so the engine
    /// sees box[0,0], box[0,1], box[0,2] and then box[1,0]. The array's shape must match what the
    /// engine writes.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_group_get_bounding_box(uint group_handle, double[,] box);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_group_get_number_of_polygons(uint group_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_group_wrap_a_bitmap(uint group_handle, uint bitmap_handle, double x_repeats, double y_repeats, int locality);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_layer_create(double from_x, double from_y, double to_x, double to_y, uint bitmap_handle, int translucent_type);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_layer_set_shape(uint layer_handle, double[] from, double[] to, double width, double height);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_light2_create_default_light(string name);
    /// <summary>
    /// The example passes the direction (-1, -1, -1) and keeps the handle to read the light's name
    /// later.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_light2_create_directional_light(string name, double[] direction);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light2_disable(uint light_handle);
    /// <summary>
    /// Like STATE_3D_sequence_backwards_play, this takes a C# bool, marshaled as a four-byte BOOL.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light2_disable_all_lighting(bool yes_no_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light2_enable(uint light_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light2_set_ambient_color(uint light_handle, double[] color);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light2_set_location(uint light_handle, double[] location);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_light_activate(uint light_handle, int all_other_lights_off);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_light_create(string name, double[] location);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light_set_ambient(uint light_handle, double value);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light_set_diffuse(uint light_handle, double value);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light_set_location(uint light_handle, double[] location);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light_set_specular(uint light_handle, double value);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_light_set_type_of_light(uint light_handle, int type);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_object_add_polygon(uint object_handle, uint polygon_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_add_text(uint object_handle, uint font_handle, string text, int red, int green, int blue, double width, double height, double[] position);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_auto_add_shadows(uint object_handle, int yes_no_flag, int shadow_type);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_cancel_collision_test_for_chase_physics(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_create(string name);
    /// <summary>
    /// Model.load builds file_name as a path four directories up from the working directory, under
    /// models. A zero handle means the file could not be loaded, and Model then keeps object_handle
    /// at 0.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_create_from_file(string file_name);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_create_from_text(uint font_handle, string text, int red, int green, int blue, double depth);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_object_create_objects_from_shapefile_records(string shape_file, double x, double y, double z, double min_height, double max_height, string name_field, string height_field);
    /// <summary>
    /// Model.load calls this before loading again, so the previous object does not stay in the
    /// engine. After the call, the old handle must not be used.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_delete(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_disable(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_object_drop_down_fast(uint object_handle, double height_above_ground, int polygon_check, int space_flag);
    /// <summary>
    /// Game.object_create_copy passes duplicate_flags through unchanged, and the result is a new
    /// handle for the copy.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_duplicate(uint object_handle, int duplicate_flags);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_enable(uint object_handle);
    /// <summary>
    /// Model.load feeds this handle into STATE_3D_sequence_get_using_name to find the md2 sequence
    /// by name.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_get_3D_animation(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_get_3D_sequence(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern double STATE_object_get_bank(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_object_get_bottom_height_above_ground(uint object_handle, double max_distance, int polygon_check, out double height_above, out double height_below);
    /// <summary>
    /// The same row-major double[,] marshaling as STATE_group_get_bounding_box applies here.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_get_bounding_box(uint object_handle, double[,] box);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_object_get_bounding_box_height_above_ground(uint object_handle, int polygon_check, out double height_above, out double height_below);
    [DllImport("3DSTATE8.dll")]
    public static extern double STATE_object_get_center_height_above_ground(uint object_handle, int polygon_check);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_get_dimensions(uint object_handle, out double x, out double y, out double z);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_get_direction1(uint object_handle, double[] direction);
    /// <summary>
    /// To walk an object's polygons, start with this call, then pass each returned polygon to
    /// STATE_object_get_next_polygon together with the object handle.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_get_first_polygon(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_get_location1(uint object_handle, double[] location);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_get_next_polygon(uint object_handle, uint polygon_handle);
    /// <summary>
    /// The engine fills a caller-allocated array of three doubles. After Level.load_level_models,
    /// the example reads scale[0] from the enemy missile copy.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_get_scale(uint object_handle, double[] scale);
    [DllImport("3DSTATE8.dll")]
    public static extern double STATE_object_get_tilt(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_make_non_collisional(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_object_md3_connect_models_automatic(uint parent_object, uint child_object);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_object_md3_create_from_file(string md3_file, string animation_cfg_file, string token);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_move(uint object_handle, int space_flag, double x, double y, double z);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_redefine_axis_system(uint object_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_rotate_around_point(uint object_handle, double degrees, int axis, double[] point);
    /// <summary>
    /// Model.load calls rotate_x and then rotate_z, each with space_flag 1. Rotations about
    /// different axes do not commute, so swapping the order changes the final orientation.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_rotate_x(uint object_handle, double degrees, int space_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_rotate_y(uint object_handle, double degrees, int space_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_rotate_z(uint object_handle, double degrees, int space_flag);
    /// <summary>
    /// Model.load passes 0 for transition_period when it sets the named sequence.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_3D_sequence(uint object_handle, uint sequence3d_handle, int transition_period);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_absolute_speed(uint object_handle, double speed);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_bank(uint object_handle, double angle);
    /// <summary>
    /// Model.load passes flags 0 when it attaches a loaded skin.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_bitmap(uint object_handle, uint bitmap_handle, int flags);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_chase_type(uint object_handle, int chase_type);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_elasticity(uint object_handle, double elasticity);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_event(uint object_handle, int milliseconds, int event_type);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_falling_from_track(uint object_handle, double height_above_track, int fall_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_force(uint object_handle, double[] force);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_friction(uint object_handle, double friction);
    /// <summary>
    /// rgb is a byte array read by the engine. STATE_polygon_set_light takes the same form for a
    /// single polygon.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_light(uint object_handle, byte[] rgb);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_location(uint object_handle, double x, double y, double z);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_location1(uint object_handle, double[] location);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_max_speed(uint object_handle, double max_speed);
    /// <summary>
    /// Model.increase_size always starts from the model's base size, not from the current scale.
    /// For size 0.05 at 150 percent, each axis becomes 0.05 × 150 / 100.0 = 0.075. Dividing by
    /// 100.0 rather than 100 avoids integer division, which would turn 150/100 into 1.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_scale(uint object_handle, double[] scale);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_speed(uint object_handle, double[] speed);
    /// <summary>
    /// Takes no object handle, so it sets the speed units for the engine as a whole.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_speed_units(int units);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_tilt(uint object_handle, double angle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_track(uint object_handle, uint track_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_object_set_track_offset(uint object_handle, double[] offset);
    /// <summary>
    /// This and STATE_point_get_xyz walk a polygon's points, starting from
    /// STATE_polygon_get_first_point. Each point's coordinates are read into a three-element array.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_point_get_next_point(uint point_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_point_get_xyz(uint point_handle, double[] xyz);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_polygon_add_patch_easy(uint polygon_handle, double[] center, double radius, double[] up, uint bitmap_handle, int[] rgb);
    /// <summary>
    /// The example passes five values per point: x, y and z, then two bitmap coordinates. Across
    /// its wall, those coordinates run from 0 to 1.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_polygon_add_point(uint polygon_handle, double[] xyz_bmpxy);
    /// <summary>
    /// The example's order after creating a polygon is: add its points, set its group, then add it
    /// to the engine with STATE_engine_add_polygon.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_polygon_create();
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_disable(uint polygon_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_polygon_duplicate(uint polygon_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_enable(uint polygon_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_flip_visible_side(uint polygon_handle);
    /// <summary>
    /// The pixel coordinates come back through the two out ints, separately from the int result.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_polygon_get_bitmap_pixel_xy(uint polygon_handle, double[] point, int mipmap_level, out int x, out int y);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_polygon_get_first_point(uint polygon_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_polygon_get_handle_using_name(string name);
    /// <summary>
    /// plane is a caller-allocated array that the engine fills with the polygon's plane.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_get_plane(uint polygon_handle, double[] plane);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_animation(uint polygon_handle, uint animation_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_bitmap_fill(uint polygon_handle, uint bitmap_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_color_fill(uint polygon_handle, int red, int green, int blue);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_group(uint polygon_handle, uint group_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_light(uint polygon_handle, byte[] rgb);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_rotated(uint polygon_handle, int yes_no_flag);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_second_bitmap(uint polygon_handle, uint bitmap_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_set_translucent(uint polygon_handle, int translucent_type);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_polygon_use_mipmap(uint polygon_handle, int yes_no_flag);
    /// <summary>
    /// Returns an int rather than a bool, so callers compare it with zero.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_sound_is_sound_playing(uint sound_handle);
    /// <summary>
    /// The sound is tied to an object handle and a distance, both passed as given.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_sound_load(string file_name, uint object_handle, double distance);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_sound_play(uint sound_handle, int loop);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_sound_set_volume(uint sound_handle, int volume);
    [DllImport("3DSTATE8.dll")]
    public static extern void STATE_sound_stop(uint sound_handle);
    [DllImport("3DSTATE8.dll")]
    public static extern uint STATE_track_get_using_name(string name);
    /// <summary>
    /// This key check goes through the engine with an int key, while GetAsyncKeyState above goes
    /// straight to user32 with a Keys value.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_utilities_get_keyboard_key_state(int key);
    /// <summary>
    /// Both file names are passed as ANSI strings. The int result comes back from the engine
    /// unchanged.
    /// </summary>
    [DllImport("3DSTATE8.dll")]
    public static extern int STATE_utilities_resample_bitmap(string source_file, string target_file, int width, int height);
  }
}
