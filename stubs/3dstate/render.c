/* Stand-in for the 3D engine: render pacing and plain Xlib drawing (outlines of the enabled
   polygons and the texts), fonts, lights, and keys and mouse buttons read from the X server.
   See engine.h. */
#include "engine.h"
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

double cam_fov_degrees = 60;
static Display *display;
static int win_w = 640, win_h = 480;
static int background[3];
static double last_render;
static Text *screen_texts;
static double *screen_text_until;
static int nscreen_texts;
static int all_lighting_disabled, show_fps;

double now_seconds(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

static int ignore_x_errors(Display *d, XErrorEvent *e) { (void)d; (void)e; return 0; }

static Display *x_display(void)
{
    static int tried;
    if (!tried) {
        tried = 1;
        display = XOpenDisplay(NULL);
        XSetErrorHandler(ignore_x_errors);
    }
    return display;
}

/* A pinhole view along the camera's x axis over the window last rendered into. */
int project(const Cam *c, const double w[3], double *sx, double *sy)
{
    double d[3] = { w[0] - c->loc[0], w[1] - c->loc[1], w[2] - c->loc[2] };
    double depth = v_dot(d, c->ax[0]);
    if (depth <= 1e-9) return -1;
    double f = (win_w / 2.0) / tan(cam_fov_degrees * M_PI / 360);
    *sx = win_w / 2.0 + f * v_dot(d, c->ax[1]) / depth;
    *sy = win_h / 2.0 - f * v_dot(d, c->ax[2]) / depth;
    return 0;
}

/* The direction from the camera through pixel x, y; the inverse of project. */
void pixel_direction(const Cam *c, int x, int y, double dir[3])
{
    double f = (win_w / 2.0) / tan(cam_fov_degrees * M_PI / 360);
    for (int k = 0; k < 3; k++)
        dir[k] = c->ax[0][k] + c->ax[1][k] * (x - win_w / 2.0) / f + c->ax[2][k] * (win_h / 2.0 - y) / f;
}

static void draw_poly(Display *dpy, Window win, GC gc, const Cam *c, const Poly *p, const Obj *o)
{
    XPoint pts[64];
    int n = 0;
    for (int i = 0; i < p->npts && n < 64; i++) {
        double w[3], sx, sy;
        if (o) obj_to_world(o, p->pts[i], w); else memcpy(w, p->pts[i], sizeof w);
        if (project(c, w, &sx, &sy) != 0 || fabs(sx) > 30000 || fabs(sy) > 30000) return;
        pts[n].x = (short)sx; pts[n].y = (short)sy; n++;
    }
    if (n < 2) return;
    pts[n++] = pts[0];
    XDrawLines(dpy, win, gc, pts, n, CoordModeOrigin);
}

static void draw(Window win, unsigned camera)
{
    Display *dpy = x_display();
    Cam *c = get(K_CAM, camera ? camera : STATE_camera_get_default_camera());
    Window root;
    int x, y;
    unsigned w, h, border, depth;
    if (!dpy || !c) return;
    if (XGetGeometry(dpy, win, &root, &x, &y, &w, &h, &border, &depth)) { win_w = w; win_h = h; }
    GC gc = XCreateGC(dpy, win, 0, NULL);
    XSetForeground(dpy, gc, background[0] << 16 | background[1] << 8 | background[2]);
    XFillRectangle(dpy, win, gc, 0, 0, win_w, win_h);
    XSetForeground(dpy, gc, 0xc0c0c0);
    for (int i = 1; i <= count(K_POLY); i++) {
        Poly *p = get(K_POLY, ((unsigned)K_POLY << 24) | i);
        Obj *o;
        if (poly_live(p, &o)) draw_poly(dpy, win, gc, c, p, o);
    }
    for (int i = 1; i <= count(K_POLY); i++) {
        Poly *p = get(K_POLY, ((unsigned)K_POLY << 24) | i);
        if (!p || !p->layer || !p->enabled || p->npts < 3) continue;
        XDrawRectangle(dpy, win, gc, (int)(p->pts[0][0] * win_w / 100), (int)(p->pts[0][1] * win_h / 100),
                       (unsigned)((p->pts[2][0] - p->pts[0][0]) * win_w / 100), (unsigned)((p->pts[2][1] - p->pts[0][1]) * win_h / 100));
    }
    for (int i = 1; i <= count(K_OBJ); i++) {
        Obj *o = get(K_OBJ, ((unsigned)K_OBJ << 24) | i);
        for (int t = 0; o && o->enabled && t < o->ntexts; t++) {
            double wp[3], sx, sy;
            obj_to_world(o, o->texts[t].pos, wp);
            if (project(c, wp, &sx, &sy) != 0) continue;
            XSetForeground(dpy, gc, o->texts[t].r << 16 | o->texts[t].g << 8 | o->texts[t].b);
            XDrawString(dpy, win, gc, (int)sx, (int)sy, o->texts[t].text, strlen(o->texts[t].text));
        }
    }
    for (int t = 0; t < nscreen_texts; t++) {
        Text *s = &screen_texts[t];
        XSetForeground(dpy, gc, s->r << 16 | s->g << 8 | s->b);
        XDrawString(dpy, win, gc, s->x * win_w / 100, s->y * win_h / 100 + 12, s->text, strlen(s->text));
    }
    XFreeGC(dpy, gc);
    XFlush(dpy);
}

/* Draws, then moves on what the engine moves by itself, at most about 60 times a second. */
EXPORT int STATE_engine_render(void *window_handle, unsigned camera_handle)
{
    double now = now_seconds();
    if (last_render > 0 && now - last_render < 1.0 / 60) {
        usleep((useconds_t)((1.0 / 60 - (now - last_render)) * 1e6));
        now = now_seconds();
    }
    double dt = last_render > 0 ? now - last_render : 0;
    if (dt > 0.1) dt = 0.1;
    last_render = now;
    if (window_handle) draw((Window)window_handle, camera_handle);
    advance_sequences(dt);
    advance_objects(now);
    advance_chase();
    for (int t = 0; t < nscreen_texts; t++)
        if (screen_text_until[t] < now) {
            free(screen_texts[t].text);
            screen_texts[t] = screen_texts[nscreen_texts - 1];
            screen_text_until[t--] = screen_text_until[--nscreen_texts];
        }
    return 0;
}

void reset_render(void)
{
    for (int t = 0; t < nscreen_texts; t++) free(screen_texts[t].text);
    nscreen_texts = 0;
    memset(background, 0, sizeof background);
    all_lighting_disabled = 0;
    win_w = 640;
    win_h = 480;
    last_render = 0;
}

EXPORT int STATE_engine_get_rendering_window_width(void) { return win_w; }
EXPORT int STATE_engine_get_rendering_window_height(void) { return win_h; }

EXPORT void STATE_engine_set_background_color(int red, int green, int blue)
{
    background[0] = red & 255; background[1] = green & 255; background[2] = blue & 255;
}

/* ---------- fonts and texts ---------- */

EXPORT unsigned STATE_font_create(const char *font_name, int size, int style)
{
    TextFont *f = calloc(1, sizeof(TextFont));
    snprintf(f->name, sizeof f->name, "%s", font_name ? font_name : "");
    f->size = size; f->style = style;
    return add(K_FONT, f);
}

/* A text stays on the screen for timeout milliseconds; a new text at the same place replaces it.
   Its x and y are percentages of the window, as a layer's points are. */
EXPORT void STATE_font_write_text(unsigned font_handle, const char *text, int x, int y, int red, int green, int blue,
                                  int alpha, unsigned flags, int timeout)
{
    int t;
    (void)alpha; (void)flags;
    if (!get(K_FONT, font_handle) || !text) return;
    for (t = 0; t < nscreen_texts; t++)
        if (screen_texts[t].x == x && screen_texts[t].y == y) break;
    if (t == nscreen_texts) {
        nscreen_texts++;
        screen_texts = realloc(screen_texts, nscreen_texts * sizeof(Text));
        screen_text_until = realloc(screen_text_until, nscreen_texts * sizeof(double));
    } else free(screen_texts[t].text);
    Text s = { strdup(text), font_handle, x, y, red & 255, green & 255, blue & 255, { 0, 0, 0 } };
    screen_texts[t] = s;
    screen_text_until[t] = now_seconds() + timeout / 1000.0;
}

/* The text is drawn at position, in the object's own space. */
EXPORT void STATE_object_add_text(unsigned object_handle, unsigned font_handle, const char *text, int red, int green,
                                  int blue, double width, double height, double position[3])
{
    Obj *o = get(K_OBJ, object_handle);
    (void)width; (void)height;
    if (!o || !text) return;
    o->texts = realloc(o->texts, (o->ntexts + 1) * sizeof(Text));
    Text s = { strdup(text), font_handle, 0, 0, red & 255, green & 255, blue & 255, { position[0], position[1], position[2] } };
    o->texts[o->ntexts++] = s;
}

/* ---------- lights ---------- */

EXPORT unsigned STATE_light2_create_directional_light(const char *name, double direction[3])
{
    Light *l = calloc(1, sizeof(Light));
    snprintf(l->name, sizeof l->name, "%s", name ? name : "");
    memcpy(l->dir, direction, 3 * sizeof(double));
    l->enabled = 1;
    return add(K_LIGHT, l);
}

EXPORT void STATE_light2_enable(unsigned light_handle)
{
    Light *l = get(K_LIGHT, light_handle);
    if (l) l->enabled = 1;
}

EXPORT void STATE_light2_disable(unsigned light_handle)
{
    Light *l = get(K_LIGHT, light_handle);
    if (l) l->enabled = 0;
}

EXPORT void STATE_engine_show_frames_per_second_rate(int yes_no_flag) { show_fps = yes_no_flag; }

EXPORT void STATE_light2_disable_all_lighting(int yes_no_flag) { all_lighting_disabled = yes_no_flag != 0; }

/* ---------- keys and mouse buttons ---------- */

static KeySym vk_to_keysym(int vk)
{
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
    if (vk >= 0x70 && vk <= 0x7b) return XK_F1 + (vk - 0x70);
    switch (vk) {
    case 0x08: return XK_BackSpace;
    case 0x09: return XK_Tab;
    case 0x0d: return XK_Return;
    case 0x10: return XK_Shift_L;
    case 0x11: return XK_Control_L;
    case 0x12: return XK_Alt_L;
    case 0x1b: return XK_Escape;
    case 0x20: return XK_space;
    case 0x21: return XK_Prior;
    case 0x22: return XK_Next;
    case 0x23: return XK_End;
    case 0x24: return XK_Home;
    case 0x25: return XK_Left;
    case 0x26: return XK_Up;
    case 0x27: return XK_Right;
    case 0x28: return XK_Down;
    case 0x2d: return XK_Insert;
    case 0x2e: return XK_Delete;
    case 0x6b: return XK_KP_Add;
    case 0x6d: return XK_KP_Subtract;
    }
    return NoSymbol;
}

static int key_down(int vk)
{
    Display *dpy = x_display();
    if (!dpy) return 0;
    if (vk == 1 || vk == 2 || vk == 4) {
        Window r, ch;
        int rx, ry, wx, wy;
        unsigned mask = 0;
        XQueryPointer(dpy, DefaultRootWindow(dpy), &r, &ch, &rx, &ry, &wx, &wy, &mask);
        return (mask & (vk == 1 ? Button1Mask : vk == 2 ? Button3Mask : Button2Mask)) != 0;
    }
    char keys[32];
    XQueryKeymap(dpy, keys);
    KeySym syms[2] = { vk_to_keysym(vk), vk == 0x11 ? XK_Control_R : vk == 0x10 ? XK_Shift_R : vk == 0x12 ? XK_Alt_R : NoSymbol };
    for (int i = 0; i < 2; i++) {
        KeyCode kc = syms[i] == NoSymbol ? 0 : XKeysymToKeycode(dpy, syms[i]);
        if (kc && (keys[kc / 8] & (1 << (kc % 8)))) return 1;
    }
    return 0;
}

/* The pointer on the screen; 1 while the left button is held. */
int mouse_position(int *x, int *y)
{
    Display *dpy = x_display();
    Window r, ch;
    int wx, wy;
    unsigned mask = 0;
    if (!dpy || !XQueryPointer(dpy, DefaultRootWindow(dpy), &r, &ch, x, y, &wx, &wy, &mask)) return 0;
    return (mask & Button1Mask) != 0;
}

/* A held key gives 0x8000 (negative); bit 0 says it went down since the previous call. */
EXPORT int STATE_utilities_get_keyboard_key_state(int key)
{
    static unsigned char was_down[256];
    int down = key_down(key & 255);
    int pressed = down && !was_down[key & 255];
    was_down[key & 255] = (unsigned char)down;
    return (down ? -32768 : 0) | pressed;
}

EXPORT short GetAsyncKeyState(int key) { return (short)STATE_utilities_get_keyboard_key_state(key); }
