/* Stands in for the Windows DLL winmm.dll on Linux (built into libwinmm.so next to ScreenBlur.exe).
 * Each export prints one line to stderr and returns MMSYSERR_NOERROR (0). The volume is only
 * remembered, so a read gives back the last value set (full volume at first). */
#include <stdint.h>
#include <stdio.h>

static uint32_t volume = 0xFFFFFFFFu;

uint32_t waveOutGetVolume(void *hwo, uint32_t *dwVolume)
{
    *dwVolume = volume;
    fprintf(stderr, "winmm stand-in: waveOutGetVolume(%p) = 0x%08X\n", hwo, volume);
    return 0;
}

uint32_t waveOutSetVolume(void *hwo, uint32_t dwVolume)
{
    volume = dwVolume;
    fprintf(stderr, "winmm stand-in: waveOutSetVolume(%p, 0x%08X)\n", hwo, dwVolume);
    return 0;
}
