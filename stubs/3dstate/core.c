/* Stand-in for the 3D engine: handles, paths, vector math, objects, polygons, cameras and
   bitmaps. See engine.h. */
#include "engine.h"
#include <ctype.h>
#include <dirent.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

static Table tables[16];

/* A handle is the kind in its top byte and the table index + 1 below it. */
void *get(int kind, unsigned handle)
{
    unsigned i = (handle & 0xffffff) - 1;
    if ((int)(handle >> 24) != kind || handle == 0 || i >= (unsigned)tables[kind].n) return NULL;
    return tables[kind].items[i];
}

unsigned add(int kind, void *item)
{
    Table *t = &tables[kind];
    if (t->n == t->cap) {
        t->cap = t->cap ? t->cap * 2 : 64;
        t->items = realloc(t->items, t->cap * sizeof(void *));
    }
    t->items[t->n++] = item;
    return ((unsigned)kind << 24) | (unsigned)t->n;
}

void del(int kind, unsigned handle)
{
    if (get(kind, handle)) tables[kind].items[(handle & 0xffffff) - 1] = NULL;
}

int count(int kind) { return tables[kind].n; }

/* ---------- files ---------- */

/* Backslashes become slashes; a component that does not exist as written is matched without
   regard to case. */
int resolve_path(const char *in, char *out, size_t size)
{
    char buf[4096];
    if (!in || !*in || strlen(in) >= sizeof buf) return -1;
    strcpy(buf, in);
    for (char *c = buf; *c; c++) if (*c == '\\') *c = '/';
    out[0] = 0;
    if (buf[0] == '/') strcpy(out, "/");
    for (char *part = strtok(buf, "/"); part; part = strtok(NULL, "/")) {
        char trial[4096];
        struct stat st;
        snprintf(trial, sizeof trial, "%s%s%s", out, (*out && out[strlen(out) - 1] != '/') ? "/" : "", part);
        if (stat(trial, &st) != 0) {
            DIR *d = opendir(*out ? out : ".");
            struct dirent *e;
            while (d && (e = readdir(d)))
                if (strcasecmp(e->d_name, part) == 0) {
                    snprintf(trial, sizeof trial, "%s%s%s", out, (*out && out[strlen(out) - 1] != '/') ? "/" : "", e->d_name);
                    break;
                }
            if (d) closedir(d);
        }
        if (strlen(trial) >= size) return -1;
        strcpy(out, trial);
    }
    struct stat st;
    return stat(out, &st) == 0 ? 0 : -1;
}

unsigned char *read_file(const char *path, long *size)
{
    char real[4096];
    if (resolve_path(path, real, sizeof real) != 0) return NULL;
    FILE *f = fopen(real, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    *size = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *data = malloc(*size + 1);
    if (*size < 0 || fread(data, 1, *size, f) != (size_t)*size) { free(data); data = NULL; }
    else data[*size] = 0;
    fclose(f);
    return data;
}

static const char *base_name(const char *path)
{
    const char *b = path;
    for (const char *c = path; *c; c++) if (*c == '/' || *c == '\\') b = c + 1;
    return b;
}

/* ---------- vectors ---------- */

void v_norm(double v[3])
{
    double l = sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
    if (l > 0) { v[0] /= l; v[1] /= l; v[2] /= l; }
}

void v_cross(const double a[3], const double b[3], double out[3])
{
    double r[3] = { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
    memcpy(out, r, sizeof r);
}

double v_dot(const double a[3], const double b[3]) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }

/* Turns v around the unit axis by degrees (right hand). */
static void v_rotate(double v[3], const double axis[3], double degrees)
{
    double a = degrees * M_PI / 180, c = cos(a), s = sin(a), k[3], d = v_dot(axis, v);
    v_cross(axis, v, k);
    for (int i = 0; i < 3; i++) v[i] = v[i] * c + k[i] * s + axis[i] * d * (1 - c);
}

void axes_rotate(double ax[3][3], const double axis[3], double degrees)
{
    double u[3] = { axis[0], axis[1], axis[2] };
    v_norm(u);
    for (int i = 0; i < 3; i++) v_rotate(ax[i], u, degrees);
}

static void axes_identity(double ax[3][3])
{
    memset(ax, 0, 9 * sizeof(double));
    ax[0][0] = ax[1][1] = ax[2][2] = 1;
}

/* The axis of a rotation given by its index in world (0), own (1) or camera (2) space. */
void space_axis(int space, int index, double own[3][3], double out[3])
{
    extern unsigned STATE_camera_get_default_camera(void);
    Cam *c = get(K_CAM, STATE_camera_get_default_camera());
    if (space == 1) memcpy(out, own[index], 3 * sizeof(double));
    else if (space == 2) memcpy(out, c->ax[index], 3 * sizeof(double));
    else { out[0] = out[1] = out[2] = 0; out[index] = 1; }
}

/* ---------- polygons and objects ---------- */

/* A polygon that is in the world or on an enabled object, with that object. */
int poly_live(const Poly *p, Obj **owner)
{
    *owner = p && p->owner ? get(K_OBJ, p->owner) : NULL;
    return p && p->enabled && !p->detached && !p->layer && (!p->owner || (*owner && (*owner)->enabled));
}

/* A live polygon that rays and moves meet: not a mark, nor on a non-collisional object. */
int poly_solid(const Poly *p, Obj **owner)
{
    return poly_live(p, owner) && !p->patch && !(*owner && (*owner)->non_collisional);
}

void poly_world_point(const Poly *p, int i, double out[3])
{
    Obj *o = p->owner ? get(K_OBJ, p->owner) : NULL;
    if (o) obj_to_world(o, p->pts[i], out); else memcpy(out, p->pts[i], 3 * sizeof(double));
}

/* The handle of a polygon's point, made when first asked for. */
unsigned point_handle(unsigned poly, int index)
{
    Poly *p = get(K_POLY, poly);
    if (!p || index < 0 || index >= p->npts) return 0;
    if (!p->point_handles) p->point_handles = calloc(p->cap, sizeof(unsigned));
    if (!p->point_handles[index]) {
        Point *pt = malloc(sizeof(Point));
        pt->poly = poly;
        pt->index = index;
        p->point_handles[index] = add(K_POINT, pt);
    }
    return p->point_handles[index];
}

Poly *poly_new(unsigned owner, unsigned *handle)
{
    Poly *p = calloc(1, sizeof(Poly));
    p->owner = owner;
    p->enabled = 1;
    *handle = add(K_POLY, p);
    return p;
}

void poly_add_point(Poly *p, double x, double y, double z, double u, double v)
{
    if (p->npts == p->cap) {
        p->cap = p->cap ? p->cap * 2 : 4;
        p->pts = realloc(p->pts, p->cap * sizeof *p->pts);
    }
    if (p->point_handles && p->npts == p->cap / 2) p->point_handles = realloc(p->point_handles, p->cap * sizeof(unsigned));
    if (p->point_handles) p->point_handles[p->npts] = 0;
    double *q = p->pts[p->npts++];
    q[0] = x; q[1] = y; q[2] = z; q[3] = u; q[4] = v;
}

void obj_add_poly(Obj *o, unsigned poly)
{
    o->polys = realloc(o->polys, (o->npolys + 1) * sizeof(unsigned));
    o->polys[o->npolys++] = poly;
}

Obj *obj_new(const char *name, unsigned *handle)
{
    Obj *o = calloc(1, sizeof(Obj));
    axes_identity(o->ax);
    o->scale[0] = o->scale[1] = o->scale[2] = 1;
    o->enabled = 1;
    snprintf(o->name, sizeof o->name, "%s", name ? name : "");
    o->self = *handle = add(K_OBJ, o);
    return o;
}

void obj_to_world(const Obj *o, const double p[3], double out[3])
{
    for (int i = 0; i < 3; i++)
        out[i] = o->loc[i] + o->ax[0][i] * p[0] * o->scale[0] + o->ax[1][i] * p[1] * o->scale[1] + o->ax[2][i] * p[2] * o->scale[2];
}

/* World box of the object's points: row 0 the minimum corner, row 1 the maximum. */
void obj_bounding_box(const Obj *o, double box[2][3])
{
    int any = 0;
    memset(box, 0, 6 * sizeof(double));
    for (int i = 0; i < o->npolys; i++) {
        Poly *p = get(K_POLY, o->polys[i]);
        for (int j = 0; p && j < p->npts; j++) {
            double w[3];
            obj_to_world(o, p->pts[j], w);
            for (int k = 0; k < 3; k++) {
                if (!any || w[k] < box[0][k]) box[0][k] = w[k];
                if (!any || w[k] > box[1][k]) box[1][k] = w[k];
            }
            any = 1;
        }
    }
    if (!any) for (int k = 0; k < 3; k++) box[0][k] = box[1][k] = o->loc[k];
}

/* Puts the object's location at the centre of its points, which keep their place in the world. */
void obj_center(Obj *o)
{
    double box[2][3], c[3];
    obj_bounding_box(o, box);
    for (int k = 0; k < 3; k++) c[k] = (box[0][k] + box[1][k]) / 2;
    for (int i = 0; i < o->npolys; i++) {
        Poly *p = get(K_POLY, o->polys[i]);
        for (int j = 0; p && j < p->npts; j++)
            for (int k = 0; k < 3; k++) p->pts[j][k] -= c[k];
    }
    memcpy(o->loc, c, sizeof c);
}

/* Places the parts connected to this object where their parent now is, and theirs in turn. */
void obj_moved(Obj *o)
{
    for (int i = 1; i <= count(K_OBJ); i++) {
        Obj *c = get(K_OBJ, ((unsigned)K_OBJ << 24) | i);
        if (!c || c->parent != o->self || c == o) continue;
        for (int k = 0; k < 3; k++) {
            c->loc[k] = o->loc[k] + o->ax[0][k] * c->rel_loc[0] + o->ax[1][k] * c->rel_loc[1] + o->ax[2][k] * c->rel_loc[2];
            for (int a = 0; a < 3; a++)
                c->ax[a][k] = o->ax[0][k] * c->rel_ax[a][0] + o->ax[1][k] * c->rel_ax[a][1] + o->ax[2][k] * c->rel_ax[a][2];
        }
        obj_moved(c);
    }
}

/* The child keeps its place, from now on relative to the parent. */
EXPORT int STATE_object_md3_connect_models_automatic(unsigned parent_object, unsigned child_object)
{
    Obj *p = get(K_OBJ, parent_object), *c = get(K_OBJ, child_object);
    if (!p || !c || p == c) return -1;
    for (unsigned a = parent_object; a; a = ((Obj *)get(K_OBJ, a))->parent)
        if (a == child_object) return -1;
    double d[3] = { c->loc[0] - p->loc[0], c->loc[1] - p->loc[1], c->loc[2] - p->loc[2] };
    for (int a = 0; a < 3; a++) {
        c->rel_loc[a] = v_dot(d, p->ax[a]);
        for (int k = 0; k < 3; k++) c->rel_ax[a][k] = v_dot(c->ax[a], p->ax[k]);
    }
    c->parent = parent_object;
    return 0;
}

EXPORT void STATE_object_enable(unsigned object_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    if (o) o->enabled = 1;
}

EXPORT void STATE_object_disable(unsigned object_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    if (o) o->enabled = 0;
}

/* Wavefront OBJ text: v, vt, f, g/o names, usemtl bitmaps. Faces go to the object, or to the world
   when o is NULL. */
static int load_obj_text(Obj *o, unsigned owner, const char *text, const char *file)
{
    double (*v)[3] = NULL, (*vt)[2] = NULL;
    int nv = 0, nvt = 0;
    char name[64] = "", line[4096];
    unsigned bitmap = 0;
    const char *s = text;
    while (*s) {
        size_t n = strcspn(s, "\r\n");
        if (n >= sizeof line) n = sizeof line - 1;
        memcpy(line, s, n); line[n] = 0;
        s += n; while (*s == '\r' || *s == '\n') s++;
        double a, b, c;
        char word[256];
        if (sscanf(line, "v %lf %lf %lf", &a, &b, &c) == 3) {
            v = realloc(v, (nv + 1) * sizeof *v);
            v[nv][0] = a; v[nv][1] = b; v[nv][2] = c; nv++;
        } else if (sscanf(line, "vt %lf %lf", &a, &b) == 2) {
            vt = realloc(vt, (nvt + 1) * sizeof *vt);
            vt[nvt][0] = a; vt[nvt][1] = b; nvt++;
        } else if ((line[0] == 'g' || line[0] == 'o') && line[1] == ' ') {
            snprintf(name, sizeof name, "%s", line + 2);
        } else if (line[0] == 'l' && line[1] == ' ') {
            double (*pts)[3] = NULL;
            int n = 0, iv;
            for (char *tok = strtok(line + 2, " \t"); tok; tok = strtok(NULL, " \t"))
                if (sscanf(tok, "%d", &iv) == 1 && (iv = iv < 0 ? iv + nv + 1 : iv) >= 1 && iv <= nv) {
                    pts = realloc(pts, (n + 1) * sizeof *pts);
                    memcpy(pts[n++], v[iv - 1], sizeof *pts);
                }
            track_add(name, pts, n);
        } else if (sscanf(line, "usemtl %255s", word) == 1) {
            /* The bitmap is looked for beside the file, then in its Bitmaps folder. */
            char path[4096];
            int dir = (int)(base_name(file) - file);
            snprintf(path, sizeof path, "%.*s%s", dir, file, word);
            bitmap = STATE_bitmap_load(path, -1);
            snprintf(path, sizeof path, "%.*sBitmaps/%s", dir, file, word);
            if (!bitmap) bitmap = STATE_bitmap_load(path, -1);
        } else if (line[0] == 'f' && line[1] == ' ') {
            unsigned h;
            Poly *p = poly_new(owner, &h);
            snprintf(p->name, sizeof p->name, "%s", name);
            p->bitmap = bitmap;
            char *tok = strtok(line + 2, " \t");
            for (; tok; tok = strtok(NULL, " \t")) {
                int iv = 0, it = 0;
                sscanf(tok, "%d/%d", &iv, &it);
                if (iv < 0) iv += nv + 1;
                if (it < 0) it += nvt + 1;
                if (iv < 1 || iv > nv) continue;
                double u = 0, w = 0;
                if (it >= 1 && it <= nvt) { u = vt[it - 1][0]; w = vt[it - 1][1]; }
                poly_add_point(p, v[iv - 1][0], v[iv - 1][1], v[iv - 1][2], u, w);
            }
            if (o) obj_add_poly(o, h);
        }
    }
    free(v); free(vt);
    return 0;
}

EXPORT unsigned STATE_object_create_from_file(const char *file_name)
{
    long size;
    unsigned char *data = read_file(file_name, &size);
    if (!data) return 0;
    unsigned h;
    char name[256];
    snprintf(name, sizeof name, "%s", base_name(file_name));
    char *dot = strrchr(name, '.');
    const char *ext = dot ? dot + 1 : "";
    if (dot) *dot = 0;
    Obj *o = obj_new(name, &h);
    int bad = strcasecmp(ext, "md2") == 0 ? load_md2(o, h, data, size, name)
            : strcasecmp(ext, "md3") == 0 ? load_md3(o, h, data, size) : load_obj_text(o, h, (char *)data, file_name);
    free(data);
    if (bad) { del(K_OBJ, h); return 0; }
    obj_center(o);
    return h;
}

/* The world's polygons, read as OBJ text, replace the world there was; 0 (OK) or -1. */
EXPORT int STATE_engine_load_world(const char *world_file, const char *world_directory, const char *bitmaps_directory, int mode)
{
    long size;
    (void)world_directory; (void)bitmaps_directory; (void)mode;
    unsigned char *data = read_file(world_file, &size);
    if (!data) return -1;
    for (int i = 1; i <= count(K_POLY); i++) {
        unsigned h = ((unsigned)K_POLY << 24) | i;
        Poly *p = get(K_POLY, h);
        if (p && !p->owner && !p->detached) { free(p->pts); free(p); del(K_POLY, h); }
    }
    load_obj_text(NULL, 0, (char *)data, world_file);
    free(data);
    return 0;
}

/* The box around the world's polygons, or those of one group; row 0 the minimum corner. */
void world_box(unsigned group, double box[2][3])
{
    int any = 0;
    memset(box, 0, 6 * sizeof(double));
    for (int i = 1; i <= count(K_POLY); i++) {
        Poly *p = get(K_POLY, ((unsigned)K_POLY << 24) | i);
        Obj *o;
        if (!p || p->detached || (group ? p->group != group : p->owner != 0)) continue;
        o = p->owner ? get(K_OBJ, p->owner) : NULL;
        if (p->owner && !o) continue;
        for (int j = 0; j < p->npts; j++) {
            double w[3];
            if (o) obj_to_world(o, p->pts[j], w); else memcpy(w, p->pts[j], sizeof w);
            for (int k = 0; k < 3; k++) {
                if (!any || w[k] < box[0][k]) box[0][k] = w[k];
                if (!any || w[k] > box[1][k]) box[1][k] = w[k];
            }
            any = 1;
        }
    }
}

EXPORT void STATE_group_get_bounding_box(unsigned group_handle, double box[2][3]) { world_box(group_handle, box); }

/* The extent of the object's own box, scaled, along its x, y and z axes. */
EXPORT void STATE_object_get_dimensions(unsigned object_handle, double *x, double *y, double *z)
{
    Obj *o = get(K_OBJ, object_handle);
    double lo[3] = { 0, 0, 0 }, hi[3] = { 0, 0, 0 };
    int any = 0;
    for (int i = 0; o && i < o->npolys; i++) {
        Poly *p = get(K_POLY, o->polys[i]);
        for (int j = 0; p && j < p->npts; j++)
            for (int k = 0; k < 3; k++) {
                if (!any || p->pts[j][k] < lo[k]) lo[k] = p->pts[j][k];
                if (!any || p->pts[j][k] > hi[k]) hi[k] = p->pts[j][k];
                if (k == 2) any = 1;
            }
    }
    *x = o ? (hi[0] - lo[0]) * fabs(o->scale[0]) : 0;
    *y = o ? (hi[1] - lo[1]) * fabs(o->scale[1]) : 0;
    *z = o ? (hi[2] - lo[2]) * fabs(o->scale[2]) : 0;
}

EXPORT void STATE_object_delete(unsigned object_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    if (!o) return;
    for (int i = 0; i < o->npolys; i++) del(K_POLY, o->polys[i]);
    del(K_OBJ, object_handle);
}

EXPORT void STATE_object_rotate_z(unsigned object_handle, double degrees, int space_flag)
{
    Obj *o = get(K_OBJ, object_handle);
    double axis[3];
    if (!o) return;
    space_axis(space_flag, 2, o->ax, axis);
    axes_rotate(o->ax, axis, degrees);
    obj_moved(o);
}

EXPORT void STATE_object_get_bounding_box(unsigned object_handle, double box[2][3])
{
    Obj *o = get(K_OBJ, object_handle);
    if (o) obj_bounding_box(o, box);
}

EXPORT void STATE_object_set_bitmap(unsigned object_handle, unsigned bitmap_handle, int flags)
{
    Obj *o = get(K_OBJ, object_handle);
    (void)flags;
    if (!o) return;
    o->bitmap = bitmap_handle;
    for (int i = 0; i < o->npolys; i++) {
        Poly *p = get(K_POLY, o->polys[i]);
        if (p) p->bitmap = bitmap_handle;
    }
}

/* ---------- cameras ---------- */

static unsigned default_camera;

EXPORT unsigned STATE_camera_get_default_camera(void)
{
    if (!default_camera) {
        Cam *c = calloc(1, sizeof(Cam));
        cam_set_direction(c, 1, 0, 0);
        c->eye_distance = 1;
        strcpy(c->name, "default");
        default_camera = add(K_CAM, c);
    }
    return default_camera;
}

EXPORT void STATE_camera_set_location(unsigned camera_handle, double x, double y, double z)
{
    Cam *c = get(K_CAM, camera_handle);
    if (c) { c->loc[0] = x; c->loc[1] = y; c->loc[2] = z; }
}

EXPORT void STATE_camera_get_location(unsigned camera_handle, double *x, double *y, double *z)
{
    Cam *c = get(K_CAM, camera_handle);
    if (c) { *x = c->loc[0]; *y = c->loc[1]; *z = c->loc[2]; }
}

/* The camera's x axis points where it looks, y to its right and z up (level, with no roll). */
void cam_set_direction(Cam *c, double x, double y, double z)
{
    double d[3] = { x, y, z }, up[3] = { 0, 0, 1 };
    if (d[0] == 0 && d[1] == 0 && d[2] == 0) return;
    v_norm(d);
    memcpy(c->ax[0], d, sizeof d);
    v_cross(d, up, c->ax[1]);
    if (v_dot(c->ax[1], c->ax[1]) < 1e-12) { c->ax[1][0] = 0; c->ax[1][1] = -1; c->ax[1][2] = 0; }
    v_norm(c->ax[1]);
    v_cross(c->ax[1], c->ax[0], c->ax[2]);
}

EXPORT void STATE_camera_point_at(unsigned camera_handle, double x, double y, double z)
{
    Cam *c = get(K_CAM, camera_handle);
    if (c) cam_set_direction(c, x - c->loc[0], y - c->loc[1], z - c->loc[2]);
}

/* Space 0 moves along the world axes, the others along the camera's own, whose x points back. */
EXPORT void STATE_camera_move(unsigned camera_handle, int space_flag, double x, double y, double z)
{
    Cam *c = get(K_CAM, camera_handle);
    if (!c) return;
    for (int i = 0; i < 3; i++)
        c->loc[i] += space_flag == 0 ? (i == 0 ? x : i == 1 ? y : z) : -c->ax[0][i] * x + c->ax[1][i] * y + c->ax[2][i] * z;
}

/* ---------- bitmaps ---------- */

static int rd16(const unsigned char *p) { return p[0] | p[1] << 8; }
static int rd32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | p[3] << 24; }

/* BMP of 8 (paletted), 24 or 32 bits into top-down RGBA. */
static int decode_bmp(Bmp *b, const unsigned char *d, long size)
{
    if (size < 54 || d[0] != 'B' || d[1] != 'M') return -1;
    int off = rd32(d + 10), hs = rd32(d + 14), w = rd32(d + 18), h = rd32(d + 22), bpp = rd16(d + 28);
    int top_down = h < 0;
    if (h < 0) h = -h;
    if (w <= 0 || (bpp != 8 && bpp != 24 && bpp != 32)) return -1;
    long stride = ((long)w * bpp / 8 + 3) & ~3L;
    if (off + stride * h > size) return -1;
    b->w = w; b->h = h;
    b->rgba = malloc((size_t)w * h * 4);
    const unsigned char *pal = d + 14 + hs;
    for (int y = 0; y < h; y++) {
        const unsigned char *row = d + off + stride * (top_down ? y : h - 1 - y);
        for (int x = 0; x < w; x++) {
            unsigned char *o = b->rgba + ((size_t)y * w + x) * 4;
            const unsigned char *s = bpp == 8 ? pal + row[x] * 4 : row + x * (bpp / 8);
            o[0] = s[2]; o[1] = s[1]; o[2] = s[0];
            o[3] = bpp == 32 ? s[3] : 255;
        }
    }
    return 0;
}

/* A name without an extension is tried with .bmp, then .jpg. Other than BMP, an image loads as a
   handle with no pixels. */
EXPORT unsigned STATE_bitmap_load(const char *file_name, int transparent_index)
{
    static const char *exts[] = { "", ".bmp", ".jpg" };
    (void)transparent_index;
    if (!file_name) return 0;
    const char *dot = strrchr(base_name(file_name), '.');
    for (int i = dot ? 0 : 1; i < (dot ? 1 : 3); i++) {
        char path[4096];
        long size;
        snprintf(path, sizeof path, "%s%s", file_name, exts[i]);
        unsigned char *data = read_file(path, &size);
        if (!data) continue;
        Bmp *b = calloc(1, sizeof(Bmp));
        snprintf(b->name, sizeof b->name, "%s", base_name(path));
        char *e = strrchr(b->name, '.');
        if (e) *e = 0;
        decode_bmp(b, data, size);
        free(data);
        return add(K_BMP, b);
    }
    return 0;
}

EXPORT void STATE_bitmap_unload(unsigned bitmap_handle)
{
    Bmp *b = get(K_BMP, bitmap_handle);
    if (!b) return;
    free(b->rgba);
    free(b);
    del(K_BMP, bitmap_handle);
}

/* 1 while no world, object or polygon is there. */
EXPORT int STATE_engine_is_engine_empty(void)
{
    for (int k = K_OBJ; k <= K_POLY; k++)
        for (int i = 0; i < tables[k].n; i++)
            if (tables[k].items[i] && (k == K_OBJ || !(((Poly *)tables[k].items[i])->detached || ((Poly *)tables[k].items[i])->layer))) return 0;
    return 1;
}

EXPORT void STATE_object_get_location1(unsigned object_handle, double location[3])
{
    Obj *o = get(K_OBJ, object_handle);
    if (o) memcpy(location, o->loc, 3 * sizeof(double));
}

/* Where the object heads: against its x axis, as its moves ahead go. */
EXPORT void STATE_object_get_direction1(unsigned object_handle, double direction[3])
{
    Obj *o = get(K_OBJ, object_handle);
    for (int k = 0; o && k < 3; k++) direction[k] = -o->ax[0][k];
}

EXPORT unsigned STATE_object_create(const char *name)
{
    unsigned h;
    obj_new(name, &h);
    return h;
}

EXPORT unsigned STATE_polygon_create(void)
{
    unsigned h;
    poly_new(0, &h)->detached = 1;
    return h;
}

/* xyz_bmpxy: the point and its place on the bitmap. */
EXPORT unsigned STATE_polygon_add_point(unsigned polygon_handle, double xyz_bmpxy[5])
{
    Poly *p = get(K_POLY, polygon_handle);
    if (!p) return 0;
    poly_add_point(p, xyz_bmpxy[0], xyz_bmpxy[1], xyz_bmpxy[2], xyz_bmpxy[3], xyz_bmpxy[4]);
    return point_handle(polygon_handle, p->npts - 1);
}

/* 0 (OK) once the polygon is part of the world. */
EXPORT int STATE_engine_add_polygon(unsigned polygon_handle)
{
    Poly *p = get(K_POLY, polygon_handle);
    if (!p || !p->detached || p->npts < 3) return -1;
    p->detached = 0;
    return 0;
}

EXPORT unsigned STATE_object_get_first_polygon(unsigned object_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    return o && o->npolys ? o->polys[0] : 0;
}

EXPORT unsigned STATE_object_get_next_polygon(unsigned object_handle, unsigned polygon_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    for (int i = 0; o && i + 1 < o->npolys; i++)
        if (o->polys[i] == polygon_handle) return o->polys[i + 1];
    return 0;
}

EXPORT const char *STATE_polygon_get_bitmap_name(unsigned polygon_handle)
{
    Poly *p = get(K_POLY, polygon_handle);
    Bmp *b = p ? get(K_BMP, p->bitmap) : NULL;
    return b ? b->name : "";
}

/* Ends the engine's state: everything loaded or created is gone. */
EXPORT void STATE_engine_close(void)
{
    for (int k = 0; k < 16; k++) {
        for (int i = 0; i < tables[k].n; i++) free(tables[k].items[i]);
        free(tables[k].items);
        memset(&tables[k], 0, sizeof(Table));
    }
    default_camera = 0;
    reset_render();
}
