/* Stand-in for the kernel32.dll/advapi32.dll calls with which 028 ValraNia protects its own process
 * (GetCurrentProcess, InitializeAcl, SetSecurityInfo), off Windows. An ACL without entries on the
 * own process is brought as near as Linux allows: the process is made not dumpable, so other
 * users' processes cannot trace it. */
#include "winstubs.h"
#include <sys/prctl.h>

typedef struct { uint8_t revision, sbz1; uint16_t size, count, sbz2; } acl_t;

intptr_t GetCurrentProcess(void)
{
    return -1;                                  /* the pseudo-handle of the calling process */
}

int InitializeAcl(acl_t *acl, int length, int revision)
{
    if (length < (int)sizeof(acl_t) || (revision != 2 && revision != 4)) return 0;
    memset(acl, 0, sizeof(acl_t));
    acl->revision = revision;
    acl->size = length;
    return 1;
}

uint32_t SetSecurityInfo(intptr_t handle, int type, uint32_t info, void *owner, void *group, acl_t *dacl, void *sacl)
{
    if (handle != -1 || type != 6) return 6;    /* ERROR_INVALID_HANDLE: only the own process */
    return prctl(PR_SET_DUMPABLE, 0) == 0 ? 0 : 5;
}
