/* Stand-in for the 3D engine: object moves, turns, scale, copies, physics chase, delete events,
   heights above the ground, and sounds (kept as state: there is no audio device). See engine.h. */
#include "engine.h"
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static Obj *obj(unsigned h) { return get(K_OBJ, h); }
static double clock_now;

/* In an object's or camera's own space x points backward: a move of -d goes d ahead. The axes
   given are flipped on x when backward_x says they hold the forward direction there. */
static void own_move(double loc[3], double ax[3][3], int backward_x, double x, double y, double z)
{
    for (int k = 0; k < 3; k++) loc[k] += (backward_x ? -ax[0][k] : ax[0][k]) * x + ax[1][k] * y + ax[2][k] * z;
}

EXPORT void STATE_object_move(unsigned object_handle, int space_flag, double x, double y, double z)
{
    Obj *o = obj(object_handle);
    Cam *c = get(K_CAM, STATE_camera_get_default_camera());
    double world[3][3] = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
    if (!o) return;
    /* An object's x axis is its own backward one; a camera's x axis is where it looks. */
    own_move(o->loc, space_flag == 1 ? o->ax : space_flag == 2 ? c->ax : world, space_flag == 2, x, y, z);
    obj_moved(o);
}

EXPORT void STATE_object_set_location(unsigned object_handle, double x, double y, double z)
{
    Obj *o = obj(object_handle);
    if (!o) return;
    o->loc[0] = x; o->loc[1] = y; o->loc[2] = z;
    obj_moved(o);
}

EXPORT void STATE_object_set_location1(unsigned object_handle, double location[3])
{
    STATE_object_set_location(object_handle, location[0], location[1], location[2]);
}

static void rotate(unsigned object_handle, int axis_index, double degrees, int space_flag)
{
    Obj *o = obj(object_handle);
    double axis[3];
    if (!o) return;
    space_axis(space_flag, axis_index, o->ax, axis);
    axes_rotate(o->ax, axis, degrees);
    obj_moved(o);
}

EXPORT void STATE_object_rotate_x(unsigned object_handle, double degrees, int space_flag) { rotate(object_handle, 0, degrees, space_flag); }
EXPORT void STATE_object_rotate_y(unsigned object_handle, double degrees, int space_flag) { rotate(object_handle, 1, degrees, space_flag); }

/* Turns the object and its place around the point, about the world's x (0), y (1) or z (2) axis. */
EXPORT void STATE_object_rotate_around_point(unsigned object_handle, double degrees, int axis, double point[3])
{
    Obj *o = obj(object_handle);
    double a[3] = { 0, 0, 0 }, d[3][3] = { { 0 } };
    if (!o || axis < 0 || axis > 2) return;
    a[axis] = 1;
    for (int k = 0; k < 3; k++) d[0][k] = o->loc[k] - point[k];
    axes_rotate(d, a, degrees);
    axes_rotate(o->ax, a, degrees);
    for (int k = 0; k < 3; k++) o->loc[k] = point[k] + d[0][k];
    obj_moved(o);
}

EXPORT void STATE_object_set_scale(unsigned object_handle, double scale[3])
{
    Obj *o = obj(object_handle);
    if (o) memcpy(o->scale, scale, sizeof o->scale);
}

EXPORT void STATE_object_get_scale(unsigned object_handle, double scale[3])
{
    Obj *o = obj(object_handle);
    if (o) memcpy(scale, o->scale, sizeof o->scale);
}

EXPORT void STATE_object_make_non_collisional(unsigned object_handle) { Obj *o = obj(object_handle); if (o) o->non_collisional = 1; }

EXPORT void STATE_object_set_light(unsigned object_handle, unsigned char rgb[3]) { Obj *o = obj(object_handle); if (o) memcpy(o->light, rgb, 3); }

/* A copy with its own polygons and the same settings; it starts enabled and unconnected. */
EXPORT unsigned STATE_object_duplicate(unsigned object_handle, int duplicate_flags)
{
    Obj *o = obj(object_handle);
    unsigned h;
    (void)duplicate_flags;
    if (!o) return 0;
    Obj *c = obj_new(o->name, &h);
    *c = *o;
    c->self = h; c->parent = 0; c->enabled = 1;
    c->polys = NULL; c->npolys = 0;
    c->texts = NULL; c->ntexts = 0;
    for (int i = 0; i < o->npolys; i++) {
        Poly *p = get(K_POLY, o->polys[i]), *q;
        unsigned ph;
        if (!p) continue;
        q = poly_new(h, &ph);
        *q = *p;
        q->owner = h;
        q->point_handles = NULL;
        q->pts = malloc(p->cap * sizeof *p->pts);
        memcpy(q->pts, p->pts, p->npts * sizeof *p->pts);
        obj_add_poly(c, ph);
    }
    return h;
}

/* ---------- physics chase and events, moved on each render ---------- */

EXPORT void STATE_object_set_chase_type(unsigned object_handle, int chase_type) { Obj *o = obj(object_handle); if (o) o->chase_type = chase_type; }
EXPORT void STATE_object_set_force(unsigned object_handle, double force[3]) { Obj *o = obj(object_handle); if (o) memcpy(o->force, force, sizeof o->force); }
EXPORT void STATE_object_set_friction(unsigned object_handle, double friction) { Obj *o = obj(object_handle); if (o) o->friction = friction; }
EXPORT void STATE_object_set_elasticity(unsigned object_handle, double elasticity) { Obj *o = obj(object_handle); if (o) o->elasticity = elasticity; }
EXPORT void STATE_object_set_max_speed(unsigned object_handle, double max_speed) { Obj *o = obj(object_handle); if (o) o->max_speed = max_speed; }
EXPORT void STATE_object_set_speed(unsigned object_handle, double speed[3]) { Obj *o = obj(object_handle); if (o) memcpy(o->speed, speed, sizeof o->speed); }

/* Keeps the direction of the speed (or of the object, when it stands still) at this size. */
EXPORT void STATE_object_set_absolute_speed(unsigned object_handle, double speed)
{
    Obj *o = obj(object_handle);
    if (!o) return;
    double l = sqrt(v_dot(o->speed, o->speed));
    for (int k = 0; k < 3; k++) o->speed[k] = l > 0 ? o->speed[k] / l * speed : -o->ax[0][k] * speed;
}

/* Type 1 deletes the object after the given milliseconds. */
EXPORT void STATE_object_set_event(unsigned object_handle, int milliseconds, int event_type)
{
    Obj *o = obj(object_handle);
    if (o && event_type == 1) o->delete_at = (clock_now > 0 ? clock_now : now_seconds()) + milliseconds / 1000.0;
}

static unsigned ignored_object;

/* Physics chase: speed += force, speed *= 1 - friction, location += speed; a polygon in the way
   bounces the object back by its elasticity. */
void advance_objects(double now)
{
    clock_now = now;
    for (int i = 1; i <= count(K_OBJ); i++) {
        unsigned h = ((unsigned)K_OBJ << 24) | i;
        Obj *o = obj(h);
        if (!o) continue;
        if (o->delete_at > 0 && now >= o->delete_at) { STATE_object_delete(h); continue; }
        if (o->chase_type != 9 || !o->enabled) continue;
        for (int k = 0; k < 3; k++) o->speed[k] = (o->speed[k] + o->force[k]) * (1 - o->friction);
        double l = sqrt(v_dot(o->speed, o->speed));
        if (o->max_speed > 0 && l > o->max_speed)
            for (int k = 0; k < 3; k++) o->speed[k] *= o->max_speed / l;
        double to[3] = { o->loc[0] + o->speed[0], o->loc[1] + o->speed[1], o->loc[2] + o->speed[2] }, hit[3], plane[4];
        unsigned poly, by;
        ignored_object = h;
        int blocked = !o->non_collisional && !o->no_physics_collision && ray_cast(o->loc, to, &poly, &by, hit);
        ignored_object = 0;
        if (blocked) {
            extern void STATE_polygon_get_plane(unsigned, double[4]);
            STATE_polygon_get_plane(poly, plane);
            double dn = v_dot(o->speed, plane);
            for (int k = 0; k < 3; k++) {
                o->speed[k] = (o->speed[k] - 2 * dn * plane[k]) * o->elasticity;
                o->loc[k] = hit[k] + plane[k] * (dn < 0 ? 0.01 : -0.01);
            }
        } else memcpy(o->loc, to, sizeof to);
        obj_moved(o);
    }
}

unsigned ray_ignored_object(void) { return ignored_object; }

/* ---------- heights above the ground ---------- */

/* The ground straight below (or, failing that and when asked, above) a point, leaving out the
   object itself. */
static int ground(unsigned self, const double p[3], double *z, int above_too)
{
    double down[3] = { p[0], p[1], -1e12 }, up[3] = { p[0], p[1], 1e12 }, hit[3];
    unsigned poly, by;
    ignored_object = self;
    int found = ray_cast(p, down, &poly, &by, hit) || (above_too && ray_cast(p, up, &poly, &by, hit));
    ignored_object = 0;
    if (found) *z = hit[2];
    return found;
}

static void bottom_center(Obj *o, double p[3])
{
    double box[2][3];
    obj_bounding_box(o, box);
    p[0] = (box[0][0] + box[1][0]) / 2; p[1] = (box[0][1] + box[1][1]) / 2; p[2] = box[0][2];
}

/* The height of the object's lowest point above the ground: above when over it, below when under. */
EXPORT int STATE_object_get_bottom_height_above_ground(unsigned object_handle, double max_distance, int polygon_check,
                                                      double *height_above, double *height_below)
{
    Obj *o = obj(object_handle);
    double p[3], z;
    (void)max_distance; (void)polygon_check;
    *height_above = *height_below = 0;
    if (!o) return -1;
    bottom_center(o, p);
    if (!ground(object_handle, p, &z, 1)) return -1;
    if (p[2] >= z) *height_above = p[2] - z; else *height_below = z - p[2];
    return 0;
}

EXPORT int STATE_object_get_bounding_box_height_above_ground(unsigned object_handle, int polygon_check, double *height_above, double *height_below)
{
    return STATE_object_get_bottom_height_above_ground(object_handle, 0, polygon_check, height_above, height_below);
}

EXPORT double STATE_object_get_center_height_above_ground(unsigned object_handle, int polygon_check)
{
    Obj *o = obj(object_handle);
    double z;
    (void)polygon_check;
    return o && ground(object_handle, o->loc, &z, 1) ? o->loc[2] - z : 0;
}

/* Puts the object's lowest point on the ground below it. */
EXPORT int STATE_object_drop_down_fast(unsigned object_handle, double height_above_ground, int polygon_check, int space_flag)
{
    Obj *o = obj(object_handle);
    double p[3], z;
    (void)height_above_ground; (void)polygon_check; (void)space_flag;
    if (!o) return -1;
    bottom_center(o, p);
    if (!ground(object_handle, p, &z, 1)) return -1;
    o->loc[2] -= p[2] - z;
    obj_moved(o);
    return 0;
}

/* 1 and the height when there is ground below the camera, else 0. */
EXPORT unsigned STATE_camera_get_height_above_ground(unsigned camera_handle, int polygon_check, double *height)
{
    Cam *c = get(K_CAM, camera_handle);
    double z;
    (void)polygon_check;
    *height = 0;
    if (!c || !ground(0, c->loc, &z, 0)) return 0;
    *height = c->loc[2] - z;
    return 1;
}

EXPORT unsigned STATE_camera_create(const char *name)
{
    Cam *c = calloc(1, sizeof(Cam));
    cam_set_direction(c, 1, 0, 0);
    c->eye_distance = 1;
    snprintf(c->name, sizeof c->name, "%s", name ? name : "");
    return add(K_CAM, c);
}

EXPORT void STATE_group_calculate_points_normals(unsigned group_handle) { (void)group_handle; }

/* ---------- sounds ---------- */

/* The length of a WAV file's sound in seconds, or 0. */
static double wav_length(const unsigned char *d, long size)
{
    if (size < 12 || memcmp(d, "RIFF", 4) != 0 || memcmp(d + 8, "WAVE", 4) != 0) return 0;
    double rate = 0;
    for (long at = 12; at + 8 <= size;) {
        long n = d[at + 4] | d[at + 5] << 8 | d[at + 6] << 16 | (long)d[at + 7] << 24;
        if (memcmp(d + at, "fmt ", 4) == 0 && at + 20 <= size)
            rate = d[at + 16] | d[at + 17] << 8 | d[at + 18] << 16 | (long)d[at + 19] << 24;
        if (memcmp(d + at, "data", 4) == 0) return rate > 0 ? n / rate : 0;
        at += 8 + n + (n & 1);
    }
    return 0;
}

EXPORT unsigned STATE_sound_load(const char *file_name, unsigned object_handle, double distance)
{
    long size;
    unsigned char *d = read_file(file_name, &size);
    if (!d) return 0;
    Sound *s = calloc(1, sizeof(Sound));
    snprintf(s->file, sizeof s->file, "%s", file_name);
    s->object = object_handle;
    s->distance = distance;
    s->length = wav_length(d, size);
    s->volume = 100;
    free(d);
    return add(K_SOUND, s);
}

EXPORT void STATE_sound_play(unsigned sound_handle, int loop)
{
    Sound *s = get(K_SOUND, sound_handle);
    if (s) { s->playing = 1; s->loop = loop; s->started = now_seconds(); }
}

EXPORT void STATE_sound_stop(unsigned sound_handle) { Sound *s = get(K_SOUND, sound_handle); if (s) s->playing = 0; }
EXPORT void STATE_sound_set_volume(unsigned sound_handle, int volume) { Sound *s = get(K_SOUND, sound_handle); if (s) s->volume = volume; }

/* A sound not looped stops after its length. */
EXPORT int STATE_sound_is_sound_playing(unsigned sound_handle)
{
    Sound *s = get(K_SOUND, sound_handle);
    if (s && s->playing && !s->loop && now_seconds() - s->started >= s->length) s->playing = 0;
    return s ? s->playing : 0;
}

/* ---------- lights ---------- */

EXPORT unsigned STATE_light2_create_default_light(const char *name)
{
    double down[3] = { 0, 0, -1 };
    extern unsigned STATE_light2_create_directional_light(const char *, double[3]);
    return STATE_light2_create_directional_light(name, down);
}

EXPORT void STATE_light2_set_ambient_color(unsigned light_handle, double color[3])
{
    Light *l = get(K_LIGHT, light_handle);
    if (l) memcpy(l->ambient, color, sizeof l->ambient);
}

EXPORT void STATE_light2_set_location(unsigned light_handle, double location[3])
{
    Light *l = get(K_LIGHT, light_handle);
    if (l) memcpy(l->loc, location, sizeof l->loc);
}

/* A 3D text: one flat polygon, a unit high and as long as the text, with the text written on it. */
EXPORT unsigned STATE_object_create_from_text(unsigned font_handle, const char *text, int red, int green, int blue, double depth)
{
    extern void STATE_object_add_text(unsigned, unsigned, const char *, int, int, int, double, double, double[3]);
    unsigned h, ph;
    if (!text) return 0;
    Obj *o = obj_new(text, &h);
    Poly *p = poly_new(h, &ph);
    double len = strlen(text) * 0.6, pos[3] = { 0, 0, 0 };
    poly_add_point(p, 0, -len / 2, -0.5, 0, 0);
    poly_add_point(p, 0, len / 2, -0.5, 1, 0);
    poly_add_point(p, 0, len / 2, 0.5, 1, 1);
    poly_add_point(p, 0, -len / 2, 0.5, 0, 1);
    obj_add_poly(o, ph);
    STATE_object_add_text(h, font_handle, text, red, green, blue, len, depth, pos);
    return h;
}
