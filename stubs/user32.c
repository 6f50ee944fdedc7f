/* Stands in for the Windows DLL user32.dll on Linux (built into libuser32.so next to ScreenBlur.exe).
 * Each export prints one line to stderr and returns what Windows returns on success.
 * GetLastInputInfo does the real work: it reports the X server's idle time ($DISPLAY, MIT-SCREEN-SAVER);
 * so does GetKeyState for the Caps Lock toggle (the X server's locked modifiers), and so do the hotkeys:
 * RegisterHotKey grabs the key on the root window and each press reaches the window that registered it
 * as WM_HOTKEY (a ClientMessage that Mono's X11 driver posts to that window). The window calls answer
 * from the X server's windows (enumerate, name, shown, iconic, hide/iconify/show, focus, process id,
 * size, close, pointer); FindWindow finds none of the Windows shell's windows, which don't exist here.
 * Strings: CharSet.Unicode declarations pass UTF-16 (uint16_t*), bound to the ...W exports. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <poll.h>
#include <pthread.h>
#include <time.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/XKBlib.h>
#include <X11/XF86keysym.h>
#include <X11/keysym.h>
#include <X11/extensions/scrnsaver.h>

typedef int BOOL;
typedef void *HWND;
typedef intptr_t WPARAM, LPARAM, LRESULT;
typedef struct { uint32_t cbSize; uint32_t dwTime; } LASTINPUTINFO;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef BOOL (*WNDENUMPROC)(HWND, LPARAM);

#define SAY(...) (fprintf(stderr, "user32 stand-in: " __VA_ARGS__), fputc('\n', stderr))

/* UTF-16 to quoted UTF-8 into out (n bytes), for printing. */
static const char *u8(const uint16_t *s, char *out, size_t n)
{
    size_t o = 0;
    if (!s) return "NULL";
    out[o++] = '"';
    for (; *s && o + 6 < n; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); s++; }
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o++] = '"';
    out[o] = 0;
    return out;
}

/* Milliseconds on the clock that Mono's Environment.TickCount reads (CLOCK_MONOTONIC_COARSE), so that
 * TickCount - dwTime is the idle time and never negative. */
static uint32_t tick_count(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC_COARSE, &ts);
    return (uint32_t)(ts.tv_sec * 1000 + ts.tv_nsec / 1000000);
}

static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
static Display *x_display;
static Display *hk_display; /* the hotkey listener's own connection (see RegisterHotKey) */
static int hk_error;
static XErrorHandler x_handler;
static pthread_once_t handler_once = PTHREAD_ONCE_INIT;

/* X errors on the stand-in's connections don't end the program (windows come and go): the hotkey
 * connection notes them (BadAccess: another client holds the grab), x_display's are ignored; others go on
 * to the handler that was set before (Mono's). */
static int on_x_error(Display *d, XErrorEvent *e)
{
    if (d == hk_display) hk_error = e->error_code;
    else if (d != x_display) return x_handler ? x_handler(d, e) : 0;
    return 0;
}

static void set_handler(void) { x_handler = XSetErrorHandler(on_x_error); }

/* x_display, opened on first use; call under x_lock. */
static Display *x_open(void)
{
    if (!x_display && (x_display = XOpenDisplay(NULL))) pthread_once(&handler_once, set_handler);
    return x_display;
}

BOOL GetLastInputInfo(LASTINPUTINFO *plii)
{
    BOOL ok = 0;
    unsigned long idle = 0;
    pthread_mutex_lock(&x_lock);
    if (x_open()) {
        int ev, er;
        XScreenSaverInfo *info;
        if (XScreenSaverQueryExtension(x_display, &ev, &er) && (info = XScreenSaverAllocInfo())) {
            if (XScreenSaverQueryInfo(x_display, DefaultRootWindow(x_display), info)) { idle = info->idle; ok = 1; }
            XFree(info);
        }
    }
    pthread_mutex_unlock(&x_lock);
    if (ok) plii->dwTime = tick_count() - (uint32_t)idle;
    SAY("GetLastInputInfo() = %s, idle %lu ms", ok ? "TRUE" : "FALSE (no X display or MIT-SCREEN-SAVER)", idle);
    return ok;
}

BOOL HideCaret(HWND hWnd) { SAY("HideCaret(%p)", hWnd); return 1; }

BOOL LockWorkStation(void) { SAY("LockWorkStation()"); return 1; }

/* Windows. A handle is an X window id: a Mono Form.Handle is the only child of the form's top-level X window.
 * Each call works on the top-level client window that holds the handle: under a window manager the one
 * with WM_STATE (in the manager's frame), else the root window's child. Call these under x_lock. */
#define WM_CLOSE 0x0010

/* Property data of w (XFree it; 8-bit data ends in a NUL), or NULL. */
static unsigned char *prop(Window w, const char *name, unsigned long *n)
{
    Atom type;
    int format;
    unsigned long after;
    unsigned char *data = NULL;
    if (XGetWindowProperty(x_display, w, XInternAtom(x_display, name, False), 0, 1024, False, AnyPropertyType,
            &type, &format, n, &after, &data) == Success && *n) return data;
    if (data) XFree(data);
    return NULL;
}

/* w's children (XFree them), or NULL; parent gets w's parent (0 where w is gone). */
static Window *children(Window w, Window *parent, unsigned *n)
{
    Window root, *kids = NULL;
    *n = 0;
    if (!XQueryTree(x_display, w, &root, parent, &kids, n)) *parent = 0;
    return kids;
}

/* The window with WM_STATE in w or in its children, down to depth levels, or 0. */
static Window with_wm_state(Window w, int depth)
{
    unsigned long n;
    unsigned char *p = prop(w, "WM_STATE", &n);
    Window found = 0, parent, *kids;
    unsigned nk;
    if (p) { XFree(p); return w; }
    if (depth > 0 && (kids = children(w, &parent, &nk))) {
        for (unsigned i = 0; !found && i < nk; i++) found = with_wm_state(kids[i], depth - 1);
        XFree(kids);
    }
    return found;
}

/* The top-level client window that holds w, or 0. */
static Window top(Window w)
{
    Window root = DefaultRootWindow(x_display), parent, *kids, t;
    unsigned n;
    for (; w; w = parent) {
        if ((kids = children(w, &parent, &n))) XFree(kids);
        if (parent == root) break;
    }
    return w && (t = with_wm_state(w, 2)) ? t : w;
}

/* The handle the program knows a top-level window by: its only child (a Mono form's Handle), else itself. */
static HWND handle(Window t)
{
    Window parent, *kids, h = t;
    unsigned n;
    if ((kids = children(t, &parent, &n))) { if (n == 1) h = kids[0]; XFree(kids); }
    return (HWND)h;
}

static int viewable(Window t)
{
    XWindowAttributes a;
    return t && XGetWindowAttributes(x_display, t, &a) && a.map_state == IsViewable;
}

/* WM_CLOSE: WM_DELETE_WINDOW to a window that takes it. */
static const char *close_window(HWND hWnd, uint32_t msg)
{
    Window t;
    Atom *protocols, del;
    int n, takes = 0;
    if (msg != WM_CLOSE) return "";
    pthread_mutex_lock(&x_lock);
    if (x_open() && (t = top((Window)hWnd)) && XGetWMProtocols(x_display, t, &protocols, &n)) {
        del = XInternAtom(x_display, "WM_DELETE_WINDOW", False);
        for (int i = 0; i < n; i++) takes |= protocols[i] == del;
        XFree(protocols);
        if (takes) {
            XEvent ev = { .xclient = { .type = ClientMessage, .window = t, .format = 32,
                .message_type = XInternAtom(x_display, "WM_PROTOCOLS", False) } };
            ev.xclient.data.l[0] = (long)del;
            ev.xclient.data.l[1] = CurrentTime;
            XSendEvent(x_display, t, False, 0, &ev);
            XSync(x_display, False);
        }
    }
    pthread_mutex_unlock(&x_lock);
    return takes ? ": WM_DELETE_WINDOW sent" : ": the window doesn't take WM_DELETE_WINDOW";
}

LRESULT SendMessageA(HWND hWnd, uint32_t msg, WPARAM wParam, LPARAM lParam)
{
    const char *done = close_window(hWnd, msg);
    SAY("SendMessage(%p, 0x%04X, 0x%lX, 0x%lX)%s", hWnd, msg, (long)wParam, (long)lParam, done);
    return 0;
}

BOOL PostMessageA(HWND hWnd, uint32_t msg, WPARAM wParam, LPARAM lParam)
{
    const char *done = close_window(hWnd, msg);
    SAY("PostMessage(%p, 0x%04X, 0x%lX, 0x%lX)%s", hWnd, msg, (long)wParam, (long)lParam, done);
    return 1;
}

HWND FindWindowW(const uint16_t *className, const uint16_t *windowName)
{
    char a[256], b[256];
    SAY("FindWindow(%s, %s) = NULL", u8(className, a, sizeof a), u8(windowName, b, sizeof b));
    return NULL;
}

HWND FindWindowExW(HWND parent, HWND childAfter, const uint16_t *className, const uint16_t *windowName)
{
    char a[256], b[256];
    SAY("FindWindowEx(%p, %p, %s, %s) = NULL", parent, childAfter, u8(className, a, sizeof a), u8(windowName, b, sizeof b));
    return NULL;
}

/* _NET_WM_PID (the Linux process id; its main thread has the same id). */
uint32_t GetWindowThreadProcessId(HWND hWnd, uint32_t *processId)
{
    uint32_t pid = 0;
    unsigned long n;
    unsigned char *p;
    pthread_mutex_lock(&x_lock);
    if (x_open() && (p = prop(top((Window)hWnd), "_NET_WM_PID", &n))) { pid = (uint32_t)*(long *)p; XFree(p); }
    pthread_mutex_unlock(&x_lock);
    SAY("GetWindowThreadProcessId(%p) = %u%s", hWnd, pid, pid ? "" : " (no _NET_WM_PID)");
    if (processId) *processId = pid;
    return pid;
}

BOOL ReleaseCapture(void) { SAY("ReleaseCapture()"); return 1; }

/* The window with the X input focus; where the focus follows the pointer (no window manager), the one under it. */
HWND GetForegroundWindow(void)
{
    Window f = 0, root, t;
    int revert, x, y;
    unsigned mask;
    HWND h = NULL;
    pthread_mutex_lock(&x_lock);
    if (x_open()) {
        XGetInputFocus(x_display, &f, &revert);
        if (f == PointerRoot || f == None) XQueryPointer(x_display, DefaultRootWindow(x_display), &root, &f, &x, &y, &x, &y, &mask);
        if (f && f != DefaultRootWindow(x_display) && (t = top(f))) h = handle(t);
    }
    pthread_mutex_unlock(&x_lock);
    SAY("GetForegroundWindow() = %p", h);
    return h;
}

HWND GetDesktopWindow(void) { SAY("GetDesktopWindow() = 0x10010"); return (HWND)0x10010; }

HWND GetShellWindow(void) { SAY("GetShellWindow() = NULL"); return NULL; }

/* _NET_WM_NAME (UTF-8), else WM_NAME (Latin-1), as UTF-16. */
int GetWindowTextW(HWND hWnd, uint16_t *text, int maxCount)
{
    unsigned long n;
    unsigned char *p = NULL, *s;
    int len = 0, latin1 = 0;
    pthread_mutex_lock(&x_lock);
    if (x_open()) {
        Window t = top((Window)hWnd);
        if (t && !(p = prop(t, "_NET_WM_NAME", &n))) latin1 = (p = prop(t, "WM_NAME", &n)) != NULL;
    }
    pthread_mutex_unlock(&x_lock);
    for (s = p; s && *s && len < maxCount - 1; len++) {
        uint32_t c = *s++;
        if (!latin1 && c >= 0xC0) {
            int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : 1;
            for (c &= 0x3F >> more; more-- && (*s & 0xC0) == 0x80; s++) c = c << 6 | (*s & 0x3F);
        }
        if (c >= 0x10000 && len < maxCount - 2) { c -= 0x10000; text[len++] = 0xD800 + (c >> 10); c = 0xDC00 + (c & 0x3FF); }
        text[len] = (uint16_t)c;
    }
    if (maxCount > 0) text[len] = 0;
    SAY("GetWindowText(%p, %d) = \"%s\"", hWnd, maxCount, p ? (char *)p : "");
    if (p) XFree(p);
    return len;
}

BOOL GetClientRect(HWND hWnd, RECT *rect)
{
    XWindowAttributes a = { 0 };
    pthread_mutex_lock(&x_lock);
    if (x_open()) XGetWindowAttributes(x_display, top((Window)hWnd), &a);
    pthread_mutex_unlock(&x_lock);
    rect->left = rect->top = 0;
    rect->right = a.width;
    rect->bottom = a.height;
    SAY("GetClientRect(%p) = {0, 0, %d, %d}", hWnd, a.width, a.height);
    return 1;
}

/* Raises the window and gives it the focus. */
BOOL SetForegroundWindow(HWND hWnd)
{
    BOOL ok = 0;
    pthread_mutex_lock(&x_lock);
    if (x_open()) {
        Window t = top((Window)hWnd);
        if ((ok = viewable(t))) {
            XRaiseWindow(x_display, t);
            XSetInputFocus(x_display, t, RevertToPointerRoot, CurrentTime);
            XSync(x_display, False);
        }
    }
    pthread_mutex_unlock(&x_lock);
    SAY("SetForegroundWindow(%p) = %s", hWnd, ok ? "TRUE" : "FALSE (not shown)");
    return ok;
}

/* The top-level client windows from the top of the stack down, not override-redirect ones (menus, tooltips, a
 * window manager's own); the callback runs without x_lock, as it calls back in. */
BOOL EnumWindows(WNDENUMPROC callback, LPARAM lParam)
{
    Window parent, *kids = NULL;
    HWND *list = NULL;
    unsigned n = 0, m = 0, i;
    pthread_mutex_lock(&x_lock);
    if (x_open() && (kids = children(DefaultRootWindow(x_display), &parent, &n)) && (list = malloc(n * sizeof *list))) {
        while (n--) {
            Window t = with_wm_state(kids[n], 2);
            XWindowAttributes a;
            if (t || (XGetWindowAttributes(x_display, kids[n], &a) && !a.override_redirect)) list[m++] = handle(t ? t : kids[n]);
        }
    }
    if (kids) XFree(kids);
    pthread_mutex_unlock(&x_lock);
    SAY("EnumWindows(0x%lX): %u windows", (long)lParam, m);
    for (i = 0; i < m && callback(list[i], lParam); i++) {}
    free(list);
    return 1;
}

BOOL IsWindowVisible(HWND hWnd)
{
    BOOL r;
    pthread_mutex_lock(&x_lock);
    r = x_open() && viewable(top((Window)hWnd));
    pthread_mutex_unlock(&x_lock);
    SAY("IsWindowVisible(%p) = %s", hWnd, r ? "TRUE" : "FALSE");
    return r;
}

/* WM_STATE is IconicState (set by a window manager). */
BOOL IsIconic(HWND hWnd)
{
    BOOL r = 0;
    unsigned long n;
    unsigned char *p;
    pthread_mutex_lock(&x_lock);
    if (x_open() && (p = prop(top((Window)hWnd), "WM_STATE", &n))) { r = *(long *)p == IconicState; XFree(p); }
    pthread_mutex_unlock(&x_lock);
    SAY("IsIconic(%p) = %s", hWnd, r ? "TRUE" : "FALSE");
    return r;
}

/* SW_HIDE withdraws (unmaps) the window; SW_SHOWMINIMIZED, SW_MINIMIZE and SW_SHOWMINNOACTIVE iconify it (a
 * window manager does that); SW_SHOWNORMAL, SW_SHOW, SW_SHOWNA and SW_RESTORE map it. TRUE if it was shown. */
BOOL ShowWindow(HWND hWnd, int cmdShow)
{
    BOOL was = 0;
    pthread_mutex_lock(&x_lock);
    if (x_open()) {
        Window t = top((Window)hWnd);
        int scr = DefaultScreen(x_display);
        was = viewable(t);
        if (cmdShow == 0) XWithdrawWindow(x_display, t, scr);
        else if (cmdShow == 2 || cmdShow == 6 || cmdShow == 7) XIconifyWindow(x_display, t, scr);
        else if (cmdShow == 1 || cmdShow == 5 || cmdShow == 8 || cmdShow == 9) XMapWindow(x_display, t);
        XSync(x_display, False);
    }
    pthread_mutex_unlock(&x_lock);
    SAY("ShowWindow(%p, %d) = %s", hWnd, cmdShow, was ? "TRUE" : "FALSE");
    return was;
}

BOOL SetCursorPos(int x, int y)
{
    pthread_mutex_lock(&x_lock);
    if (x_open()) {
        XWarpPointer(x_display, None, DefaultRootWindow(x_display), 0, 0, 0, 0, x, y);
        XSync(x_display, False);
    }
    pthread_mutex_unlock(&x_lock);
    SAY("SetCursorPos(%d, %d)", x, y);
    return 1;
}

int16_t GetAsyncKeyState(int vKey) { SAY("GetAsyncKeyState(0x%02X) = 0", vKey); return 0; }

/* Bit 0 is the toggle state; only Caps Lock (VK_CAPITAL) is asked for. */
int16_t GetKeyState(int vKey)
{
    XkbStateRec st;
    int16_t r = 0;
    pthread_mutex_lock(&x_lock);
    if (vKey == 0x14 && x_open() && XkbGetState(x_display, XkbUseCoreKbd, &st) == Success && (st.locked_mods & LockMask)) r = 1;
    pthread_mutex_unlock(&x_lock);
    SAY("GetKeyState(0x%02X) = %d", vKey, r);
    return r;
}

/* Hotkeys. The grabs are made on the listener's own X connection (a grab's presses go to the connection that
 * made it); the listener thread reads it, and every use of it is under hk_lock. */
#define MOD_ALT 1
#define MOD_CONTROL 2
#define MOD_SHIFT 4
#define MOD_WIN 8
#define WM_HOTKEY 0x0312
#define MODS (ShiftMask | ControlMask | Mod1Mask | Mod4Mask)

typedef struct { HWND hWnd; int id; uint32_t modifiers, vk; KeyCode code; unsigned mods; } HOTKEY;
static pthread_mutex_t hk_lock = PTHREAD_MUTEX_INITIALIZER;
static HOTKEY hotkeys[64];
static int hotkey_count, hk_wake[2];

/* The Windows virtual-key codes that the code registers, as X keysyms (0: none). */
static KeySym vk_keysym(uint32_t vk)
{
    static const struct { uint32_t vk; KeySym sym; } map[] = {
        { 0x09, XK_Tab }, { 0x21, XK_Prior }, { 0x22, XK_Next }, { 0x23, XK_End }, { 0x24, XK_Home },
        { 0x25, XK_Left }, { 0x26, XK_Up }, { 0x27, XK_Right }, { 0x28, XK_Down }, { 0x29, XK_Select },
        { 0x2B, XK_Execute }, { 0x2D, XK_Insert }, { 0x2E, XK_Delete }, { 0x5D, XK_Menu },
        { 0xA6, XF86XK_Back }, { 0xA7, XF86XK_Forward }, { 0xA8, XF86XK_Refresh }, { 0xA9, XF86XK_Stop },
        { 0xAA, XF86XK_Search }, { 0xAB, XF86XK_Favorites }, { 0xAC, XF86XK_HomePage },
        { 0xAD, XF86XK_AudioMute }, { 0xAE, XF86XK_AudioLowerVolume }, { 0xAF, XF86XK_AudioRaiseVolume },
        { 0xB0, XF86XK_AudioNext }, { 0xB1, XF86XK_AudioPrev }, { 0xB2, XF86XK_AudioStop }, { 0xB3, XF86XK_AudioPlay },
        { 0xB4, XF86XK_Mail }, { 0xB5, XF86XK_AudioMedia }, { 0xB6, XF86XK_MyComputer }, { 0xB7, XF86XK_Calculator },
    };
    if (vk >= '0' && vk <= '9') return vk;
    if (vk >= 'A' && vk <= 'Z') return vk - 'A' + XK_a;
    if (vk >= 0x70 && vk <= 0x87) return XK_F1 + vk - 0x70;
    for (size_t i = 0; i < sizeof map / sizeof map[0]; i++) if (map[i].vk == vk) return map[i].sym;
    return 0;
}

/* The key also with Num Lock (Mod2) and Caps Lock on. */
static void grab(HOTKEY *h, int on)
{
    static const unsigned locks[] = { 0, Mod2Mask, LockMask, Mod2Mask | LockMask };
    Window root = DefaultRootWindow(hk_display);
    for (int i = 0; i < 4; i++) {
        if (on) XGrabKey(hk_display, h->code, h->mods | locks[i], root, False, GrabModeAsync, GrabModeAsync);
        else XUngrabKey(hk_display, h->code, h->mods | locks[i], root);
    }
}

/* Posts each grabbed press as WM_HOTKEY to the window that registered it, as a ClientMessage that Mono's
 * X11 driver turns into a posted window message. */
static void *hotkey_listener(void *unused)
{
    struct pollfd fds[2] = { { ConnectionNumber(hk_display), POLLIN, 0 }, { hk_wake[0], POLLIN, 0 } };
    char c;
    (void)unused;
    for (;;) {
        pthread_mutex_lock(&hk_lock);
        while (XPending(hk_display)) {
            XEvent ev;
            XNextEvent(hk_display, &ev);
            for (int i = 0; ev.type == KeyPress && i < hotkey_count; i++) {
                HOTKEY *h = &hotkeys[i];
                if (h->code != ev.xkey.keycode || h->mods != (ev.xkey.state & MODS)) continue;
                XEvent m = { .xclient = { .type = ClientMessage, .window = (Window)h->hWnd, .format = 32,
                    .message_type = XInternAtom(hk_display, "_SWF_PostMessageAtom", False) } };
                m.xclient.data.l[0] = (long)h->hWnd;
                m.xclient.data.l[1] = WM_HOTKEY;
                m.xclient.data.l[2] = h->id;
                m.xclient.data.l[3] = h->modifiers | h->vk << 16;
                XSendEvent(hk_display, (Window)h->hWnd, False, 0, &m);
                XFlush(hk_display);
                SAY("WM_HOTKEY(%d) posted to %p", h->id, h->hWnd);
            }
        }
        pthread_mutex_unlock(&hk_lock);
        poll(fds, 2, -1);
        if (fds[1].revents) (void)read(hk_wake[0], &c, 1);
    }
    return NULL;
}

/* FALSE where the key has no keycode here, or the combination is registered already or held by another X client. */
BOOL RegisterHotKey(HWND hWnd, int id, uint32_t modifiers, uint32_t vk)
{
    const char *why = NULL;
    KeySym sym = vk_keysym(vk);
    pthread_mutex_lock(&hk_lock);
    if (!hk_display && (hk_display = XOpenDisplay(NULL)) && pipe(hk_wake) == 0) {
        pthread_t t;
        pthread_once(&handler_once, set_handler);
        pthread_create(&t, NULL, hotkey_listener, NULL);
    }
    HOTKEY h = { hWnd, id, modifiers, vk, hk_display && sym ? XKeysymToKeycode(hk_display, sym) : 0,
        (modifiers & MOD_ALT ? Mod1Mask : 0) | (modifiers & MOD_CONTROL ? ControlMask : 0)
        | (modifiers & MOD_SHIFT ? ShiftMask : 0) | (modifiers & MOD_WIN ? Mod4Mask : 0) };
    if (!h.code) why = hk_display ? "no such key here" : "no X display";
    for (int i = 0; !why && i < hotkey_count; i++)
        if (hotkeys[i].code == h.code && hotkeys[i].mods == h.mods) why = "already registered";
    if (!why && hotkey_count == sizeof hotkeys / sizeof hotkeys[0]) why = "too many";
    if (!why) {
        hk_error = 0;
        grab(&h, 1);
        XSync(hk_display, False);
        if (hk_error) { grab(&h, 0); XSync(hk_display, False); why = "taken by another X client"; }
        else hotkeys[hotkey_count++] = h;
    }
    pthread_mutex_unlock(&hk_lock);
    if (hk_display) (void)write(hk_wake[1], "", 1); /* events that XSync read are waiting in the queue */
    SAY("RegisterHotKey(%p, %d, 0x%X, 0x%02X) = %s%s", hWnd, id, modifiers, vk, why ? "FALSE, " : "TRUE", why ? why : "");
    return !why;
}

BOOL UnregisterHotKey(HWND hWnd, int id)
{
    BOOL ok = 0;
    pthread_mutex_lock(&hk_lock);
    for (int i = 0; i < hotkey_count; i++) {
        if (hotkeys[i].hWnd != hWnd || hotkeys[i].id != id) continue;
        grab(&hotkeys[i], 0);
        XSync(hk_display, False);
        hotkeys[i] = hotkeys[--hotkey_count];
        ok = 1;
        break;
    }
    pthread_mutex_unlock(&hk_lock);
    if (ok) (void)write(hk_wake[1], "", 1);
    SAY("UnregisterHotKey(%p, %d) = %s", hWnd, id, ok ? "TRUE" : "FALSE (not registered)");
    return ok;
}
