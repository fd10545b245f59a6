/* Stand-in for kernel32.dll off Windows: the private-profile (INI) functions really read and write
 * the file given; QueryDosDevice reads DOS device names from [DosDevices] of settings.ini in the
 * stand-in folder; CreateFile opens a file ("\\.\NAME" devices are files in
 * devices/ there); CloseHandle closes what CreateFile/LogonUser returned. */
#include "winstubs.h"
#include <ctype.h>
#include <fcntl.h>
#include <stdio.h>
#include <sys/stat.h>
#include <unistd.h>

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* Copies s into out (size chars with the NUL), cutting at a UTF-8 character start; returns length. */
static int put(char *out, int size, const char *s)
{
    int n = strlen(s);
    if (n > size - 1) for (n = size - 1; n > 0 && (s[n] & 0xC0) == 0x80; n--);
    memcpy(out, s, n);
    out[n] = 0;
    return n;
}

/* Section NULL lists the sections, key NULL the keys of the section (NUL-separated, double NUL). */
int GetPrivateProfileString(const char *sec, const char *key, const char *def, char *out, int size, const char *file)
{
    if (!out || size <= 0) return 0;
    char *text = slurp(file), *save = NULL, *v = NULL;
    int in = 0, n = 0, list = !sec || !key;
    out[0] = 0;
    for (char *t = text ? strtok_r(text, "\n", &save) : NULL; t && !v; t = strtok_r(NULL, "\n", &save)) {
        char *l = trim(t), *eq = strchr(l, '='), *name = NULL;
        if (!strncmp(l, "\xEF\xBB\xBF", 3)) l += 3;
        if (*l == '[' && strchr(l, ']')) {
            *strchr(l, ']') = 0;
            in = sec && !strcasecmp(trim(l + 1), sec);
            if (!sec) name = trim(l + 1);
        } else if (in && eq) {
            *eq = 0;
            if (!key) name = trim(l);
            else if (!strcasecmp(trim(l), key)) v = trim(eq + 1);
        }
        if (name && list && n < size - 1) n += put(out + n, size - 1 - n, name) + 1;
    }
    if (list) out[n] = 0;
    else {
        if (!v) v = (char *)(def ? def : "");
        else if (strlen(v) > 1 && (*v == '"' || *v == '\'') && v[strlen(v) - 1] == *v) v[strlen(v) - 1] = 0, v++;
        n = put(out, size, v);
    }
    free(text);
    return n;
}

int GetPrivateProfileInt(const char *sec, const char *key, int def, const char *file)
{
    char buf[64];
    if (!GetPrivateProfileString(sec, key, "", buf, sizeof buf, file)) return def;
    long v = strtol(buf, NULL, 10);
    return v < 0 ? 0 : (int)v;
}

/* key NULL removes the section, val NULL the key; the file is created when missing. */
long WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *file)
{
    if (!sec) return 0;
    char *text = slurp(file), *save = NULL;
    size_t cap = (text ? strlen(text) : 0) + strlen(sec) + (key ? strlen(key) : 0) + (val ? strlen(val) : 0) + 16;
    char *o = malloc(cap), *w = o;
    int in = 0, done = !key || !val ? 1 : 0, seen = 0;
    for (char *t = text ? strtok_r(text, "\n", &save) : NULL; t; t = strtok_r(NULL, "\n", &save)) {
        char *line = strdup(t), *l = trim(t), *eq = strchr(l, '=');
        if (*l == '[' && strchr(l, ']')) {
            if (in && !done) w += sprintf(w, "%s=%s\n", key, val), done = 1;
            *strchr(l, ']') = 0;
            in = !strcasecmp(trim(l + 1), sec);
            seen |= in;
        } else if (in && eq) {
            *eq = 0;
            if (key && !strcasecmp(trim(l), key)) {
                if (val && !done) w += sprintf(w, "%s=%s\n", key, val), done = 1;
                free(line);
                continue;
            }
        }
        if (!(in && !key)) w += sprintf(w, "%s\n", line);
        free(line);
    }
    if (!done) w += sprintf(w, seen ? "%s=%s\n" : "[%s]\n%s=%s\n", seen ? key : sec, seen ? val : key, val);
    free(text);
    FILE *f = fopen(file, "w");
    int ok = f && fwrite(o, 1, w - o, f) == (size_t)(w - o);
    if (f) ok &= fclose(f) == 0;
    free(o);
    return ok;
}

/* Name NULL lists all names; the result is a NUL-separated list ending in two NULs. */
int QueryDosDevice(const char *name, char *out, unsigned max)
{
    char *ini = stub_path("settings.ini");
    int n = GetPrivateProfileString("DosDevices", name, "", out, max, ini);
    free(ini);
    if (n && name && (unsigned)n + 1 < max) out[n + 1] = 0;
    return !n ? 0 : name ? n + 2 : n + 1;
}

intptr_t CreateFile(const uint16_t *name, uint32_t access, uint32_t share, void *sa, uint32_t disp, uint32_t attr, void *tmpl)
{
    char *s = u8(name), *p = s;
    if (!strncmp(s, "\\\\.\\", 4)) {
        for (p += 4; *p == '\\'; p++);
        char *d = stub_path("devices");
        mkdir(d, 0755);
        free(d);
        d = malloc(strlen(p) + 9);
        sprintf(d, "devices/%s", p);
        p = stub_path(d);
        free(d);
    } else p = strdup(s);
    int acc = (access & 0x80000000u) && (access & 0x40000000u) ? O_RDWR : access & 0x40000000u ? O_WRONLY : O_RDONLY;
    static const int how[] = {0, O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC};
    int fd = open(p, acc | how[disp < 6 ? disp : 0], 0644);
    free(s);
    free(p);
    return fd;
}

int CloseHandle(intptr_t h)
{
    return close((int)h) == 0;
}
