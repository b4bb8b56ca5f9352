/* Stand-in for the 3D engine: rays cast against the enabled polygons (picking, movement checks),
   names and groups. See engine.h. */
#include "engine.h"
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* The point of polygon p (points already in the world) where the segment from..to crosses it, as a
   fraction t of the way. */
static int hit_polygon(double (*w)[3], int n, const double from[3], const double dir[3], double *t)
{
    double nrm[3] = { 0, 0, 0 };
    for (int i = 0; i < n; i++) {
        const double *a = w[i], *b = w[(i + 1) % n];
        nrm[0] += (a[1] - b[1]) * (a[2] + b[2]);
        nrm[1] += (a[2] - b[2]) * (a[0] + b[0]);
        nrm[2] += (a[0] - b[0]) * (a[1] + b[1]);
    }
    double den = v_dot(nrm, dir);
    if (n < 3 || fabs(den) < 1e-12) return 0;
    double d[3] = { w[0][0] - from[0], w[0][1] - from[1], w[0][2] - from[2] };
    *t = v_dot(nrm, d) / den;
    if (*t < 0 || *t > 1) return 0;
    double p[3] = { from[0] + dir[0] * *t, from[1] + dir[1] * *t, from[2] + dir[2] * *t };
    int sign = 0;
    for (int i = 0; i < n; i++) {
        const double *a = w[i], *b = w[(i + 1) % n];
        double e[3] = { b[0] - a[0], b[1] - a[1], b[2] - a[2] }, q[3] = { p[0] - a[0], p[1] - a[1], p[2] - a[2] }, c[3];
        v_cross(e, q, c);
        double s = v_dot(c, nrm);
        if (fabs(s) < 1e-12) continue;
        if (sign == 0) sign = s > 0 ? 1 : -1;
        else if ((s > 0 ? 1 : -1) != sign) return 0;
    }
    return 1;
}

/* The nearest enabled polygon that the segment meets: 1 and where, or 0. */
int ray_cast(const double from[3], const double to[3], unsigned *poly, unsigned *obj, double hit[3])
{
    double dir[3] = { to[0] - from[0], to[1] - from[1], to[2] - from[2] }, best = 2, (*w)[3] = NULL;
    int cap = 0;
    *poly = *obj = 0;
    for (int i = 1; i <= count(K_POLY); i++) {
        unsigned h = ((unsigned)K_POLY << 24) | i;
        Poly *p = get(K_POLY, h);
        Obj *o;
        if (!poly_solid(p, &o) || (p->owner && (p->owner == ray_ignored_object() || ignore_dynamic_objects))) continue;
        if (p->npts > cap) w = realloc(w, (cap = p->npts) * sizeof *w);
        for (int j = 0; j < p->npts; j++)
            if (o) obj_to_world(o, p->pts[j], w[j]); else memcpy(w[j], p->pts[j], sizeof w[j]);
        double t;
        if (hit_polygon(w, p->npts, from, dir, &t) && t < best) { best = t; *poly = h; *obj = p->owner; }
    }
    free(w);
    if (!*poly) return 0;
    for (int k = 0; k < 3; k++) hit[k] = from[k] + dir[k] * best;
    return 1;
}

/* The point seen at pixel x, y of the window last rendered into: 0 (OK) and what is there, or -1. */
EXPORT int STATE_engine_2D_point_to_3D(int x, int y, double result[3], unsigned *selected_object_handle,
                                      unsigned *selected_polygon_handle)
{
    Cam *c = get(K_CAM, STATE_camera_get_default_camera());
    double dir[3], b[3];
    *selected_object_handle = *selected_polygon_handle = 0;
    pixel_direction(c, x, y, dir);
    for (int k = 0; k < 3; k++) b[k] = c->loc[k] + 1e9 * dir[k];
    if (!ray_cast(c->loc, b, selected_polygon_handle, selected_object_handle, result)) return -1;
    return 0;
}

/* Where a point of the world shows in the window last rendered into: 0 (OK), or -1 behind the camera. */
EXPORT int STATE_engine_3D_point_to_2D(double point3d[3], int point2d[2])
{
    double x, y;
    if (project(get(K_CAM, STATE_camera_get_default_camera()), point3d, &x, &y) != 0) return -1;
    point2d[0] = (int)lround(x);
    point2d[1] = (int)lround(y);
    return 0;
}

/* 1 when nothing stands between the two points; else 0, with the first polygon met and where. */
EXPORT int STATE_engine_is_movement_possible(double start_location[3], double end_location[3], unsigned *intersected_polygon,
                                            double intersection[3], unsigned *blocking_object)
{
    if (!ray_cast(start_location, end_location, intersected_polygon, blocking_object, intersection)) {
        memcpy(intersection, end_location, 3 * sizeof(double));
        return 1;
    }
    return 0;
}

EXPORT const char *STATE_object_get_name(unsigned object_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    return o ? o->name : "";
}

EXPORT const char *STATE_polygon_get_name(unsigned poly_handle)
{
    Poly *p = get(K_POLY, poly_handle);
    return p ? p->name : "";
}

EXPORT const char *STATE_light_get_name(unsigned light_handle)
{
    Light *l = get(K_LIGHT, light_handle);
    return l ? l->name : "";
}

EXPORT unsigned STATE_group_create(const char *name)
{
    Group *g = calloc(1, sizeof(Group));
    snprintf(g->name, sizeof g->name, "%s", name ? name : "");
    return add(K_GROUP, g);
}

EXPORT const char *STATE_group_get_name(unsigned group_handle)
{
    Group *g = get(K_GROUP, group_handle);
    return g ? g->name : "";
}

EXPORT void STATE_polygon_set_group(unsigned polygon_handle, unsigned group_handle)
{
    Poly *p = get(K_POLY, polygon_handle);
    if (p && (group_handle == 0 || get(K_GROUP, group_handle))) p->group = group_handle;
}

/* The centre of the box around the group's polygons; group 0 is the whole world. */
EXPORT void STATE_group_get_location(unsigned group_handle, double *x, double *y, double *z)
{
    double box[2][3];
    world_box(group_handle, box);
    *x = (box[0][0] + box[1][0]) / 2;
    *y = (box[0][1] + box[1][1]) / 2;
    *z = (box[0][2] + box[1][2]) / 2;
}
