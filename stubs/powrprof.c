/* Stands in for the Windows DLL powrprof.dll on Linux (built into libpowrprof.so next to ScreenBlur.exe).
 * The export prints one line to stderr and returns what Windows returns on success; the system does not sleep. */
#include <stdio.h>

typedef unsigned char BOOLEAN;

BOOLEAN SetSuspendState(BOOLEAN hibernate, BOOLEAN forceCritical, BOOLEAN disableWakeEvent)
{
    fprintf(stderr, "powrprof stand-in: SetSuspendState(%d, %d, %d)\n", hibernate, forceCritical, disableWakeEvent);
    return 1;
}
