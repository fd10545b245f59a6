/* Shared helpers of the Windows stand-ins (libwinstubs.so), used only off Windows through the
 * dllmap in dllmap.config. Strings: ANSI imports arrive as UTF-8 (Mono's ANSI off Windows),
 * wide ones (LPWStr, CharSet.Unicode) as UTF-16. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **v; int n; } lines_t;

#pragma GCC visibility push(hidden)     /* helpers stay private to the library */

const char *stub_dir(void);                 /* $WINSTUBS_DIR, else $HOME/.winstubs */
char *stub_path(const char *name);          /* malloc'd stub_dir()/name */
char *slurp(const char *path);              /* whole file, NUL-terminated, or NULL */
lines_t load(const char *name);             /* lines of a list file in stub_dir() */
int save(const char *name, lines_t *l);     /* writes the non-NULL lines back; 1 on success */
void drop(lines_t *l);
int fields(char *line, char **f, int nf);   /* splits on ':' in place, the last field takes the rest */
char *u8(const uint16_t *w);                /* malloc'd UTF-8 copy of a UTF-16 string */
uint16_t *u16put(char **cur, const char *s);/* UTF-16 copy at *cur (2*strlen+2 bytes), advances *cur */
char *u8put(char **cur, const char *s);     /* UTF-8 copy at *cur, advances *cur */
int has_group(const char *groups, const char *g); /* g in the comma-separated list */
int find_account(lines_t *l, const char *name, char **f); /* line index or -1; f gets 4 fields */
void *make_sid(char **cur, uint32_t rid);   /* S-1-5-21-<host hash>-<rid> at *cur (20 bytes) */
#pragma GCC visibility pop

int GetPrivateProfileString(const char *sec, const char *key, const char *def, char *out, int size, const char *file);
long WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *file);
int GetPrivateProfileInt(const char *sec, const char *key, int def, const char *file);
