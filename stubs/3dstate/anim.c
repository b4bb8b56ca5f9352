/* Stand-in for the 3D engine: md2 models and their sequences of frames, advanced on each render.
   See engine.h. */
#include "engine.h"
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static int rd32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | p[3] << 24; }
static float rdf(const unsigned char *p) { float f; memcpy(&f, p, 4); return f; }
static short rd16(const unsigned char *p) { return (short)(p[0] | p[1] << 8); }

static unsigned add_sequence(unsigned anim, unsigned *last, const char *name, int first, int count, double fps)
{
    Seq *s = calloc(1, sizeof(Seq));
    snprintf(s->name, sizeof s->name, "%s", name);
    s->first = first; s->count = count; s->fps = fps; s->speed = 1; s->anim = anim;
    unsigned h = add(K_SEQ, s);
    Anim *a = get(K_ANIM, anim);
    if (*last) ((Seq *)get(K_SEQ, *last))->next = h; else a->first_seq = h;
    *last = h;
    return h;
}

/* Header, frame names and frame 0's triangles. A sequence is each run of frames whose names
   differ only in trailing digits. */
int load_md2(Obj *o, unsigned oh, unsigned char *d, long size, const char *name)
{
    if (size < 68 || memcmp(d, "IDP2", 4) != 0) return -1;
    int skin_w = rd32(d + 8), skin_h = rd32(d + 12), frame_size = rd32(d + 16), nverts = rd32(d + 24);
    int nst = rd32(d + 28), ntris = rd32(d + 32), nframes = rd32(d + 40);
    long ofs_st = rd32(d + 48), ofs_tris = rd32(d + 52), ofs_frames = rd32(d + 56);
    if (nverts < 0 || nst < 0 || ntris < 0 || nframes < 0 || frame_size < 40 + 4L * nverts
        || ofs_st + 4L * nst > size || ofs_tris + 12L * ntris > size || ofs_frames + (long)frame_size * nframes > size)
        return -1;
    Anim *a = calloc(1, sizeof(Anim));
    snprintf(a->name, sizeof a->name, "%s", name);
    o->anim = add(K_ANIM, a);

    const unsigned char *f0 = d + ofs_frames;
    for (int t = 0; nframes > 0 && t < ntris; t++) {
        const unsigned char *tri = d + ofs_tris + 12L * t;
        unsigned h;
        Poly *p = poly_new(oh, &h);
        for (int k = 0; k < 3; k++) {
            int vi = rd16(tri + 2 * k), si = rd16(tri + 6 + 2 * k);
            if (vi < 0 || vi >= nverts) continue;
            const unsigned char *v = f0 + 40 + 4 * vi;
            double xyz[3];
            for (int c = 0; c < 3; c++) xyz[c] = v[c] * rdf(f0 + 4 * c) + rdf(f0 + 12 + 4 * c);
            double u = 0, w = 0;
            if (si >= 0 && si < nst && skin_w > 0 && skin_h > 0) {
                u = rd16(d + ofs_st + 4 * si) / (double)skin_w;
                w = rd16(d + ofs_st + 4 * si + 2) / (double)skin_h;
            }
            poly_add_point(p, xyz[0], xyz[1], xyz[2], u, w);
        }
        obj_add_poly(o, h);
    }

    unsigned last = 0;
    char run[17] = "";
    int run_first = 0;
    for (int f = 0; f <= nframes; f++) {
        char fname[17] = "";
        if (f < nframes) {
            memcpy(fname, d + ofs_frames + (long)frame_size * f + 24, 16);
            int n = strlen(fname);
            while (n > 0 && isdigit((unsigned char)fname[n - 1])) fname[--n] = 0;
        }
        if (f == nframes || (f > 0 && strcmp(fname, run) != 0)) {
            if (f > run_first) add_sequence(o->anim, &last, run, run_first, f - run_first, 10);
            run_first = f;
        }
        strcpy(run, fname);
    }
    o->seq = a->first_seq;
    return 0;
}

/* Header and frame 0's bounds, as a box of six sides. */
int load_md3(Obj *o, unsigned oh, unsigned char *d, long size)
{
    if (size < 108 || memcmp(d, "IDP3", 4) != 0) return -1;
    int nframes = rd32(d + 76);
    long ofs_frames = rd32(d + 92);
    if (nframes <= 0) return 0;
    if (ofs_frames < 0 || ofs_frames + 56 > size) return -1;
    double b[2][3];
    for (int k = 0; k < 6; k++) b[k / 3][k % 3] = rdf(d + ofs_frames + 4 * k);
    static const int sides[6][4] = { { 0, 2, 6, 4 }, { 1, 5, 7, 3 }, { 0, 4, 5, 1 }, { 2, 3, 7, 6 }, { 0, 1, 3, 2 }, { 4, 6, 7, 5 } };
    for (int s = 0; s < 6; s++) {
        unsigned h;
        Poly *p = poly_new(oh, &h);
        for (int c = 0; c < 4; c++) {
            int n = sides[s][c];
            poly_add_point(p, b[n & 1][0], b[(n >> 1) & 1][1], b[(n >> 2) & 1][2], (c == 1 || c == 2), c >= 2);
        }
        obj_add_poly(o, h);
    }
    return 0;
}

/* The sequences come from the animation.cfg lines "first count loop fps // NAME" whose NAME starts
   with the token; the sequence is NAME without it. */
EXPORT unsigned STATE_object_md3_create_from_file(const char *md3_file, const char *animation_cfg_file, const char *token)
{
    long size;
    unsigned h = STATE_object_create_from_file(md3_file);
    Obj *o = get(K_OBJ, h);
    unsigned char *cfg = o ? read_file(animation_cfg_file, &size) : NULL;
    if (!cfg) return h;
    Anim *a = calloc(1, sizeof(Anim));
    snprintf(a->name, sizeof a->name, "%s", o->name);
    o->anim = add(K_ANIM, a);
    unsigned last = 0;
    size_t tl = token ? strlen(token) : 0;
    for (char *line = strtok((char *)cfg, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        int first, n, loop;
        double fps;
        char *name = strstr(line, "//");
        if (!name || sscanf(line, "%d %d %d %lf", &first, &n, &loop, &fps) != 4) continue;
        for (name += 2; *name == ' ' || *name == '\t'; name++) ;
        name[strcspn(name, " \t")] = 0;
        if (strncmp(name, token ? token : "", tl) == 0) add_sequence(o->anim, &last, name + tl, first, n, fps);
    }
    free(cfg);
    o->seq = a->first_seq;
    return h;
}

EXPORT unsigned STATE_3D_sequence_get_using_name(unsigned animation3d_handle, const char *name)
{
    Anim *a = get(K_ANIM, animation3d_handle);
    for (unsigned s = a ? a->first_seq : 0; s; s = ((Seq *)get(K_SEQ, s))->next)
        if (name && strcasecmp(((Seq *)get(K_SEQ, s))->name, name) == 0) return s;
    return 0;
}

/* Each playing sequence moves on by its speed in frames per second of its rate. */
void advance_sequences(double seconds)
{
    for (int i = 1; i <= count(K_SEQ); i++) {
        Seq *s = get(K_SEQ, ((unsigned)K_SEQ << 24) | i);
        if (!s || s->paused || s->count == 0) continue;
        s->frame += (s->backwards ? -1 : 1) * s->speed * s->fps * seconds;
        while (s->frame >= s->count) s->frame -= s->count;
        while (s->frame < 0) s->frame += s->count;
    }
}

EXPORT unsigned STATE_object_get_3D_animation(unsigned object_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    return o ? o->anim : 0;
}

EXPORT const char *STATE_3D_animation_get_name(unsigned anim3d_handle)
{
    Anim *a = get(K_ANIM, anim3d_handle);
    return a ? a->name : "";
}

EXPORT unsigned STATE_3D_sequence_get_first(unsigned animation3d_handle)
{
    Anim *a = get(K_ANIM, animation3d_handle);
    return a ? a->first_seq : 0;
}

EXPORT unsigned STATE_3D_sequence_get_next(unsigned sequence3d_handle)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    return s ? s->next : 0;
}

EXPORT const char *STATE_3D_sequence_get_name(unsigned sequence3d_handle)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    return s ? s->name : "";
}

EXPORT int STATE_3D_sequence_get_number_of_frames(unsigned sequence3d_handle)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    return s ? s->count : 0;
}

EXPORT double STATE_3D_sequence_get_current_frame(unsigned sequence3d_handle)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    return s ? s->frame : -1;
}

EXPORT int STATE_3D_sequence_is_paused(unsigned sequence3d_handle)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    return s ? s->paused : 0;
}

EXPORT void STATE_3D_sequence_pause(unsigned sequence3d_handle)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    if (s) s->paused = 1;
}

EXPORT void STATE_3D_sequence_play(unsigned sequence3d_handle)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    if (s) { s->paused = 0; s->backwards = 0; }
}

EXPORT void STATE_3D_sequence_backwards_play(unsigned sequence3d_handle, int yes_no_flag)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    if (s) s->backwards = yes_no_flag != 0;
}

EXPORT void STATE_3D_sequence_set_speed(unsigned sequence3d_handle, double speed)
{
    Seq *s = get(K_SEQ, sequence3d_handle);
    if (s) s->speed = speed;
}

EXPORT unsigned STATE_object_get_3D_sequence(unsigned object_handle)
{
    Obj *o = get(K_OBJ, object_handle);
    return o ? o->seq : 0;
}

/* The sequence starts from its first frame; the transition period is not drawn. */
EXPORT void STATE_object_set_3D_sequence(unsigned object_handle, unsigned sequence3d_handle, int transition_period)
{
    Obj *o = get(K_OBJ, object_handle);
    Seq *s = get(K_SEQ, sequence3d_handle);
    (void)transition_period;
    if (!o || !s || s->anim != o->anim) return;
    o->seq = sequence3d_handle;
    s->frame = 0;
}
