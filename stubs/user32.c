/* Stands in for the Windows DLL user32.dll on Linux (built into libuser32.so next to ScreenBlur.exe).
 * Each export prints one line to stderr and returns what Windows returns on success. There are no
 * Windows windows here: window enumeration finds nothing and window texts are empty.
 * GetLastInputInfo does the real work: it reports the X server's idle time ($DISPLAY, MIT-SCREEN-SAVER);
 * so does GetKeyState for the Caps Lock toggle (the X server's locked modifiers).
 * Strings: CharSet.Unicode declarations pass UTF-16 (uint16_t*), bound to the ...W exports. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <pthread.h>
#include <time.h>
#include <X11/Xlib.h>
#include <X11/XKBlib.h>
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

BOOL GetLastInputInfo(LASTINPUTINFO *plii)
{
    BOOL ok = 0;
    unsigned long idle = 0;
    pthread_mutex_lock(&x_lock);
    if (!x_display) x_display = XOpenDisplay(NULL);
    if (x_display) {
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

LRESULT SendMessageA(HWND hWnd, uint32_t msg, WPARAM wParam, LPARAM lParam)
{
    SAY("SendMessage(%p, 0x%04X, 0x%lX, 0x%lX)", hWnd, msg, (long)wParam, (long)lParam);
    return 0;
}

BOOL PostMessageA(HWND hWnd, uint32_t msg, WPARAM wParam, LPARAM lParam)
{
    SAY("PostMessage(%p, 0x%04X, 0x%lX, 0x%lX)", hWnd, msg, (long)wParam, (long)lParam);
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

uint32_t GetWindowThreadProcessId(HWND hWnd, uint32_t *processId)
{
    SAY("GetWindowThreadProcessId(%p) = 0 (no such window)", hWnd);
    if (processId) *processId = 0;
    return 0;
}

BOOL ReleaseCapture(void) { SAY("ReleaseCapture()"); return 1; }

HWND GetForegroundWindow(void) { SAY("GetForegroundWindow() = NULL"); return NULL; }

HWND GetDesktopWindow(void) { SAY("GetDesktopWindow() = 0x10010"); return (HWND)0x10010; }

HWND GetShellWindow(void) { SAY("GetShellWindow() = NULL"); return NULL; }

int GetWindowTextW(HWND hWnd, uint16_t *text, int maxCount)
{
    SAY("GetWindowText(%p, %d) = \"\"", hWnd, maxCount);
    if (text && maxCount > 0) text[0] = 0;
    return 0;
}

BOOL GetClientRect(HWND hWnd, RECT *rect)
{
    SAY("GetClientRect(%p) = {0, 0, 0, 0}", hWnd);
    rect->left = rect->top = rect->right = rect->bottom = 0;
    return 1;
}

BOOL SetForegroundWindow(HWND hWnd) { SAY("SetForegroundWindow(%p)", hWnd); return 1; }

BOOL EnumWindows(WNDENUMPROC callback, LPARAM lParam) { (void)callback; SAY("EnumWindows(0x%lX): no windows", (long)lParam); return 1; }

BOOL IsWindowVisible(HWND hWnd) { SAY("IsWindowVisible(%p) = FALSE", hWnd); return 0; }

BOOL IsIconic(HWND hWnd) { SAY("IsIconic(%p) = FALSE", hWnd); return 0; }

BOOL ShowWindow(HWND hWnd, int cmdShow) { SAY("ShowWindow(%p, %d)", hWnd, cmdShow); return 0; }

BOOL SetCursorPos(int x, int y) { SAY("SetCursorPos(%d, %d)", x, y); return 1; }

int16_t GetAsyncKeyState(int vKey) { SAY("GetAsyncKeyState(0x%02X) = 0", vKey); return 0; }

/* Bit 0 is the toggle state; only Caps Lock (VK_CAPITAL) is asked for. */
int16_t GetKeyState(int vKey)
{
    XkbStateRec st;
    int16_t r = 0;
    pthread_mutex_lock(&x_lock);
    if (!x_display) x_display = XOpenDisplay(NULL);
    if (vKey == 0x14 && x_display && XkbGetState(x_display, XkbUseCoreKbd, &st) == Success && (st.locked_mods & LockMask)) r = 1;
    pthread_mutex_unlock(&x_lock);
    SAY("GetKeyState(0x%02X) = %d", vKey, r);
    return r;
}

BOOL RegisterHotKey(HWND hWnd, int id, uint32_t modifiers, uint32_t vk)
{
    SAY("RegisterHotKey(%p, %d, 0x%X, 0x%02X)", hWnd, id, modifiers, vk);
    return 1;
}

BOOL UnregisterHotKey(HWND hWnd, int id) { SAY("UnregisterHotKey(%p, %d)", hWnd, id); return 1; }
