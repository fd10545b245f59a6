/* Stand-in for wtsapi32.dll (terminal sessions) and secur32.dll (LSA logon sessions) off Windows.
 * Both come from the sessions list in the stand-in folder (file "sessions", one session a line:
 * id:user:domain:state:station:client:logon). WTSLogoffSession removes the line,
 * WTSDisconnectSession sets its state to Disconnected, WTSSendMessageW appends to messages.log. */
#include "winstubs.h"
#include <arpa/inet.h>
#include <stdio.h>
#include <unistd.h>

typedef struct { int32_t SessionId; char *pWinStationName; int32_t State; } WTS_SESSION_INFO;
typedef struct { uint16_t Length, MaximumLength; uint16_t *Buffer; } LSA_UNICODE_STRING;
typedef struct { uint32_t LowPart, HighPart; } LUID;
typedef struct { uint32_t Size; LUID LogonId; LSA_UNICODE_STRING UserName, LogonDomain, AuthenticationPackage;
                 uint32_t LogonType, Session; void *Sid; uint64_t LogonTime;
                 LSA_UNICODE_STRING LogonServer, DnsDomainName, Upn; } SECURITY_LOGON_SESSION_DATA;

static const char *states[] = {"Active", "Connected", "ConnectQuery", "Shadow", "Disconnected",
                               "Idle", "Listen", "Reset", "Down", "Init"};
typedef struct { int line, id, state; char *f[7]; } sess;   /* f: id user domain state station client logon */

static int all(lines_t *l, sess **out)
{
    int n = 0;
    *l = load("sessions");
    *out = calloc(l->n + 1, sizeof(sess));
    for (int i = 0; i < l->n; i++) {
        if (l->v[i][0] == '#' || !l->v[i][0]) continue;
        sess *s = &(*out)[n++];
        fields(strdup(l->v[i]), s->f, 7);
        const char *st = strncasecmp(s->f[3], "WTS", 3) ? s->f[3] : s->f[3] + 3;
        s->line = i, s->id = atoi(s->f[0]), s->state = atoi(st);
        for (int k = 0; k < 10; k++) if (!strcasecmp(st, states[k])) s->state = k;
    }
    return n;
}

static void done(lines_t *l, sess *s, int n)
{
    for (int i = 0; i < n; i++) free(s[i].f[0]);
    free(s);
    drop(l);
}

static sess *find(sess *s, int n, int id)
{
    for (int i = 0; i < n; i++) if (s[i].id == id) return &s[i];
    return NULL;
}

void *WTSOpenServer(const char *name) { return strdup(name ? name : ""); }
void WTSCloseServer(void *h) { free(h); }
void WTSFreeMemory(void *p) { free(p); }

int WTSEnumerateSessions(void *h, int reserved, int version, WTS_SESSION_INFO **out, int *count)
{
    lines_t l; sess *s; int n = all(&l, &s);
    size_t size = n * sizeof(WTS_SESSION_INFO) + 1;
    for (int i = 0; i < n; i++) size += strlen(s[i].f[4]) + 1;
    WTS_SESSION_INFO *a = malloc(size);
    char *cur = (char *)(a + n);
    for (int i = 0; i < n; i++)
        a[i].SessionId = s[i].id, a[i].State = s[i].state, a[i].pWinStationName = u8put(&cur, s[i].f[4]);
    *out = a, *count = n;
    done(&l, s, n);
    return 1;
}

/* Strings are ANSI (the import has no CharSet); IdleTime and LogonTime are not supported, as on Windows. */
int WTSQuerySessionInformation(void *h, int id, int cls, void **buf, uint32_t *bytes)
{
    lines_t l; sess *all_s; int n = all(&l, &all_s);
    sess *s = find(all_s, n, id);
    char *str = NULL;
    int32_t num = 0, ok = s && cls <= 16;
    *buf = NULL, *bytes = 0;
    if (ok) switch (cls) {
        case 4: num = s->id; break;
        case 5: str = s->f[1]; break;
        case 6: str = s->f[4]; break;
        case 7: str = s->f[2]; break;
        case 8: num = s->state; break;
        case 10: str = s->f[5]; break;
        case 12: case 13: case 9: break;
        case 14: *bytes = 24, *buf = calloc(1, 24);
            if (inet_pton(AF_INET, s->f[5], (char *)*buf + 6) == 1) *(int32_t *)*buf = AF_INET;
            break;
        case 15: *bytes = 12, *buf = calloc(1, 12); break;
        case 16: num = strcasecmp(s->f[4], "Console") ? 2 : 0; break;
        default: str = ""; break;
    }
    if (ok && !*buf) {
        *bytes = str ? strlen(str) + 1 : 4;
        *buf = calloc(1, *bytes);
        if (str) strcpy(*buf, str); else memcpy(*buf, &num, 4);
    }
    done(&l, all_s, n);
    return ok;
}

static int change(int id, int logoff)
{
    lines_t l; sess *all_s; int n = all(&l, &all_s);
    sess *s = find(all_s, n, id);
    if (s) {
        char *f = s->f[0], line[4096];
        snprintf(line, sizeof line, "%s:%s:%s:Disconnected:%s:%s:%s", f, s->f[1], s->f[2], s->f[4], s->f[5], s->f[6]);
        free(l.v[s->line]);
        l.v[s->line] = logoff ? NULL : strdup(line);
    }
    int ok = s && save("sessions", &l);
    done(&l, all_s, n);
    return ok;
}

int WTSLogoffSession(intptr_t h, int id, int wait) { return change(id, 1); }
int WTSDisconnectSession(intptr_t h, int id, int wait) { return change(id, 0); }

int WTSSendMessageW(intptr_t h, int id, const char *title, int tlen, const char *msg, int mlen,
                    int style, int timeout, int *response, int wait)
{
    lines_t l; sess *s; int n = all(&l, &s), ok = find(s, n, id) != NULL;
    done(&l, s, n);
    char *p = stub_path("messages.log");
    FILE *f = ok ? fopen(p, "a") : NULL;
    free(p);
    if (!f) return 0;
    fprintf(f, "%d\t%s\t%s\n", id, title ? title : "", msg ? msg : "");
    fclose(f);
    *response = wait ? 1 : 32001;                  /* IDOK, or IDASYNC when not waiting */
    return 1;
}

/* LSA logon sessions: one per session with a user; LUID low part is 0x10000 + session id. */
uint32_t LsaEnumerateLogonSessions(uint64_t *count, LUID **list)
{
    lines_t l; sess *s; int n = all(&l, &s), k = 0;
    *list = malloc(n * sizeof(LUID) + 1);
    for (int i = 0; i < n; i++)
        if (*s[i].f[1]) (*list)[k].LowPart = 0x10000 + s[i].id, (*list)[k++].HighPart = 0;
    *count = k;
    done(&l, s, n);
    return 0;
}

static void lsa_str(LSA_UNICODE_STRING *u, char **cur, const char *s)
{
    u->Buffer = u16put(cur, s);
    u->Length = (char *)*cur - (char *)u->Buffer - 2, u->MaximumLength = u->Length + 2;
}

uint32_t LsaGetLogonSessionData(LUID *luid, SECURITY_LOGON_SESSION_DATA **out)
{
    char host[256] = "", *f[4];
    gethostname(host, sizeof host - 1);
    lines_t l; sess *all_s; int n = all(&l, &all_s);
    sess *s = luid->HighPart ? NULL : find(all_s, n, luid->LowPart - 0x10000);
    if (!s || !*s->f[1]) { done(&l, all_s, n); *out = NULL; return 0xC000005F; } /* STATUS_NO_SUCH_LOGON_SESSION */
    lines_t acc = load("accounts");
    int a = find_account(&acc, s->f[1], f);
    drop(&acc);
    SECURITY_LOGON_SESSION_DATA *d = calloc(1, sizeof *d + 2 * (strlen(s->f[1]) + strlen(s->f[2]) + strlen(host) + 16) + 32);
    char *cur = (char *)(d + 1);
    d->Size = sizeof *d, d->LogonId = *luid, d->Session = s->id;
    d->LogonType = strcasecmp(s->f[4], "Console") ? 10 : 2;      /* RemoteInteractive, Interactive */
    d->LogonTime = (uint64_t)(atoll(s->f[6]) + 11644473600LL) * 10000000ULL;
    lsa_str(&d->UserName, &cur, s->f[1]);
    lsa_str(&d->LogonDomain, &cur, s->f[2]);
    lsa_str(&d->AuthenticationPackage, &cur, "Negotiate");
    lsa_str(&d->LogonServer, &cur, host);
    lsa_str(&d->DnsDomainName, &cur, "");
    lsa_str(&d->Upn, &cur, "");
    cur += (8 - ((uintptr_t)cur & 7)) & 7;
    d->Sid = make_sid(&cur, a >= 0 ? 1000 + a : 2000 + s->id);
    *out = d;
    done(&l, all_s, n);
    return 0;
}

uint32_t LsaFreeReturnBuffer(void *p) { free(p); return 0; }
