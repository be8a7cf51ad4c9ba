/* Stand-in for the parts of the Windows API that win32 (src/Window.cs) calls, where
 * there is no Windows: gdi32 (device contexts, StretchBlt, regions) on libgdiplus and cairo, user32
 * (window parents, moves, shows, finding and closing windows, window shapes) on X11 window ids, and
 * wininet's InternetGetConnectedState. FreewayUltra.exe.config maps the DLL names to this library.
 * Only the functions that the program calls are here. */
#include <stdlib.h>
#include <stdio.h>
#include <string.h>
#include <cairo.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/Xatom.h>
#include <X11/extensions/shape.h>

/* The head of libgdiplus 6.1's GpGraphics (graphics-private.h): what an HDC is under Mono. */
typedef struct {
    int backend;
    cairo_t *ct;
    void *copy_of_ctm;
    cairo_matrix_t previous_matrix;
    Display *display;
    Drawable drawable;
    void *image;
    int type;
} Graphics;

#define GRAPHICS_X11 1
#define GRAPHICS_MEMORY_BITMAP 2
#define PIXEL_FORMAT_INDEXED 0x00010000
#define PIXEL_FORMAT_32BPP_ARGB 0x0026200A

/* A memory DC that this library made: a Graphics head that libgdiplus's GdipCreateFromHDC takes
 * for a memory bitmap, so that Graphics.FromHdc draws on the selected bitmap. */
typedef struct {
    Graphics head;
    unsigned magic;
} MemoryDC;

#define MEMORY_DC_MAGIC 0x46574443

int GdipGetImagePixelFormat(void *image, int *format);
int GdipGetImageWidth(void *image, unsigned *width);
int GdipGetImageHeight(void *image, unsigned *height);
int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipGetImageGraphicsContext(void *image, void **graphics);
int GdipDrawImageI(void *graphics, void *image, int x, int y);
int GdipDeleteGraphics(void *graphics);

void *CreateCompatibleDC(void *hdc) {
    MemoryDC *dc = calloc(1, sizeof(MemoryDC));
    dc->head.type = GRAPHICS_MEMORY_BITMAP;
    dc->magic = MEMORY_DC_MAGIC;
    return dc;
}

static int IsMemoryDC(void *hdc) {
    return hdc && ((MemoryDC *)hdc)->magic == MEMORY_DC_MAGIC;
}

/* A bitmap with a palette can't be drawn on: it is selected as a 32-bit copy. */
void *SelectObject(void *hdc, void *object) {
    if (!IsMemoryDC(hdc)) return NULL;
    int format = 0;
    GdipGetImagePixelFormat(object, &format);
    if (format & PIXEL_FORMAT_INDEXED) {
        unsigned width, height;
        void *copy, *graphics;
        GdipGetImageWidth(object, &width);
        GdipGetImageHeight(object, &height);
        if (GdipCreateBitmapFromScan0(width, height, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &copy) == 0) {
            GdipGetImageGraphicsContext(copy, &graphics);
            GdipDrawImageI(graphics, object, 0, 0);
            GdipDeleteGraphics(graphics);
            object = copy;
        }
    }
    void *previous = ((MemoryDC *)hdc)->head.image;
    ((MemoryDC *)hdc)->head.image = object;
    return previous;
}

int DeleteDC(void *hdc) {
    if (!IsMemoryDC(hdc)) return 0;
    free(hdc);
    return 1;
}

/* BitBlt's copy, scaled. What reaches a window is flushed to the X server at once. */
int StretchBlt(void *hdcDest, int xDest, int yDest, int wDest, int hDest, void *hdcSrc,
               int xSrc, int ySrc, int wSrc, int hSrc, unsigned rop) {
    Graphics *dest = hdcDest, *src = hdcSrc;
    if (!dest || !src || wSrc == 0 || hSrc == 0) return 0;
    cairo_t *cr = dest->ct;
    cairo_save(cr);
    cairo_rectangle(cr, xDest, yDest, wDest, hDest);
    cairo_clip(cr);
    cairo_translate(cr, xDest, yDest);
    cairo_scale(cr, (double)wDest / wSrc, (double)hDest / hSrc);
    cairo_set_source_surface(cr, cairo_get_target(src->ct), -xSrc, -ySrc);
    cairo_set_operator(cr, CAIRO_OPERATOR_SOURCE);
    cairo_paint(cr);
    cairo_restore(cr);
    cairo_surface_flush(cairo_get_target(cr));
    if (dest->type == GRAPHICS_X11 && dest->display) XFlush(dest->display);
    return 1;
}

/* libgdiplus's own BitBlt leaves its source and operator set on the destination, after which text
 * drawn there a second time does not show: the same copy here keeps the destination's state. */
int BitBlt(void *hdcDest, int xDest, int yDest, int width, int height, void *hdcSrc, int xSrc, int ySrc, unsigned rop) {
    return StretchBlt(hdcDest, xDest, yDest, width, height, hdcSrc, xSrc, ySrc, width, height, rop);
}

/* Regions are Xlib regions. */
void *CreateRectRgn(int left, int top, int right, int bottom) {
    Region region = XCreateRegion();
    XRectangle rect = { left, top, right - left, bottom - top };
    if (right > left && bottom > top) XUnionRectWithRegion(&rect, region, region);
    return region;
}

int CombineRgn(void *dest, void *src1, void *src2, int mode) {
    Region empty;
    switch (mode) {
        case 1: XIntersectRegion(src1, src2, dest); break;
        case 2: XUnionRegion(src1, src2, dest); break;
        case 3: XXorRegion(src1, src2, dest); break;
        case 4: XSubtractRegion(src1, src2, dest); break;
        case 5: empty = XCreateRegion(); XUnionRegion(src1, empty, dest); XDestroyRegion(empty); break;
        default: return 0;
    }
    return XEmptyRegion(dest) ? 1 : 3;
}

/* The program deletes only regions. */
int DeleteObject(void *object) {
    if (!object) return 0;
    XDestroyRegion(object);
    return 1;
}

/* user32: a window handle is an X window id. */
static Display *display;
static XErrorHandler previousHandler;

/* A window that is gone by the time it is asked about is no error worth ending the program for. */
static int OnError(Display *d, XErrorEvent *error) {
    if (d == display) return 0;
    return previousHandler ? previousHandler(d, error) : 0;
}

static Display *GetDisplay(void) {
    if (!display) {
        display = XOpenDisplay(NULL);
        previousHandler = XSetErrorHandler(OnError);
    }
    return display;
}

static Window ParentOf(Window window) {
    Window root, parent, *children;
    unsigned count;
    if (!XQueryTree(GetDisplay(), window, &root, &parent, &children, &count)) return 0;
    if (children) XFree(children);
    return parent;
}

/* On Windows another program's window set into a window paints over the windows beside it, lacking
 * WS_CLIPSIBLINGS, while they get the clicks. Here it stays on top of them and lets clicks through to
 * them, until SetWindowLong gives it WS_CLIPSIBLINGS. */
static Window overSiblings;

/* A Windows Forms control's handle is its client window; its parent is the control's outer window,
 * which is what moves. Another program's top-level window moves by itself. */
int SetParent(int child, int newParent) {
    Display *d = GetDisplay();
    if (!d || !child) return 0;
    Window root = DefaultRootWindow(d), window = child, parent = ParentOf(child);
    if (parent != root && parent != 0) window = parent;
    else if (newParent) {
        XShapeCombineRectangles(d, window, ShapeInput, 0, 0, NULL, 0, ShapeSet, Unsorted);
        overSiblings = window;
    }
    Window oldParent = ParentOf(window);
    int x, y;
    unsigned w, h, border, depth;
    XGetGeometry(d, window, &root, &x, &y, &w, &h, &border, &depth);
    XReparentWindow(d, window, newParent ? (Window)newParent : root, x, y);
    if (overSiblings && window != overSiblings && ParentOf(overSiblings) == (Window)newParent) XRaiseWindow(d, overSiblings);
    XSync(d, False);
    return oldParent == root ? 0 : (int)oldParent;
}

int MoveWindow(int window, int x, int y, int width, int height, int repaint) {
    Display *d = GetDisplay();
    if (!d || !window || width <= 0 || height <= 0) return 0;
    XMoveResizeWindow(d, window, x, y, width, height);
    XSync(d, False);
    return 1;
}

void ShowWindow(int window, int command) {
    Display *d = GetDisplay();
    if (!d || !window) return;
    if (command == 0) XUnmapWindow(d, window);
    else XMapRaised(d, window);
    XSync(d, False);
}

/* X has no Win32 window classes: a window is found by its title, and by WM_CLASS where no title is asked.
 * No class is named "": such a class name finds no window, as on Windows. */
static int Matches(Display *d, Window window, const char *className, const char *title) {
    int found = 0;
    if (className && !*className) return 0;
    if (title) {
        char *name = NULL;
        if (XFetchName(d, window, &name) && name) {
            found = strcmp(name, title) == 0;
            XFree(name);
        }
    } else if (className) {
        XClassHint hint;
        if (XGetClassHint(d, window, &hint)) {
            found = strcmp(hint.res_class, className) == 0 || strcmp(hint.res_name, className) == 0;
            XFree(hint.res_name);
            XFree(hint.res_class);
        }
    }
    return found;
}

static Window Find(Display *d, Window parent, Window after, const char *className, const char *title, int deep) {
    Window root, up, *children, found = 0;
    unsigned count, i = 0;
    if (!XQueryTree(d, parent, &root, &up, &children, &count)) return 0;
    if (after) {
        while (i < count && children[i] != after) i++;
        i++;
    }
    for (; i < count && !found; i++) {
        if (Matches(d, children[i], className, title)) found = children[i];
        else if (deep) found = Find(d, children[i], 0, className, title, 1);
    }
    if (children) XFree(children);
    return found;
}

int FindWindow(const char *className, const char *title) {
    Display *d = GetDisplay();
    if (!d) return 0;
    return (int)Find(d, DefaultRootWindow(d), 0, className, title, 1);
}

int FindWindowEx(int parent, int after, const char *className, const char *title) {
    Display *d = GetDisplay();
    if (!d) return 0;
    return (int)Find(d, parent ? (Window)parent : DefaultRootWindow(d), after, className, title, 0);
}

#define WM_CLOSE 16

/* WM_CLOSE asks the window to close, as a window manager does with WM_DELETE_WINDOW. */
void *PostMessage(void *window, int message, int wParam, int lParam) {
    Display *d = GetDisplay();
    if (!d || !window || message != WM_CLOSE) return NULL;
    XEvent event;
    memset(&event, 0, sizeof(event));
    event.xclient.type = ClientMessage;
    event.xclient.window = (Window)window;
    event.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
    event.xclient.format = 32;
    event.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
    event.xclient.data.l[1] = CurrentTime;
    XSendEvent(d, (Window)window, False, NoEventMask, &event);
    XFlush(d);
    return (void *)1;
}

/* Window styles have no X counterpart, but for WS_CLIPSIBLINGS (see SetParent). */
#define GWL_STYLE -16
#define WS_CLIPSIBLINGS 0x04000000

void *SetWindowLong(void *window, int index, int value) {
    Display *d = GetDisplay();
    if (!d || !window || index != GWL_STYLE || !(value & WS_CLIPSIBLINGS)) return NULL;
    XShapeCombineMask(d, (Window)window, ShapeInput, 0, 0, None, ShapeSet);
    if ((Window)window == overSiblings) overSiblings = 0;
    XSync(d, False);
    return NULL;
}

int SetWindowRgn(void *window, void *region, int redraw) {
    Display *d = GetDisplay();
    if (!d || !window) return 0;
    XShapeCombineRegion(d, (Window)window, ShapeBounding, 0, 0, region, ShapeSet);
    XSync(d, False);
    return 1;
}

/* wininet: reached through a proxy when http_proxy names one, by LAN when there is a default route. */
#define INTERNET_CONNECTION_LAN 0x02
#define INTERNET_CONNECTION_PROXY 0x04

int InternetGetConnectedState(int *description, int reserved) {
    const char *proxy = getenv("http_proxy");
    *description = 0;
    if (proxy && *proxy) {
        *description = INTERNET_CONNECTION_PROXY;
        return 1;
    }
    FILE *routes = fopen("/proc/net/route", "r");
    char line[256], name[64];
    unsigned long destination;
    while (routes && fgets(line, sizeof(line), routes)) {
        if (sscanf(line, "%63s %lx", name, &destination) == 2 && destination == 0) {
            *description = INTERNET_CONNECTION_LAN;
            break;
        }
    }
    if (routes) fclose(routes);
    return *description != 0;
}
