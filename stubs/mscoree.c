/* Stands in for the Windows DLL mscoree.dll on Linux (built into libmscoree.so next to ScreenBlur.exe).
 * There is no strong-name check here. The export answers as Windows does for an assembly whose check
 * is skipped: TRUE, with *pfWasVerified = FALSE ("not verified"), so a caller that needs a verified
 * signature (the updater, Sett.cs) rejects the file instead of trusting it. Strings are UTF-16. */
#include <stdint.h>
#include <stdio.h>

typedef int BOOL;

BOOL StrongNameSignatureVerificationEx(const uint16_t *wszFilePath, BOOL fForceVerification, BOOL *pfWasVerified)
{
    char path[1024];
    size_t o = 0;
    for (; wszFilePath && *wszFilePath && o + 1 < sizeof path; wszFilePath++)
        path[o++] = *wszFilePath < 0x80 ? (char)*wszFilePath : '?';
    path[o] = 0;
    *pfWasVerified = 0;
    fprintf(stderr, "mscoree stand-in: StrongNameSignatureVerificationEx(\"%s\", %d) = TRUE, not verified\n", path, fForceVerification);
    return 1;
}
