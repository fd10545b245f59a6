/* Stand-in helpers shared by the Windows DLL stand-ins (see winstubs.h): the folder of the user's
 * lists ($WINSTUBS_DIR, default $HOME/.winstubs), list file reading/writing, UTF-8/UTF-16. */
#include "winstubs.h"
#include <stdio.h>
#include <sys/stat.h>
#include <unistd.h>

const char *stub_dir(void)
{
    static char dir[4096];
    const char *e = getenv("WINSTUBS_DIR"), *h = getenv("HOME");
    if (e && *e) snprintf(dir, sizeof dir, "%s", e);
    else snprintf(dir, sizeof dir, "%s/.winstubs", h && *h ? h : "/tmp");
    mkdir(dir, 0755);
    return dir;
}

char *stub_path(const char *name)
{
    const char *d = stub_dir();
    char *p = malloc(strlen(d) + strlen(name) + 2);
    sprintf(p, "%s/%s", d, name);
    return p;
}

char *slurp(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    rewind(f);
    char *s = n < 0 ? NULL : malloc(n + 1);
    if (s) s[fread(s, 1, n, f)] = 0;
    fclose(f);
    return s;
}

lines_t load(const char *name)
{
    lines_t l = {0, 0};
    char *p = stub_path(name), *s = slurp(p), *save = NULL;
    free(p);
    if (!s) return l;
    for (char *t = strtok_r(s, "\r\n", &save); t; t = strtok_r(NULL, "\r\n", &save)) {
        l.v = realloc(l.v, (l.n + 1) * sizeof(char *));
        l.v[l.n++] = strdup(t);
    }
    free(s);
    return l;
}

int save(const char *name, lines_t *l)
{
    char *p = stub_path(name);
    FILE *f = fopen(p, "w");
    free(p);
    if (!f) return 0;
    for (int i = 0; i < l->n; i++)
        if (l->v[i]) fprintf(f, "%s\n", l->v[i]);
    return fclose(f) == 0;
}

void drop(lines_t *l)
{
    for (int i = 0; i < l->n; i++) free(l->v[i]);
    free(l->v);
}

int fields(char *line, char **f, int nf)
{
    int n = 0;
    while (n < nf) {
        f[n++] = line;
        char *c = n < nf ? strchr(line, ':') : NULL;
        if (!c) break;
        *c = 0;
        line = c + 1;
    }
    for (int i = n; i < nf; i++) f[i] = "";
    return n;
}

char *u8(const uint16_t *w)
{
    if (!w) return NULL;
    size_t n = 0;
    while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *o = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 63); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 63); *o++ = 0x80 | (c & 63); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 63); *o++ = 0x80 | (c >> 6 & 63); *o++ = 0x80 | (c & 63); }
    }
    *o = 0;
    return s;
}

uint16_t *u16put(char **cur, const char *s)
{
    uint16_t *w = (uint16_t *)*cur, *o = w;
    const unsigned char *p = (const unsigned char *)(s ? s : "");
    while (*p) {
        uint32_t c = *p++;
        int k = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (k) c &= 0x3F >> k;
        while (k-- > 0 && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 63);
        if (c >= 0x10000) { c -= 0x10000; *o++ = 0xD800 | c >> 10; *o++ = 0xDC00 | (c & 0x3FF); }
        else *o++ = c;
    }
    *o++ = 0;
    *cur = (char *)o;
    return w;
}

char *u8put(char **cur, const char *s)
{
    char *d = strcpy(*cur, s ? s : "");
    *cur += strlen(d) + 1;
    return d;
}

int has_group(const char *groups, const char *g)
{
    size_t n = strlen(g);
    for (const char *p = groups; p && *p; p = strchr(p, ',') ? strchr(p, ',') + 1 : NULL)
        if (!strncasecmp(p, g, n) && (p[n] == ',' || p[n] == 0)) return 1;
    return 0;
}

int find_account(lines_t *l, const char *name, char **f)
{
    static __thread char *copy;
    for (int i = 0; name && i < l->n; i++) {
        if (!l->v[i] || l->v[i][0] == '#') continue;
        free(copy);
        copy = strdup(l->v[i]);
        fields(copy, f, 4);
        if (!strcasecmp(f[0], name)) return i;
    }
    return -1;
}

void *make_sid(char **cur, uint32_t rid)
{
    char host[256] = "";
    uint32_t h = 2166136261u;
    gethostname(host, sizeof host - 1);
    for (char *p = host; *p; p++) h = (h ^ (unsigned char)*p) * 16777619u;
    unsigned char *s = (unsigned char *)*cur;
    uint32_t sub[3] = {21, h, rid};
    s[0] = 1; s[1] = 3; memset(s + 2, 0, 5); s[7] = 5;        /* revision 1, 3 sub-authorities, NT authority */
    memcpy(s + 8, sub, sizeof sub);
    *cur += 20;
    return s;
}
