/* Stands in for the Windows DLL shlwapi.dll on Linux (built into libshlwapi.so next to ScreenBlur.exe).
 * StrCmpLogicalW prints one line to stderr and really compares, in natural order as Windows Explorer
 * sorts names: runs of digits compare as numbers ("file2" < "file10"), other characters compare
 * without regard to case. Strings are UTF-16 (CharSet.Unicode). */
#include <stdint.h>
#include <stdio.h>
#include <wctype.h>

static int is_digit(uint16_t c) { return c >= '0' && c <= '9'; }

static int compare(const uint16_t *a, const uint16_t *b)
{
    while (*a && *b) {
        if (is_digit(*a) && is_digit(*b)) {
            const uint16_t *ea, *eb;
            size_t la, lb;
            while (*a == '0' && is_digit(a[1])) a++;   /* leading zeros do not count */
            while (*b == '0' && is_digit(b[1])) b++;
            for (ea = a; is_digit(*ea); ea++);
            for (eb = b; is_digit(*eb); eb++);
            la = ea - a; lb = eb - b;
            if (la != lb) return la < lb ? -1 : 1;      /* more digits: bigger number */
            for (; a < ea; a++, b++)
                if (*a != *b) return *a < *b ? -1 : 1;
        } else {
            wint_t ca = towlower(*a), cb = towlower(*b);
            if (ca != cb) return ca < cb ? -1 : 1;
            a++; b++;
        }
    }
    return *a ? 1 : *b ? -1 : 0;
}

int StrCmpLogicalW(const uint16_t *psz1, const uint16_t *psz2)
{
    static const uint16_t empty[1] = { 0 };
    int r = compare(psz1 ? psz1 : empty, psz2 ? psz2 : empty);
    fprintf(stderr, "shlwapi stand-in: StrCmpLogicalW() = %d\n", r);
    return r;
}
