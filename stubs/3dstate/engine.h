/* Stand-in for the 3D engine library (3DSTATE8.dll), which can't be had here: a plain engine
   written from what the parts call. It keeps the state the callers set, reads models and worlds,
   computes geometry from the loaded polygons and draws outlines into the window with Xlib. */
#ifndef ENGINE_H
#define ENGINE_H
#include <stddef.h>

#define EXPORT __attribute__((visibility("default")))

enum { K_OBJ = 1, K_POLY, K_CAM, K_BMP, K_ANIM, K_SEQ, K_FONT, K_LIGHT, K_GROUP, K_POINT, K_SOUND, K_BMPANIM, K_TRACK };

typedef struct { void **items; int n, cap; } Table;

typedef struct Poly {
    double (*pts)[5];          /* x y z and the bitmap's u v; object space when owned */
    int npts, cap;
    unsigned owner;            /* object handle, or 0 for a polygon of the world */
    unsigned group;
    int detached;              /* made by polygon_create and not yet added to the world or an object */
    int layer;                 /* a 2D layer: its points are percentages of the window */
    int patch;                 /* a mark laid on another polygon; rays pass it */
    unsigned *point_handles;
    unsigned second_bitmap, animation;
    int translucent, rotated, mipmap;
    unsigned char light[3], color[3];
    int enabled;
    unsigned bitmap;
    char name[64];
} Poly;

typedef struct Text { char *text; unsigned font; int x, y, r, g, b; double pos[3]; } Text;

typedef struct Obj {
    unsigned self, parent;     /* a connected part follows its parent, kept at rel_loc, rel_ax */
    double loc[3], ax[3][3], scale[3], rel_loc[3], rel_ax[3][3];
    unsigned *polys; int npolys;
    int enabled;
    unsigned anim, seq, bitmap;
    char name[256];
    Text *texts; int ntexts;
    int non_collisional, chase_type;
    double speed[3], force[3], friction, elasticity, max_speed;
    double delete_at;          /* seconds on the render clock, 0 for never */
    int no_physics_collision, shadows;
    unsigned track;            /* chased along a track: where on it, offset, falling height */
    int track_point;
    double track_offset[3], fall_height;
    unsigned char light[3];
} Obj;

typedef struct Cam {
    double loc[3], ax[3][3], eye_distance;
    char name[64];
    int chase_type;            /* chasing an object: behind it at the distance, plus the offset */
    unsigned chased;
    double chase_distance, chase_offset[3], chase_softness;
} Cam;

typedef struct Bmp { char name[256]; int w, h; unsigned char *rgba; } Bmp;

typedef struct Seq {
    char name[64]; int first, count; double fps;
    double frame, speed; int paused, backwards;
    unsigned anim, next;
} Seq;

typedef struct Anim { char name[256]; unsigned first_seq; } Anim;

typedef struct TextFont { char name[64]; int size, style; } TextFont;

typedef struct Light { char name[64]; double dir[3], ambient[3], loc[3], ambient_level, diffuse, specular; int enabled, type; } Light;

typedef struct Track { char name[64]; double (*pts)[3]; int n; } Track;

typedef struct Group { char name[64]; } Group;

typedef struct Point { unsigned poly; int index; } Point;

typedef struct Sound { char file[256]; unsigned object; double distance, length, started; int volume, playing, loop; } Sound;

typedef struct BmpAnim { char name[64]; unsigned bitmaps[64]; unsigned times[64]; int n; } BmpAnim;

/* core.c */
void *get(int kind, unsigned handle);
unsigned add(int kind, void *item);
void del(int kind, unsigned handle);
int count(int kind);
int resolve_path(const char *in, char *out, size_t size);
unsigned char *read_file(const char *path, long *size);
void v_norm(double v[3]);
void v_cross(const double a[3], const double b[3], double out[3]);
double v_dot(const double a[3], const double b[3]);
void obj_to_world(const Obj *o, const double p[3], double out[3]);
Poly *poly_new(unsigned owner, unsigned *handle);
void poly_add_point(Poly *p, double x, double y, double z, double u, double v);
void obj_add_poly(Obj *o, unsigned poly);
Obj *obj_new(const char *name, unsigned *handle);
void obj_bounding_box(const Obj *o, double box[2][3]);
void obj_center(Obj *o);
void obj_moved(Obj *o);
void cam_set_direction(Cam *c, double x, double y, double z);
void axes_rotate(double ax[3][3], const double axis[3], double degrees);
void space_axis(int space, int index, double own[3][3], double out[3]);
void world_box(unsigned group, double box[2][3]);
int poly_live(const Poly *p, Obj **owner);
int poly_solid(const Poly *p, Obj **owner);
unsigned point_handle(unsigned poly, int index);
void poly_world_point(const Poly *p, int i, double out[3]);
void advance_objects(double now);
void advance_chase(void);
void track_add(const char *name, double (*pts)[3], int n);
extern int ignore_dynamic_objects;
int ray_cast(const double from[3], const double to[3], unsigned *poly, unsigned *obj, double hit[3]);

/* anim.c */
int load_md2(Obj *o, unsigned oh, unsigned char *data, long size, const char *name);
int load_md3(Obj *o, unsigned oh, unsigned char *data, long size);
void advance_sequences(double seconds);

unsigned STATE_camera_get_default_camera(void);
unsigned STATE_object_create_from_file(const char *file_name);
void STATE_object_delete(unsigned object_handle);
unsigned STATE_bitmap_load(const char *file_name, int transparent_index);
void STATE_bitmap_unload(unsigned bitmap_handle);
unsigned STATE_group_create(const char *name);
unsigned ray_ignored_object(void);

/* render.c */
double now_seconds(void);
int project(const Cam *c, const double w[3], double *sx, double *sy);
void reset_render(void);
int mouse_position(int *x, int *y);
void pixel_direction(const Cam *c, int x, int y, double dir[3]);
extern double cam_fov_degrees;
#endif
