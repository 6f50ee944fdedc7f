/* Stands in for the Windows DLL kernel32.dll on Linux (built into libkernel32.so next to ScreenBlur.exe).
 * Each export prints one line to stderr and returns what Windows returns on success.
 * MoveFileExW does the real work: it moves the file or folder (rename(), or copy and delete across
 * file systems when MOVEFILE_COPY_ALLOWED is given). Strings are UTF-16 (CharSet.Unicode). */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <unistd.h>

typedef int BOOL;

#define MOVEFILE_REPLACE_EXISTING 0x1
#define MOVEFILE_COPY_ALLOWED 0x2
#define ES_CONTINUOUS 0x80000000u

#define SAY(...) (fprintf(stderr, "kernel32 stand-in: " __VA_ARGS__), fputc('\n', stderr))

/* UTF-16 to UTF-8; the caller frees the result. */
static char *u8(const uint16_t *s)
{
    size_t n = 0, o = 0;
    char *out;
    if (!s) return NULL;
    while (s[n]) n++;
    out = malloc(n * 3 + 1);
    for (; *s; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) { c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00); s++; }
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

/* Copies a regular file, keeping its permission bits; 0 on success. */
static int copy_file(const char *from, const char *to)
{
    char buf[65536];
    size_t r;
    struct stat st;
    FILE *in, *out;
    int fail = 0;
    if (stat(from, &st) != 0 || !S_ISREG(st.st_mode) || !(in = fopen(from, "rb"))) return -1;
    if (!(out = fopen(to, "wb"))) { fclose(in); return -1; }
    while ((r = fread(buf, 1, sizeof buf, in)) > 0)
        if (fwrite(buf, 1, r, out) != r) { fail = 1; break; }
    if (ferror(in)) fail = 1;
    fclose(in);
    if (fflush(out) != 0 || fsync(fileno(out)) != 0) fail = 1;
    if (fclose(out) != 0) fail = 1;
    if (!fail) chmod(to, st.st_mode & 07777);
    else unlink(to);
    return fail ? -1 : 0;
}

BOOL MoveFileExW(const uint16_t *existingFileName, const uint16_t *newFileName, uint32_t flags)
{
    char *from = u8(existingFileName), *to = u8(newFileName);
    struct stat st;
    BOOL ok = 0;
    int err = 0;

    if (!from || !to) err = EINVAL;
    /* Windows fails when the target exists, unless MOVEFILE_REPLACE_EXISTING (rename() would replace it). */
    else if (!(flags & MOVEFILE_REPLACE_EXISTING) && lstat(to, &st) == 0) err = EEXIST;
    else if (rename(from, to) == 0) ok = 1;
    else if (errno == EXDEV && (flags & MOVEFILE_COPY_ALLOWED)) {
        if (copy_file(from, to) == 0 && unlink(from) == 0) ok = 1;
        else err = errno ? errno : EIO;
    }
    else err = errno;

    SAY("MoveFileEx(\"%s\", \"%s\", 0x%X) = %s", from ? from : "NULL", to ? to : "NULL", flags, ok ? "TRUE" : "FALSE");
    free(from);
    free(to);
    if (!ok) errno = err;
    return ok;
}

/* The previous state of this thread, which starts as ES_CONTINUOUS as on Windows. */
static __thread uint32_t thread_state = ES_CONTINUOUS;

uint32_t SetThreadExecutionState(uint32_t esFlags)
{
    uint32_t prev = thread_state;
    if (esFlags & ES_CONTINUOUS) thread_state = esFlags;
    SAY("SetThreadExecutionState(0x%08X) = 0x%08X", esFlags, prev);
    return prev;
}
