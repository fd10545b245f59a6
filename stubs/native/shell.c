/* Stand-in for shell32.dll and user32.dll off Windows. SHSetKnownFolderPath records the folder in
 * [KnownFolders] of settings.ini in the stand-in folder; SHChangeNotify has no shell to notify;
 * FindWindowEx finds no window, as there are no Win32 windows here. */
#include "winstubs.h"
#include <errno.h>
#include <stdio.h>

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

int SHSetKnownFolderPath(const GUID *id, uint32_t flags, void *token, const uint16_t *path)
{
    char key[40], *p = u8(path), *ini = stub_path("settings.ini");
    snprintf(key, sizeof key, "{%08X-%04X-%04X-%02X%02X-%02X%02X%02X%02X%02X%02X}", id->d1, id->d2, id->d3,
             id->d4[0], id->d4[1], id->d4[2], id->d4[3], id->d4[4], id->d4[5], id->d4[6], id->d4[7]);
    int ok = p && WritePrivateProfileString("KnownFolders", key, p, ini);
    free(p), free(ini);
    return ok ? 0 : (int)0x80004005;                                      /* S_OK, E_FAIL */
}

void SHChangeNotify(uint32_t event, uint32_t flags, void *item1, void *item2) {}

void *FindWindowEx(void *parent, void *after, const char *cls, const char *title)
{
    errno = 2;                                                            /* ERROR_FILE_NOT_FOUND */
    return NULL;
}
