/*
 * Native stand-in for the Windows DLLs that the bindings name (see README.md, "Stand-ins").
 * The build compiles this file into one shared library, linked against the FFmpeg 5.1 and SDL2
 * libraries served here, and places it beside the assemblies under each DLL name: avutil-54.dll,
 * avcodec-56.dll, avformat-56.dll, avfilter-5.dll, avdevice-56.dll, swscale-3.dll,
 * swresample-1.dll, SDL2.dll, kernel32.dll, user32.dll, mpr.dll and msvcrt.dll. A function that
 * this file does not define resolves through the linked libraries (and the C library, for memset).
 */
#include <string.h>

/* FFmpeg 5 dropped these registration calls: it registers every codec, format and filter by
 * itself, so there is nothing to do. */
void avcodec_register_all(void) {}
void av_register_all(void) {}
void avfilter_register_all(void) {}
void avdevice_register_all(void) {}

/* kernel32.dll: CopyMemory copies for real. */
void CopyMemory(void *dest, const void *src, int length) { memmove(dest, src, (size_t)length); }

/* kernel32.dll, a plain stand-in for Windows: it reports Windows 10 (10.0, a workstation). The
 * structure is OSVERSIONINFOEX as CommonClass declares it. */
typedef struct {
    unsigned int dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
    char szCSDVersion[128];
    unsigned short wServicePackMajor, wServicePackMinor, wSuiteMask;
    unsigned char wProductType, wReserved;
} OSVERSIONINFOEX;

int GetVersionEx(OSVERSIONINFOEX *info)
{
    info->dwMajorVersion = 10;
    info->dwMinorVersion = 0;
    info->dwBuildNumber = 19045;
    info->dwPlatformId = 2;
    info->wProductType = 1;
    return 1;
}

/* user32.dll, a plain stand-in: no system metric is set. */
int GetSystemMetrics(int index) { (void)index; return 0; }

/* mpr.dll, a plain stand-in: no network drive is mapped (ERROR_NOT_CONNECTED). */
int WNetGetConnection(const void *local_name, void *remote_name, int *length)
{
    (void)local_name; (void)remote_name; (void)length;
    return 2250;
}
