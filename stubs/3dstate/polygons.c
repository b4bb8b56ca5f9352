/* Stand-in for the 3D engine: polygon settings, points, planes, copies, marks (patches), layers
   and bitmap animations. See engine.h. */
#include "engine.h"
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static Poly *poly(unsigned h) { return get(K_POLY, h); }

EXPORT void STATE_polygon_enable(unsigned polygon_handle) { Poly *p = poly(polygon_handle); if (p) p->enabled = 1; }
EXPORT void STATE_polygon_disable(unsigned polygon_handle) { Poly *p = poly(polygon_handle); if (p) p->enabled = 0; }
EXPORT void STATE_polygon_set_translucent(unsigned polygon_handle, int type) { Poly *p = poly(polygon_handle); if (p) p->translucent = type; }
EXPORT void STATE_polygon_set_second_bitmap(unsigned polygon_handle, unsigned bitmap_handle) { Poly *p = poly(polygon_handle); if (p) p->second_bitmap = bitmap_handle; }
EXPORT void STATE_polygon_set_bitmap_fill(unsigned polygon_handle, unsigned bitmap_handle) { Poly *p = poly(polygon_handle); if (p) p->bitmap = bitmap_handle; }
EXPORT void STATE_polygon_set_animation(unsigned polygon_handle, unsigned animation_handle) { Poly *p = poly(polygon_handle); if (p) p->animation = animation_handle; }
EXPORT void STATE_polygon_set_rotated(unsigned polygon_handle, int yes_no_flag) { Poly *p = poly(polygon_handle); if (p) p->rotated = yes_no_flag; }
EXPORT void STATE_polygon_use_mipmap(unsigned polygon_handle, int yes_no_flag) { Poly *p = poly(polygon_handle); if (p) p->mipmap = yes_no_flag; }

EXPORT void STATE_polygon_set_light(unsigned polygon_handle, unsigned char rgb[3])
{
    Poly *p = poly(polygon_handle);
    if (p) memcpy(p->light, rgb, 3);
}

EXPORT void STATE_polygon_set_color_fill(unsigned polygon_handle, int red, int green, int blue)
{
    Poly *p = poly(polygon_handle);
    if (p) { p->color[0] = red & 255; p->color[1] = green & 255; p->color[2] = blue & 255; p->bitmap = 0; }
}

EXPORT unsigned STATE_polygon_get_first_point(unsigned polygon_handle) { return point_handle(polygon_handle, 0); }

EXPORT unsigned STATE_point_get_next_point(unsigned point_handle_)
{
    Point *pt = get(K_POINT, point_handle_);
    return pt ? point_handle(pt->poly, pt->index + 1) : 0;
}

/* The point where it is in the world (for a layer, in percentages of the window). */
EXPORT void STATE_point_get_xyz(unsigned point_handle_, double xyz[3])
{
    Point *pt = get(K_POINT, point_handle_);
    Poly *p = pt ? poly(pt->poly) : NULL;
    if (p && pt->index < p->npts) poly_world_point(p, pt->index, xyz);
}

/* The plane a x + b y + c z + d = 0, with (a, b, c) the unit normal of the visible side. */
EXPORT void STATE_polygon_get_plane(unsigned polygon_handle, double plane[4])
{
    Poly *p = poly(polygon_handle);
    double n[3] = { 0, 0, 0 }, a[3], b[3];
    if (!p || p->npts < 3) return;
    for (int i = 0; i < p->npts; i++) {
        poly_world_point(p, i, a);
        poly_world_point(p, (i + 1) % p->npts, b);
        n[0] += (a[1] - b[1]) * (a[2] + b[2]);
        n[1] += (a[2] - b[2]) * (a[0] + b[0]);
        n[2] += (a[0] - b[0]) * (a[1] + b[1]);
    }
    v_norm(n);
    poly_world_point(p, 0, a);
    memcpy(plane, n, sizeof n);
    plane[3] = -v_dot(n, a);
}

/* A copy with the same settings and its points in the world, not yet added anywhere. */
EXPORT unsigned STATE_polygon_duplicate(unsigned polygon_handle)
{
    Poly *p = poly(polygon_handle);
    unsigned h;
    if (!p) return 0;
    Poly *c = poly_new(0, &h);
    *c = *p;
    c->pts = NULL; c->npts = c->cap = 0; c->point_handles = NULL;
    c->owner = 0; c->detached = 1;
    for (int i = 0; i < p->npts; i++) {
        double w[3];
        poly_world_point(p, i, w);
        poly_add_point(c, w[0], w[1], w[2], p->pts[i][3], p->pts[i][4]);
    }
    return h;
}

EXPORT void STATE_polygon_flip_visible_side(unsigned polygon_handle)
{
    Poly *p = poly(polygon_handle);
    for (int i = 0; p && i < p->npts / 2; i++) {
        double t[5];
        memcpy(t, p->pts[i], sizeof t);
        memcpy(p->pts[i], p->pts[p->npts - 1 - i], sizeof t);
        memcpy(p->pts[p->npts - 1 - i], t, sizeof t);
    }
    if (p && p->point_handles) memset(p->point_handles, 0, p->cap * sizeof(unsigned));
}

/* The polygon's points, given in the world, become part of the object. */
EXPORT int STATE_object_add_polygon(unsigned object_handle, unsigned polygon_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    Poly *p = poly(polygon_handle);
    if (!o || !p || p->owner) return -1;
    for (int i = 0; i < p->npts; i++) {
        double d[3] = { p->pts[i][0] - o->loc[0], p->pts[i][1] - o->loc[1], p->pts[i][2] - o->loc[2] };
        for (int k = 0; k < 3; k++) p->pts[i][k] = v_dot(d, o->ax[k]) / (o->scale[k] ? o->scale[k] : 1);
    }
    p->owner = object_handle;
    p->detached = 0;
    obj_add_poly(o, polygon_handle);
    return 0;
}

/* A square mark of the given radius on the polygon at center, turned so that "up" points up on it;
   it takes the polygon's owner and the bitmap. */
EXPORT unsigned STATE_polygon_add_patch_easy(unsigned polygon_handle, double center[3], double radius, double up[3],
                                             unsigned bitmap_handle, int rgb[3])
{
    Poly *p = poly(polygon_handle);
    double plane[4], side[3], top[3];
    unsigned h;
    if (!p || p->npts < 3) return 0;
    STATE_polygon_get_plane(polygon_handle, plane);
    v_cross(up, plane, side);
    if (v_dot(side, side) < 1e-12) { double x[3] = { 1, 0, 0 }; v_cross(x, plane, side); }
    v_norm(side);
    v_cross(plane, side, top);
    Poly *m = poly_new(0, &h);
    m->patch = 1;
    m->bitmap = bitmap_handle;
    for (int k = 0; k < 3; k++) m->color[k] = rgb[k] & 255;
    static const double corners[4][2] = { { -1, -1 }, { 1, -1 }, { 1, 1 }, { -1, 1 } };
    for (int c = 0; c < 4; c++) {
        double w[3];
        for (int k = 0; k < 3; k++)
            w[k] = center[k] + radius * (corners[c][0] * side[k] + corners[c][1] * top[k]) + plane[k] * 0.01;
        poly_add_point(m, w[0], w[1], w[2], (corners[c][0] + 1) / 2, (corners[c][1] + 1) / 2);
    }
    if (p->owner) { m->detached = 1; STATE_object_add_polygon(p->owner, h); }
    return h;
}

/* ---------- layers: polygons drawn over the window, at percentages of its size ---------- */

static void layer_rect(Poly *p, double x0, double y0, double x1, double y1, double depth)
{
    p->npts = 0;
    poly_add_point(p, x0, y0, depth, 0, 0);
    poly_add_point(p, x1, y0, depth, 1, 0);
    poly_add_point(p, x1, y1, depth, 1, 1);
    poly_add_point(p, x0, y1, depth, 0, 1);
}

EXPORT unsigned STATE_layer_create(double from_x, double from_y, double to_x, double to_y, unsigned bitmap_handle, int translucent_type)
{
    unsigned h;
    Poly *p = poly_new(0, &h);
    p->layer = 1;
    p->bitmap = bitmap_handle;
    p->translucent = translucent_type;
    layer_rect(p, from_x, from_y, to_x, to_y, 0);
    return h;
}

/* The layer becomes a band from "from" to "to", width and height percent across. */
EXPORT void STATE_layer_set_shape(unsigned layer_handle, double from[3], double to[3], double width, double height)
{
    Poly *p = poly(layer_handle);
    if (!p || !p->layer) return;
    double cx = (from[0] + to[0]) / 2, cy = (from[1] + to[1]) / 2;
    double w = fmax(fabs(to[0] - from[0]), width) / 2, hh = fmax(fabs(to[1] - from[1]), height) / 2;
    layer_rect(p, cx - w, cy - hh, cx + w, cy + hh, (from[2] + to[2]) / 2);
}

/* ---------- bitmap animations ---------- */

EXPORT unsigned STATE_animation_create(const char *name)
{
    BmpAnim *a = calloc(1, sizeof(BmpAnim));
    snprintf(a->name, sizeof a->name, "%s", name ? name : "");
    return add(K_BMPANIM, a);
}

EXPORT int STATE_animation_add_bitmap(unsigned animation_handle, int bitmap_list, unsigned bitmap_handle, int index)
{
    BmpAnim *a = get(K_BMPANIM, animation_handle);
    (void)bitmap_list;
    if (!a || a->n == 64) return -1;
    int at = index < 0 || index > a->n ? a->n : index;
    memmove(&a->bitmaps[at + 1], &a->bitmaps[at], (a->n - at) * sizeof(unsigned));
    a->bitmaps[at] = bitmap_handle;
    a->n++;
    return at;
}

EXPORT int STATE_animation_set_times(unsigned animation_handle, unsigned times[], int times_array_size)
{
    BmpAnim *a = get(K_BMPANIM, animation_handle);
    if (!a || times_array_size < 0 || times_array_size > 64) return -1;
    memcpy(a->times, times, times_array_size * sizeof(unsigned));
    return 0;
}
