/* Stand-in for kernel32's GetTickCount64 under Mono: milliseconds since the machine started
   (CLOCK_BOOTTIME), or the value of UPTIME_MS when that is set. The watchdog's config maps
   kernel32.dll to this library with a dllmap. */
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

uint64_t GetTickCount64(void)
{
    const char *uptime = getenv("UPTIME_MS");
    if (uptime && *uptime)
        return strtoull(uptime, NULL, 10);
    struct timespec now;
    clock_gettime(CLOCK_BOOTTIME, &now);
    return (uint64_t)now.tv_sec * 1000 + now.tv_nsec / 1000000;
}
