/* Stand-in for Windows' ntdll.dll, which Linux lacks: RtlGetVersion alone, as MainWindow_Load
   calls it. It fills MajorVersion and MinorVersion from the running kernel's release (uname). */
#include <stdio.h>
#include <string.h>
#include <sys/utsname.h>

typedef struct {
    unsigned int OsVersionInfoSize, MajorVersion, MinorVersion, BuildNumber, PlatformId;
    char CSDVersion[128];
} OsVersionInfo;

unsigned int RtlGetVersion(OsVersionInfo *info)
{
    struct utsname name;
    memset(info, 0, sizeof *info);
    info->OsVersionInfoSize = sizeof *info;
    if (uname(&name) == 0)
        sscanf(name.release, "%u.%u.%u", &info->MajorVersion, &info->MinorVersion, &info->BuildNumber);
    return 0;
}
