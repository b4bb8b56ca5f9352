/* Stand-in for the 3D engine: bitmap pixels, resampling, polygon and bitmap look-ups, groups,
   terrains from elevation images, shapefile records and saving the world. See engine.h. */
#include "engine.h"
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static int default_format, using_skybox_object, error_messages_on_screen;

EXPORT void STATE_bitmap_set_default_format(int format) { default_format = format; }
EXPORT void STATE_engine_using_skybox(unsigned object_handle) { using_skybox_object = object_handle; }
EXPORT void STATE_engine_write_error_messages_to_the_screen(int yes_no_flag) { error_messages_on_screen = yes_no_flag; }

EXPORT int STATE_bitmap_get_width(unsigned bitmap_handle) { Bmp *b = get(K_BMP, bitmap_handle); return b ? b->w : 0; }
EXPORT int STATE_bitmap_get_height(unsigned bitmap_handle) { Bmp *b = get(K_BMP, bitmap_handle); return b ? b->h : 0; }

EXPORT void STATE_bitmap_get_pixel(unsigned bitmap_handle, int x, int y, unsigned char rgba[4])
{
    Bmp *b = get(K_BMP, bitmap_handle);
    if (b && b->rgba && x >= 0 && y >= 0 && x < b->w && y < b->h) memcpy(rgba, b->rgba + ((size_t)y * b->w + x) * 4, 4);
}

EXPORT void STATE_bitmap_set_pixel(unsigned bitmap_handle, int mipmap_level, int x, int y, unsigned char rgba[4])
{
    Bmp *b = get(K_BMP, bitmap_handle);
    (void)mipmap_level;
    if (b && b->rgba && x >= 0 && y >= 0 && x < b->w && y < b->h) memcpy(b->rgba + ((size_t)y * b->w + x) * 4, rgba, 4);
}

/* A loaded bitmap by its name (the file name without its folder and extension). */
EXPORT unsigned STATE_bitmap_get_handle(const char *name, int transparent_index)
{
    (void)transparent_index;
    for (int i = 1; name && i <= count(K_BMP); i++) {
        unsigned h = ((unsigned)K_BMP << 24) | i;
        Bmp *b = get(K_BMP, h);
        if (b && strcasecmp(b->name, name) == 0) return h;
    }
    return 0;
}

EXPORT unsigned STATE_polygon_get_handle_using_name(const char *name)
{
    for (int i = 1; name && i <= count(K_POLY); i++) {
        unsigned h = ((unsigned)K_POLY << 24) | i;
        Poly *p = get(K_POLY, h);
        if (p && strcmp(p->name, name) == 0) return h;
    }
    return 0;
}

/* The pixel of the polygon's bitmap under a point on it, from the bitmap places of its points
   (the triangle of the fan that holds the point). */
EXPORT int STATE_polygon_get_bitmap_pixel_xy(unsigned polygon_handle, double point[3], int mipmap_level, int *x, int *y)
{
    Poly *p = get(K_POLY, polygon_handle);
    Bmp *b = p ? get(K_BMP, p->bitmap) : NULL;
    (void)mipmap_level;
    *x = *y = 0;
    if (!p || !b || p->npts < 3) return -1;
    double a[3], c1[3], c2[3];
    poly_world_point(p, 0, a);
    for (int i = 1; i + 1 < p->npts; i++) {
        poly_world_point(p, i, c1);
        poly_world_point(p, i + 1, c2);
        double e1[3], e2[3], d[3];
        for (int k = 0; k < 3; k++) { e1[k] = c1[k] - a[k]; e2[k] = c2[k] - a[k]; d[k] = point[k] - a[k]; }
        double d11 = v_dot(e1, e1), d12 = v_dot(e1, e2), d22 = v_dot(e2, e2), d1 = v_dot(d, e1), d2 = v_dot(d, e2);
        double den = d11 * d22 - d12 * d12;
        if (fabs(den) < 1e-18) continue;
        double s = (d22 * d1 - d12 * d2) / den, t = (d11 * d2 - d12 * d1) / den;
        if (s < -1e-9 || t < -1e-9 || s + t > 1 + 1e-9) continue;
        double u = p->pts[0][3] + s * (p->pts[i][3] - p->pts[0][3]) + t * (p->pts[i + 1][3] - p->pts[0][3]);
        double v = p->pts[0][4] + s * (p->pts[i][4] - p->pts[0][4]) + t * (p->pts[i + 1][4] - p->pts[0][4]);
        *x = (int)floor(u * b->w);
        *y = (int)floor(v * b->h);
        *x = *x < 0 ? 0 : *x >= b->w ? b->w - 1 : *x;
        *y = *y < 0 ? 0 : *y >= b->h ? b->h - 1 : *y;
        return 0;
    }
    return -1;
}

/* A path to write: its folder must exist (found as for reading), the file need not. */
static FILE *open_for_writing(const char *path)
{
    char buf[4096], dir[4096];
    snprintf(buf, sizeof buf, "%s", path);
    for (char *c = buf; *c; c++) if (*c == '\\') *c = '/';
    char *slash = strrchr(buf, '/');
    if (!slash) return fopen(buf, "wb");
    *slash = 0;
    if (resolve_path(*buf ? buf : "/", dir, sizeof dir) != 0) return NULL;
    char full[8192];
    snprintf(full, sizeof full, "%s/%s", dir, slash + 1);
    return fopen(full, "wb");
}

static void put32(FILE *f, unsigned v) { unsigned char b[4] = { v, v >> 8, v >> 16, v >> 24 }; fwrite(b, 1, 4, f); }

/* Reads a BMP and writes it, resized to width by height (nearest pixel), as a 24-bit BMP. */
EXPORT int STATE_utilities_resample_bitmap(const char *source_file, const char *target_file, int width, int height)
{
    unsigned h = STATE_bitmap_load(source_file, -1);
    Bmp *b = get(K_BMP, h);
    if (!b || !b->rgba || width <= 0 || height <= 0) { if (b) STATE_bitmap_unload(h); return -1; }
    FILE *f = open_for_writing(target_file);
    if (!f) { STATE_bitmap_unload(h); return -1; }
    int stride = (width * 3 + 3) & ~3;
    fwrite("BM", 1, 2, f);
    put32(f, 54 + stride * height); put32(f, 0); put32(f, 54);
    put32(f, 40); put32(f, width); put32(f, height); put32(f, 1 | 24 << 16);
    put32(f, 0); put32(f, stride * height); put32(f, 2835); put32(f, 2835); put32(f, 0); put32(f, 0);
    unsigned char *row = calloc(stride, 1);
    for (int y = height - 1; y >= 0; y--) {
        for (int x = 0; x < width; x++) {
            const unsigned char *s = b->rgba + ((size_t)(y * b->h / height) * b->w + x * b->w / width) * 4;
            row[x * 3] = s[2]; row[x * 3 + 1] = s[1]; row[x * 3 + 2] = s[0];
        }
        fwrite(row, 1, stride, f);
    }
    free(row);
    fclose(f);
    STATE_bitmap_unload(h);
    return 0;
}

/* ---------- groups ---------- */

static int in_group(const Poly *p, unsigned group) { return p && !p->detached && !p->layer && (group ? p->group == group : 1); }

EXPORT void STATE_group_delete_members(unsigned group_handle)
{
    for (int i = 1; group_handle && i <= count(K_POLY); i++) {
        unsigned h = ((unsigned)K_POLY << 24) | i;
        Poly *p = get(K_POLY, h);
        if (in_group(p, group_handle) && !p->owner) { free(p->pts); free(p->point_handles); free(p); del(K_POLY, h); }
    }
}

EXPORT int STATE_group_get_number_of_polygons(unsigned group_handle)
{
    int n = 0;
    for (int i = 1; i <= count(K_POLY); i++) n += in_group(get(K_POLY, ((unsigned)K_POLY << 24) | i), group_handle);
    return n;
}

void STATE_polygon_get_plane(unsigned polygon_handle, double plane[4]);

static double dist2(const double *a, const double *b) { return (a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]) + (a[2] - b[2]) * (a[2] - b[2]); }

/* The longest side of a triangle, as the indexes of its ends, the lower point first. */
static void longest_side(const Poly *p, int *a, int *b)
{
    int best = 0;
    for (int i = 1; i < 3; i++) if (dist2(p->pts[i], p->pts[(i + 1) % 3]) > dist2(p->pts[best], p->pts[(best + 1) % 3])) best = i;
    *a = best; *b = (best + 1) % 3;
    if (memcmp(p->pts[*a], p->pts[*b], 3 * sizeof(double)) > 0) { int t = *a; *a = *b; *b = t; }
}

/* A copy of the group with fewer polygons: two triangles that share their longest side and lie in
   one plane, within the given distance, become one four-sided polygon. */
EXPORT unsigned STATE_group_create_reduced_copy(unsigned group_handle, double optimization_level)
{
    unsigned copy = STATE_group_create("reduced copy");
    int n = count(K_POLY), size = 1;
    while (size < 2 * n + 2) size *= 2;
    unsigned *table = calloc(size, sizeof(unsigned)), *members = malloc((n + 1) * sizeof(unsigned));
    int m = 0;
    for (int i = 1; i <= n; i++) {
        unsigned h = ((unsigned)K_POLY << 24) | i;
        Poly *p = get(K_POLY, h);
        if (in_group(p, group_handle) && !p->owner) members[m++] = h;
    }
    for (int i = 0; i < m; i++) {
        Poly *p = get(K_POLY, members[i]);
        unsigned slot = 0;
        int merged = 0;
        if (p->npts == 3) {
            int a, b;
            longest_side(p, &a, &b);
            unsigned key = 2166136261u;
            for (int k = 0; k < 48; k++) key = (key ^ ((unsigned char *)(k < 24 ? p->pts[a] : p->pts[b]))[k % 24]) * 16777619u;
            double plane[4];
            STATE_polygon_get_plane(members[i], plane);
            for (slot = key & (size - 1); table[slot]; slot = (slot + 1) & (size - 1)) {
                Poly *o = get(K_POLY, table[slot]);
                int oa, ob;
                if (!o || o->npts != 3) continue;
                longest_side(o, &oa, &ob);
                if (memcmp(o->pts[oa], p->pts[a], 24) || memcmp(o->pts[ob], p->pts[b], 24)) continue;
                const double *d = o->pts[3 - oa - ob];
                if (fabs(v_dot(plane, d) + plane[3]) > optimization_level) continue;
                /* The copy made of the other triangle becomes the four-sided polygon. */
                double quad[4][5];
                memcpy(quad[0], p->pts[a], sizeof quad[0]);
                memcpy(quad[1], p->pts[3 - a - b], sizeof quad[0]);
                memcpy(quad[2], p->pts[b], sizeof quad[0]);
                memcpy(quad[3], d, sizeof quad[0]);
                o->npts = 0;
                for (int k = 0; k < 4; k++) poly_add_point(o, quad[k][0], quad[k][1], quad[k][2], quad[k][3], quad[k][4]);
                merged = 1;
                break;
            }
        }
        /* A merged polygon leaves a tombstone in its slot, so later probes go on past it. */
        if (merged) { table[slot] = (unsigned)-1; continue; }
        unsigned nh;
        Poly *c = poly_new(0, &nh);
        c->bitmap = p->bitmap;
        memcpy(c->color, p->color, 3);
        c->group = copy;
        for (int k = 0; k < p->npts; k++) poly_add_point(c, p->pts[k][0], p->pts[k][1], p->pts[k][2], p->pts[k][3], p->pts[k][4]);
        if (p->npts == 3) table[slot] = nh;
    }
    free(table);
    free(members);
    return copy;
}

/* ---------- terrains and shapefiles ---------- */

/* A grid of polygons dimensions[0] by dimensions[1], one cell a pixel of the elevation image (at
   most max_rows rows), its height the pixel's red value over 255 times dimensions[2]; the
   image's bitmap wraps it. 0 (OK) or -1. */
EXPORT int STATE_engine_create_terrain2(const char *elevation_file, const char *bitmap_file, double dimensions[3], int flags, int max_rows,
                                       int min_elevation, int max_elevation, int x_offset, int y_offset, const char *temp_folder,
                                       int *rows, int *columns, double *altitude_per_cell, double north_west[3], double south_east[3],
                                       const char *world_file, const char *projection_file)
{
    (void)flags; (void)min_elevation; (void)max_elevation; (void)x_offset; (void)y_offset; (void)temp_folder; (void)world_file; (void)projection_file;
    unsigned eh = STATE_bitmap_load(elevation_file, -1);
    Bmp *e = get(K_BMP, eh);
    *rows = *columns = 0;
    *altitude_per_cell = 0;
    if (!e || !e->rgba || e->w < 2 || e->h < 2) return -1;
    int nr = e->h > max_rows && max_rows > 1 ? max_rows : e->h, nc = e->w;
    double cw = dimensions[0] / (nc - 1), ch = dimensions[1] / (nr - 1);
    unsigned sat = STATE_bitmap_load(bitmap_file, -1);
    for (int r = 0; r + 1 < nr; r++)
        for (int c = 0; c + 1 < nc; c++) {
            unsigned h;
            Poly *p = poly_new(0, &h);
            p->bitmap = sat;
            static const int corner[4][2] = { { 0, 0 }, { 1, 0 }, { 1, 1 }, { 0, 1 } };
            for (int k = 0; k < 4; k++) {
                int cc = c + corner[k][0], rr = r + corner[k][1];
                double z = e->rgba[((size_t)(rr * e->h / nr) * e->w + cc) * 4] / 255.0 * dimensions[2];
                poly_add_point(p, cc * cw, dimensions[1] - rr * ch, z, (double)cc / (nc - 1), (double)rr / (nr - 1));
            }
        }
    *rows = nr;
    *columns = nc;
    *altitude_per_cell = dimensions[2] / 255;
    north_west[0] = 0; north_west[1] = dimensions[1]; north_west[2] = 0;
    south_east[0] = dimensions[0]; south_east[1] = 0; south_east[2] = 0;
    STATE_bitmap_unload(eh);
    return 0;
}

static int be32(const unsigned char *p) { return p[0] << 24 | p[1] << 16 | p[2] << 8 | p[3]; }
static int le32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | p[3] << 24; }

/* The polygon records of an ESRI shapefile, each an object of its rings at max_height, moved by
   x, y, z. 0 (OK) or -1 when the file can't be read. */
EXPORT int STATE_object_create_objects_from_shapefile_records(const char *shape_file, double x, double y, double z, double min_height,
                                                             double max_height, const char *name_field, const char *height_field)
{
    long size;
    (void)min_height; (void)name_field; (void)height_field;
    unsigned char *d = read_file(shape_file, &size);
    if (!d || size < 100 || be32(d) != 9994) { free(d); return -1; }
    for (long at = 100; at + 8 <= size;) {
        long len = 2L * be32(d + at + 4);
        const unsigned char *r = d + at + 8;
        if (at + 8 + len > size) break;
        if (len >= 44 && le32(r) == 5) {
            int nparts = le32(r + 36), npoints = le32(r + 40);
            if (44 + 4L * nparts + 16L * npoints <= len) {
                unsigned oh;
                Obj *o = obj_new("shape", &oh);
                for (int part = 0; part < nparts; part++) {
                    int from = le32(r + 44 + 4 * part), to = part + 1 < nparts ? le32(r + 48 + 4 * part) : npoints;
                    unsigned ph;
                    Poly *p = poly_new(oh, &ph);
                    for (int i = from; i < to && i < npoints; i++) {
                        double px, py;
                        memcpy(&px, r + 44 + 4 * nparts + 16 * i, 8);
                        memcpy(&py, r + 52 + 4 * nparts + 16 * i, 8);
                        poly_add_point(p, px + x, py + y, max_height + z, 0, 0);
                    }
                    obj_add_poly(o, ph);
                }
            }
        }
        at += 8 + len;
    }
    free(d);
    return 0;
}

/* The world's polygons as OBJ text. 0 (OK) or -1. */
EXPORT int STATE_engine_save(const char *file_name, unsigned group_handle, int save_flags)
{
    (void)save_flags;
    FILE *f = open_for_writing(file_name);
    if (!f) return -1;
    long base = 1;
    for (int i = 1; i <= count(K_POLY); i++) {
        Poly *p = get(K_POLY, ((unsigned)K_POLY << 24) | i);
        Obj *o;
        if (!poly_live(p, &o) || (group_handle && p->group != group_handle)) continue;
        if (*p->name) fprintf(f, "g %s\n", p->name);
        for (int j = 0; j < p->npts; j++) {
            double w[3];
            poly_world_point(p, j, w);
            fprintf(f, "v %.17g %.17g %.17g\nvt %.17g %.17g\n", w[0], w[1], w[2], p->pts[j][3], p->pts[j][4]);
        }
        fprintf(f, "f");
        for (int j = 0; j < p->npts; j++) fprintf(f, " %ld/%ld", base + j, base + j);
        fprintf(f, "\n");
        base += p->npts;
    }
    fclose(f);
    return 0;
}
