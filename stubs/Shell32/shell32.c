/* Stand-in for the Windows shell's shell32.dll, which dalbeLix's "Thuộc tính tệp" asks for the
   Properties dialog of the open file (frm_Main.ShowFileProperties). Mono loads it from beside the
   exe as libshell32.so (dalbeLix.csproj builds it with gcc). ShellExecuteEx shows nothing; like the
   shell's, it fails for a file that is not there. */
#include <unistd.h>

typedef struct
{
    int cbSize;
    unsigned int fMask;
    void *hwnd;
    const char *lpVerb;
    const char *lpFile;
} SHELLEXECUTEINFO;

int ShellExecuteEx(SHELLEXECUTEINFO *info)
{
    return info->lpFile != 0 && access(info->lpFile, F_OK) == 0;
}
