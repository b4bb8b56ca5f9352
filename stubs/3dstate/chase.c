/* Stand-in for the 3D engine: tracks and objects chasing along them, the camera chasing an object,
   bank and tilt, old-style lights, and settings that only change pixels (kept as state).
   See engine.h. */
#include "engine.h"
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int ignore_dynamic_objects;
static int speed_units, texture_tiling_mode, fog_on, fog_rgb[3];
static double fog_start, fog_distance, fog_density;

static Obj *obj(unsigned h) { return get(K_OBJ, h); }

void track_add(const char *name, double (*pts)[3], int n)
{
    Track *t = calloc(1, sizeof(Track));
    snprintf(t->name, sizeof t->name, "%s", name);
    t->pts = pts;
    t->n = n;
    add(K_TRACK, t);
}

EXPORT unsigned STATE_track_get_using_name(const char *name)
{
    for (int i = 1; i <= count(K_TRACK); i++) {
        unsigned h = ((unsigned)K_TRACK << 24) | i;
        Track *t = get(K_TRACK, h);
        if (t && name && strcmp(t->name, name) == 0) return h;
    }
    return 0;
}

EXPORT void STATE_object_set_track(unsigned object_handle, unsigned track_handle)
{
    Obj *o = obj(object_handle);
    if (o && (track_handle == 0 || get(K_TRACK, track_handle))) { o->track = track_handle; o->track_point = 0; }
}

EXPORT void STATE_object_set_track_offset(unsigned object_handle, double offset[3]) { Obj *o = obj(object_handle); if (o) memcpy(o->track_offset, offset, sizeof o->track_offset); }
EXPORT void STATE_object_set_falling_from_track(unsigned object_handle, double height_above_track, int fall_flag) { Obj *o = obj(object_handle); if (o) o->fall_height = fall_flag ? height_above_track : 0; }
EXPORT void STATE_object_cancel_collision_test_for_chase_physics(unsigned object_handle) { Obj *o = obj(object_handle); if (o) o->no_physics_collision = 1; }
EXPORT void STATE_object_auto_add_shadows(unsigned object_handle, int yes_no_flag, int shadow_type) { Obj *o = obj(object_handle); (void)shadow_type; if (o) o->shadows = yes_no_flag; }
EXPORT void STATE_object_set_speed_units(int units) { speed_units = units; }
EXPORT void STATE_engine_ignore_dynamic_objects_for_collision_detection(int yes_no_flag) { ignore_dynamic_objects = yes_no_flag; }
EXPORT void STATE_3D_card_set_texture_tiling_mode(int mode) { texture_tiling_mode = mode; }

EXPORT void STATE_engine_set_fog(int on_off_flag, int red, int green, int blue, double start, double visible_distance, double density, int fog_type)
{
    (void)fog_type;
    fog_on = on_off_flag; fog_rgb[0] = red; fog_rgb[1] = green; fog_rgb[2] = blue;
    fog_start = start; fog_distance = visible_distance; fog_density = density;
}

/* Heads the object along d (its x axis points back), keeping it upright. */
static void head_along(Obj *o, const double d[3])
{
    double back[3] = { -d[0], -d[1], -d[2] }, up[3] = { 0, 0, 1 };
    if (v_dot(back, back) < 1e-18) return;
    v_norm(back);
    memcpy(o->ax[0], back, sizeof back);
    v_cross(up, back, o->ax[1]);
    if (v_dot(o->ax[1], o->ax[1]) < 1e-18) return;
    v_norm(o->ax[1]);
    v_cross(o->ax[0], o->ax[1], o->ax[2]);
}

/* Objects on a track go toward its next point at their speed, round and round, and those that fall
   from it stand that high above the ground, going toward the point across the ground; a chasing
   camera goes behind its object. */
void advance_chase(void)
{
    for (int i = 1; i <= count(K_OBJ); i++) {
        Obj *o = obj(((unsigned)K_OBJ << 24) | i);
        Track *t = o ? get(K_TRACK, o->track) : NULL;
        if (!t || !(o->chase_type & 128) || t->n == 0 || !o->enabled) continue;
        double left = sqrt(v_dot(o->speed, o->speed));
        for (int guard = 0; guard < t->n && left > 0; guard++) {
            double *p = t->pts[o->track_point % t->n];
            double d[3] = { p[0] + o->track_offset[0] - o->loc[0], p[1] + o->track_offset[1] - o->loc[1], p[2] + o->track_offset[2] - o->loc[2] };
            if (o->fall_height > 0) d[2] = 0;
            double l = sqrt(v_dot(d, d));
            head_along(o, d);
            if (l > left) {
                for (int k = 0; k < 3; k++) o->loc[k] += d[k] / l * left;
                left = 0;
            } else {
                for (int k = 0; k < 3; k++) o->loc[k] += d[k];
                left -= l;
                o->track_point = (o->track_point + 1) % t->n;
            }
        }
        if (o->fall_height > 0) {
            double above, below;
            extern int STATE_object_get_bottom_height_above_ground(unsigned, double, int, double *, double *);
            if (STATE_object_get_bottom_height_above_ground(o->self, 0, 1, &above, &below) == 0) o->loc[2] += below - above;
        }
        obj_moved(o);
    }
    for (int i = 1; i <= count(K_CAM); i++) {
        Cam *c = get(K_CAM, ((unsigned)K_CAM << 24) | i);
        Obj *o = c ? obj(c->chased) : NULL;
        if (!o || !c->chase_type) continue;
        double target[3];
        for (int k = 0; k < 3; k++) target[k] = o->loc[k] + o->ax[0][k] * c->chase_distance + c->chase_offset[k];
        double s = c->chase_softness < 0 ? 0 : c->chase_softness > 1 ? 1 : c->chase_softness;
        for (int k = 0; k < 3; k++) c->loc[k] += (target[k] - c->loc[k]) * (1 - s);
        if (c->chase_type != 2) cam_set_direction(c, o->loc[0] - c->loc[0], o->loc[1] - c->loc[1], o->loc[2] - c->loc[2]);
    }
}

EXPORT void STATE_camera_set_chase_type(unsigned camera_handle, int chase_type) { Cam *c = get(K_CAM, camera_handle); if (c) c->chase_type = chase_type; }
EXPORT void STATE_camera_set_object_to_chase(unsigned camera_handle, unsigned object_handle) { Cam *c = get(K_CAM, camera_handle); if (c) c->chased = object_handle; }
EXPORT void STATE_camera_set_chase_distance(unsigned camera_handle, double distance) { Cam *c = get(K_CAM, camera_handle); if (c) c->chase_distance = distance; }
EXPORT void STATE_camera_set_chase_softness(unsigned camera_handle, double softness) { Cam *c = get(K_CAM, camera_handle); if (c) c->chase_softness = softness; }
EXPORT void STATE_camera_set_chase_offset(unsigned camera_handle, double offset[3]) { Cam *c = get(K_CAM, camera_handle); if (c) memcpy(c->chase_offset, offset, sizeof c->chase_offset); }
EXPORT void STATE_camera_get_chase_offset(unsigned camera_handle, double offset[3]) { Cam *c = get(K_CAM, camera_handle); if (c) memcpy(offset, c->chase_offset, sizeof c->chase_offset); }

/* ---------- bank and tilt, read from the axes ---------- */

/* The angle of the heading above the horizon. */
EXPORT double STATE_object_get_tilt(unsigned object_handle)
{
    Obj *o = obj(object_handle);
    return o ? asin(fmax(-1, fmin(1, -o->ax[0][2]))) * 180 / M_PI : 0;
}

/* The roll around the heading: 0 while the object's y axis lies level; a turn about its own x axis
   by some degrees takes as many off it, as set_bank counts. */
EXPORT double STATE_object_get_bank(unsigned object_handle)
{
    Obj *o = obj(object_handle);
    return o ? atan2(-o->ax[1][2], o->ax[2][2]) * 180 / M_PI : 0;
}

EXPORT void STATE_object_set_tilt(unsigned object_handle, double degrees)
{
    Obj *o = obj(object_handle);
    if (!o) return;
    double axis[3] = { o->ax[1][0], o->ax[1][1], o->ax[1][2] };
    axes_rotate(o->ax, axis, degrees - STATE_object_get_tilt(object_handle));
    obj_moved(o);
}

EXPORT void STATE_object_set_bank(unsigned object_handle, double degrees)
{
    Obj *o = obj(object_handle);
    if (!o) return;
    double axis[3] = { o->ax[0][0], o->ax[0][1], o->ax[0][2] };
    axes_rotate(o->ax, axis, STATE_object_get_bank(object_handle) - degrees);
    obj_moved(o);
}

/* The object's present turn becomes part of its points, and its axes the world's. */
EXPORT void STATE_object_redefine_axis_system(unsigned object_handle)
{
    Obj *o = obj(object_handle);
    if (!o) return;
    for (int i = 0; i < o->npolys; i++) {
        Poly *p = get(K_POLY, o->polys[i]);
        for (int j = 0; p && j < p->npts; j++) {
            double w[3];
            for (int k = 0; k < 3; k++) w[k] = o->ax[0][k] * p->pts[j][0] + o->ax[1][k] * p->pts[j][1] + o->ax[2][k] * p->pts[j][2];
            memcpy(p->pts[j], w, sizeof w);
        }
    }
    memset(o->ax, 0, sizeof o->ax);
    o->ax[0][0] = o->ax[1][1] = o->ax[2][2] = 1;
}

/* The bitmap covers the group (0: the world) repeats times across its box, from above. */
EXPORT void STATE_group_wrap_a_bitmap(unsigned group_handle, unsigned bitmap_handle, double x_repeats, double y_repeats, int locality)
{
    double box[2][3];
    (void)locality;
    world_box(group_handle, box);
    double w = box[1][0] - box[0][0], h = box[1][1] - box[0][1];
    for (int i = 1; i <= count(K_POLY); i++) {
        Poly *p = get(K_POLY, ((unsigned)K_POLY << 24) | i);
        if (!p || p->detached || p->layer || (group_handle ? p->group != group_handle : p->owner != 0)) continue;
        p->bitmap = bitmap_handle;
        for (int j = 0; j < p->npts; j++) {
            p->pts[j][3] = w > 0 ? (p->pts[j][0] - box[0][0]) / w * x_repeats : 0;
            p->pts[j][4] = h > 0 ? (p->pts[j][1] - box[0][1]) / h * y_repeats : 0;
        }
    }
}

/* ---------- old-style lights ---------- */

EXPORT unsigned STATE_light_create(const char *name, double location[3])
{
    double down[3] = { 0, 0, -1 };
    extern unsigned STATE_light2_create_directional_light(const char *, double[3]);
    unsigned h = STATE_light2_create_directional_light(name, down);
    Light *l = get(K_LIGHT, h);
    memcpy(l->loc, location, sizeof l->loc);
    l->enabled = 0;
    return h;
}

EXPORT void STATE_light_set_type_of_light(unsigned light_handle, int type) { Light *l = get(K_LIGHT, light_handle); if (l) l->type = type; }
EXPORT void STATE_light_set_ambient(unsigned light_handle, double value) { Light *l = get(K_LIGHT, light_handle); if (l) l->ambient_level = value; }
EXPORT void STATE_light_set_diffuse(unsigned light_handle, double value) { Light *l = get(K_LIGHT, light_handle); if (l) l->diffuse = value; }
EXPORT void STATE_light_set_specular(unsigned light_handle, double value) { Light *l = get(K_LIGHT, light_handle); if (l) l->specular = value; }
EXPORT void STATE_light_set_location(unsigned light_handle, double location[3]) { Light *l = get(K_LIGHT, light_handle); if (l) memcpy(l->loc, location, sizeof l->loc); }

/* 0 (OK) once the light is on; the others go off unless asked to stay. */
EXPORT int STATE_light_activate(unsigned light_handle, int all_other_lights_off)
{
    Light *l = get(K_LIGHT, light_handle);
    if (!l) return -1;
    for (int i = 1; all_other_lights_off && i <= count(K_LIGHT); i++) {
        Light *o = get(K_LIGHT, ((unsigned)K_LIGHT << 24) | i);
        if (o) o->enabled = 0;
    }
    l->enabled = 1;
    return 0;
}
