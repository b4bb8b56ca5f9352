/* Stand-in for the 3D engine: camera moves and turns, moves with collision detection, and turning
   around a point by the mouse. See engine.h. */
#include "engine.h"
#include <math.h>
#include <string.h>

static Cam *cam(unsigned h) { return get(K_CAM, h); }

EXPORT void STATE_camera_get_location1(unsigned camera_handle, double location[3])
{
    Cam *c = cam(camera_handle);
    if (c) memcpy(location, c->loc, 3 * sizeof(double));
}

EXPORT void STATE_camera_set_location1(unsigned camera_handle, double location[3])
{
    Cam *c = cam(camera_handle);
    if (c) memcpy(c->loc, location, 3 * sizeof(double));
}

EXPORT void STATE_camera_get_direction1(unsigned camera_handle, double direction[3])
{
    Cam *c = cam(camera_handle);
    if (c) memcpy(direction, c->ax[0], 3 * sizeof(double));
}

EXPORT void STATE_camera_set_direction(unsigned camera_handle, double x, double y, double z)
{
    Cam *c = cam(camera_handle);
    if (c) cam_set_direction(c, x, y, z);
}

EXPORT void STATE_camera_set_distance_from_eye(unsigned camera_handle, double distance)
{
    Cam *c = cam(camera_handle);
    if (c) c->eye_distance = distance;
}

/* Turns around the world's (0) or the camera's own (else) axis of that index. */
static void rotate(unsigned camera_handle, int index, double degrees, int space_flag)
{
    Cam *c = cam(camera_handle);
    double axis[3];
    if (!c) return;
    space_axis(space_flag ? 1 : 0, index, c->ax, axis);
    axes_rotate(c->ax, axis, degrees);
}

/* The camera's y axis points right, so a positive angle looks up. */
EXPORT void STATE_camera_rotate_y(unsigned camera_handle, double degrees, int space_flag) { rotate(camera_handle, 1, degrees, space_flag); }

/* A positive angle turns left. */
EXPORT void STATE_camera_rotate_z(unsigned camera_handle, double degrees, int space_flag) { rotate(camera_handle, 2, degrees, space_flag); }

/* The angle of the view above the horizon, keeping the heading; 0 is level. */
EXPORT void STATE_camera_set_tilt(unsigned camera_handle, double degrees)
{
    Cam *c = cam(camera_handle);
    if (!c) return;
    double h = hypot(c->ax[0][0], c->ax[0][1]), a = degrees * M_PI / 180;
    double hx = h > 1e-12 ? c->ax[0][0] / h : -c->ax[2][0], hy = h > 1e-12 ? c->ax[0][1] / h : -c->ax[2][1];
    cam_set_direction(c, hx * cos(a), hy * cos(a), sin(a));
}

/* Goes toward the new location and stops short of the first polygon in the way by width: 1 when
   it got there, 0 when it was stopped. */
EXPORT int STATE_camera_move_with_collision_detection(unsigned camera_handle, double new_location[3], double width)
{
    Cam *c = cam(camera_handle);
    unsigned poly, obj;
    double hit[3];
    if (!c) return 0;
    double d[3] = { new_location[0] - c->loc[0], new_location[1] - c->loc[1], new_location[2] - c->loc[2] };
    double len = sqrt(v_dot(d, d));
    if (len == 0) return 1;
    double far[3] = { new_location[0] + d[0] / len * width, new_location[1] + d[1] / len * width, new_location[2] + d[2] / len * width };
    if (!ray_cast(c->loc, far, &poly, &obj, hit)) {
        memcpy(c->loc, new_location, 3 * sizeof(double));
        return 1;
    }
    double dist = sqrt((hit[0] - c->loc[0]) * (hit[0] - c->loc[0]) + (hit[1] - c->loc[1]) * (hit[1] - c->loc[1])
                       + (hit[2] - c->loc[2]) * (hit[2] - c->loc[2])) - width;
    if (dist > 0)
        for (int k = 0; k < 3; k++) c->loc[k] += d[k] / len * dist;
    return 0;
}

/* While the left mouse button is held, the pointer's movement turns the camera around the point;
   the camera then stands at the given distance from the point, looking at it. */
EXPORT void STATE_camera_move_around_point_according_to_mouse_position(unsigned camera_handle, double point[3], double distance,
                                                                      int rotation_sensitivity, int space_flag)
{
    static int last_x, last_y, was_down;
    Cam *c = cam(camera_handle);
    (void)space_flag;
    if (!c) return;
    int x = 0, y = 0, down = mouse_position(&x, &y);
    if (down && was_down) {
        double up[3] = { 0, 0, 1 };
        axes_rotate(c->ax, up, -(x - last_x) * 0.5 * rotation_sensitivity);
        axes_rotate(c->ax, c->ax[1], -(y - last_y) * 0.5 * rotation_sensitivity);
    }
    was_down = down;
    last_x = x;
    last_y = y;
    for (int k = 0; k < 3; k++) c->loc[k] = point[k] - c->ax[0][k] * distance;
}
