/* Stand-in for netapi32.dll (local accounts), advapi32.dll LogonUser, userenv.dll
 * GetUserProfileDirectory and the product's WindowVersionDll.dll off Windows. Accounts come from
 * the accounts list in the stand-in folder (file "accounts", one account a line:
 * name:password:groups:comment, groups comma-separated); the Net* calls change it. Profiles are
 * folders profiles/<name> there. GetWindowVersion answers [Windows] Version of settings.ini. */
#include "winstubs.h"
#include <fcntl.h>
#include <stdio.h>
#include <sys/stat.h>
#include <unistd.h>

typedef uint16_t wchar;
typedef struct { wchar *name, *password; uint32_t password_age, priv; wchar *home_dir, *comment;
                 uint32_t flags; wchar *script_path; } USER_INFO_1;
typedef struct { wchar *name, *password; uint32_t password_age, priv; wchar *home_dir, *comment;
                 uint32_t flags; wchar *script_path; uint32_t auth_flags; wchar *full_name, *usr_comment,
                 *parms, *workstations; uint32_t last_logon, last_logoff, acct_expires, max_storage,
                 units_per_week; void *logon_hours; uint32_t bad_pw_count, num_logons; wchar *logon_server;
                 uint32_t country_code, code_page; void *user_sid; uint32_t primary_group_id;
                 wchar *profile, *home_dir_drive; uint32_t password_expired; } USER_INFO_4;

enum { OK = 0, ACCESS_DENIED = 5, INVALID_PASSWORD = 86, INVALID_PARAMETER = 87, INVALID_LEVEL = 124,
       MEMBER_IN_ALIAS = 1378, NO_SUCH_MEMBER = 1387, USER_NOT_FOUND = 2221, USER_EXISTS = 2224 };

static int bad(const char *s) { return !s || strpbrk(s, ":\n\r") != NULL; }
static uint32_t priv(const char *groups) { return has_group(groups, "Administrators") ? 2 : has_group(groups, "Guests") ? 0 : 1; }

/* Applies a change to the list: line i replaced by text (NULL removes it, i == n appends). */
static uint32_t put_line(lines_t *l, int i, char *text)
{
    if (i == l->n) l->v = realloc(l->v, ++l->n * sizeof(char *)), l->v[i] = NULL;
    free(l->v[i]);
    l->v[i] = text;
    uint32_t r = save("accounts", l) ? OK : ACCESS_DENIED;
    drop(l);
    return r;
}

static char *line_of(const char *name, const char *pass, const char *groups, const char *comment)
{
    char *s = malloc(strlen(name) + strlen(pass) + strlen(groups) + strlen(comment) + 4);
    sprintf(s, "%s:%s:%s:%s", name, pass, groups, comment);
    return s;
}

uint32_t NetApiBufferFree(void *p) { free(p); return OK; }

/* One buffer: the records, then their strings (UTF-16). */
uint32_t NetUserEnum(const wchar *server, int level, int filter, USER_INFO_1 **buf, int max, int *read, int *total, int *resume)
{
    char *f[4];
    int n = 0;
    size_t size = 1;
    lines_t l = load("accounts");
    if (level != 1) { drop(&l); return INVALID_LEVEL; }
    for (int i = 0; i < l.n; i++) if (l.v[i][0] != '#') n++, size += sizeof(USER_INFO_1) + 2 * strlen(l.v[i]) + 4;
    USER_INFO_1 *a = calloc(1, size);
    char *cur = (char *)(a + n);
    n = 0;
    for (int i = 0; i < l.n; i++) {
        if (l.v[i][0] == '#' || !fields(l.v[i], f, 4)) continue;
        a[n].name = u16put(&cur, f[0]), a[n].comment = u16put(&cur, f[3]);   /* passwords are never returned */
        a[n].priv = priv(f[2]), a[n++].flags = 0x201;                       /* UF_SCRIPT | UF_NORMAL_ACCOUNT */
    }
    *buf = a, *read = *total = n, *resume = 0;
    drop(&l);
    return OK;
}

uint32_t NetUserAdd(const wchar *server, int level, USER_INFO_1 *ui, int *err)
{
    char *f[4], *name = u8(ui->name), *pass = u8(ui->password), *comment = u8(ui->comment);
    lines_t l = load("accounts");
    uint32_t r = level != 1 ? INVALID_LEVEL : bad(name) || !*name ? INVALID_PARAMETER : bad(pass) ? INVALID_PASSWORD
               : find_account(&l, name, f) >= 0 ? USER_EXISTS : OK;
    *err = r == INVALID_PARAMETER ? 1 : r == INVALID_PASSWORD ? 3 : 0;                /* USER_NAME/PASSWORD_PARMNUM */
    if (r == OK) r = put_line(&l, l.n, line_of(name, pass, "Users", comment ? comment : ""));
    else drop(&l);
    free(name), free(pass), free(comment);
    return r;
}

uint32_t NetUserDel(const wchar *server, const wchar *user)
{
    char *f[4], *name = u8(user);
    lines_t l = load("accounts");
    int i = find_account(&l, name, f);
    free(name);
    if (i < 0) { drop(&l); return USER_NOT_FOUND; }
    return put_line(&l, i, NULL);
}

uint32_t NetUserChangePassword(const wchar *domain, const wchar *user, const wchar *old, const wchar *new_)
{
    char *f[4], *name = u8(user), *o = u8(old), *nw = u8(new_);
    lines_t l = load("accounts");
    int i = find_account(&l, name, f);
    uint32_t r = i < 0 ? USER_NOT_FOUND : !o || strcmp(o, f[1]) || bad(nw) ? INVALID_PASSWORD : OK;
    if (r == OK) r = put_line(&l, i, line_of(f[0], nw, f[2], f[3]));
    else drop(&l);
    free(name), free(o), free(nw);
    return r;
}

/* Level 1 renames the account and sets its password and comment (a NULL field keeps the old value). */
uint32_t NetUserSetInfo(const wchar *server, const wchar *user, int level, USER_INFO_1 *ui, int *err)
{
    char *f[4], *g[4], *name = u8(user), *nn = u8(ui->name), *pass = u8(ui->password), *comment = u8(ui->comment);
    lines_t l = load("accounts");
    int i = find_account(&l, name, f);
    uint32_t r = level != 1 ? INVALID_LEVEL : i < 0 ? USER_NOT_FOUND : bad(nn ? nn : "") || bad(pass ? pass : "")
               ? INVALID_PARAMETER : OK;
    char *line = r == OK ? line_of(nn && *nn ? nn : f[0], pass ? pass : f[1], f[2], comment ? comment : f[3]) : NULL;
    if (r == OK && nn && *nn && strcasecmp(nn, name) && find_account(&l, nn, g) >= 0) r = USER_EXISTS;
    if (r == OK) r = put_line(&l, i, line);
    else drop(&l), free(line);
    free(name), free(nn), free(pass), free(comment);
    return r;
}

/* Level 3 members are "name" or "DOMAIN\name"; the group is added to each account's groups. */
uint32_t NetLocalGroupAddMembers(const wchar *server, const wchar *group, int level, wchar **members, int total)
{
    char *f[4], *g = u8(group);
    uint32_t r = level != 3 ? INVALID_LEVEL : bad(g) || strchr(g, ',') ? INVALID_PARAMETER : OK;
    for (int m = 0; r == OK && m < total; m++) {
        char *name = u8(members[m]), *bs = strrchr(name, '\\');
        lines_t l = load("accounts");
        int i = find_account(&l, bs ? bs + 1 : name, f);
        r = i < 0 ? NO_SUCH_MEMBER : has_group(f[2], g) ? MEMBER_IN_ALIAS : OK;
        if (r == OK) {
            char *groups = malloc(strlen(f[2]) + strlen(g) + 2);
            sprintf(groups, *f[2] ? "%s,%s" : "%s%s", f[2], g);
            r = put_line(&l, i, line_of(f[0], f[1], groups, f[3]));
            free(groups);
        } else drop(&l);
        free(name);
    }
    free(g);
    return r;
}

static char *profile(const char *name)
{
    char *p = stub_path("profiles"), *d = malloc(strlen(p) + strlen(name) + 2);
    mkdir(p, 0755);
    sprintf(d, "%s/%s", p, name);
    free(p);
    return d;
}

/* Levels 0, 1 and 4 share their leading fields, so one USER_INFO_4 serves all three. */
uint32_t NetUserGetInfo(const wchar *server, const wchar *user, int level, USER_INFO_4 **buf)
{
    char *f[4], *name = u8(user), *cur;
    lines_t l = load("accounts");
    int i = find_account(&l, name, f);
    uint32_t r = level != 0 && level != 1 && level != 4 ? INVALID_LEVEL : i < 0 ? USER_NOT_FOUND : OK;
    free(name);
    *buf = NULL;
    if (r != OK) { drop(&l); return r; }
    char *dir = profile(f[0]);
    USER_INFO_4 *u = calloc(1, sizeof *u + 2 * (strlen(f[0]) + strlen(f[3]) + strlen(dir)) + 32);
    cur = (char *)(u + 1);
    u->name = u16put(&cur, f[0]), u->comment = u16put(&cur, f[3]), u->profile = u16put(&cur, dir);
    u->priv = priv(f[2]), u->flags = 0x201, u->primary_group_id = 513, u->units_per_week = 168;
    u->acct_expires = u->max_storage = 0xFFFFFFFF;                   /* TIMEQ_FOREVER, USER_MAXSTORAGE_UNLIMITED */
    cur += (8 - ((uintptr_t)cur & 7)) & 7;
    u->user_sid = make_sid(&cur, 1000 + i);
    *buf = u;
    free(dir);
    drop(&l);
    return OK;
}

uint32_t NetUserGetLocalGroups(const wchar *server, const wchar *user, int level, int flags, wchar ***buf, int max, int *read, int *total)
{
    char *f[4], *name = u8(user), *save = NULL;
    lines_t l = load("accounts");
    int i = find_account(&l, name, f), n = 0;
    free(name);
    *read = *total = 0, *buf = NULL;
    if (level != 0 || i < 0) { drop(&l); return level != 0 ? INVALID_LEVEL : USER_NOT_FOUND; }
    char *groups = strdup(f[2]);
    wchar **a = calloc(1, (strlen(groups) / 2 + 2) * sizeof(wchar *) + 2 * strlen(groups) + 64);
    for (char *t = strtok_r(groups, ",", &save); t; t = strtok_r(NULL, ",", &save)) n++;
    char *cur = (char *)(a + n);
    strcpy(groups, f[2]);
    n = 0;
    for (char *t = strtok_r(groups, ",", &save); t; t = strtok_r(NULL, ",", &save)) a[n++] = u16put(&cur, t);
    *buf = a, *read = *total = n;
    free(groups);
    drop(&l);
    return OK;
}

/* The token is an open handle on the account's profile folder (created here when missing). */
int LogonUser(const char *user, const char *domain, const char *password, int type, int provider, intptr_t *token)
{
    char *f[4];
    lines_t l = load("accounts");
    int ok = find_account(&l, user, f) >= 0 && password && !strcmp(password, f[1]);
    if (ok) {
        char *dir = profile(f[0]);
        mkdir(dir, 0755);
        *token = open(dir, O_RDONLY | O_DIRECTORY);
        ok = *token >= 0;
        free(dir);
    }
    drop(&l);
    return ok;
}

int GetUserProfileDirectory(intptr_t token, char *dir, int *size)
{
    char link[64], path[4096];
    snprintf(link, sizeof link, "/proc/self/fd/%d", (int)token);
    ssize_t n = readlink(link, path, sizeof path - 1);
    if (n < 0) return 0;
    path[n] = 0;
    int fits = dir && *size > n;
    if (fits) strcpy(dir, path);
    *size = n + 1;
    return fits;
}

/* WindowVersionDll.dll: the product's helper. */
int GetWindowVersion(void)
{
    char *p = stub_path("settings.ini");
    int v = GetPrivateProfileInt("Windows", "Version", 0, p);
    free(p);
    return v;
}

int IsAdministrator(const char *account)
{
    char *f[4];
    lines_t l = load("accounts");
    int r = find_account(&l, account, f) >= 0 && has_group(f[2], "Administrators");
    drop(&l);
    return r;
}

/* Names of WellKnownSidType values; the Administrator/Guest accounts are the first accounts of
 * the list in the Administrators/Guests group. */
int GetWinWellKnownName(int type, char *buf, int length)
{
    static const struct { int type; const char *name; } known[] = {
        {1, "Everyone"}, {22, "SYSTEM"}, {23, "LOCAL SERVICE"}, {24, "NETWORK SERVICE"}, {26, "Administrators"},
        {27, "Users"}, {28, "Guests"}, {36, "Remote Desktop Users"}, {38, "Administrators"}, {39, "Guests"}};
    const char *name = NULL;
    char *f[4];
    lines_t l = load("accounts");
    for (size_t k = 0; k < sizeof known / sizeof *known; k++) if (known[k].type == type) name = known[k].name;
    if (name && type >= 38) {
        const char *group = name;
        name = NULL;
        for (int i = 0; i < l.n && !name; i++)
            if (l.v[i][0] != '#' && fields(l.v[i], f, 4) && has_group(f[2], group)) name = f[0];
    }
    int ok = name && length > (int)strlen(name);
    if (ok) strcpy(buf, name);
    drop(&l);
    return ok;
}
