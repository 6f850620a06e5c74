/*
 * Stand-in for the native sync engine gmsmapi32.dll, which cannot be had here:
 * it keeps the state the add-in reads back in a folder ($GMSMAPI_HOME, default
 * ~/.gmsmapi) and logs every engine and dialog call to gmsmapi.log there.
 *
 * One value per file, named "<prefix>.<id>[.<id>]": id bytes outside
 * [A-Za-z0-9_-] are written as %XX. Nothing is cached; every call reads the
 * files afresh.
 */
#define _POSIX_C_SOURCE 200809L
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
#define OWNER_RIGHTS 479 /* rights of the store's owner */
#define ENTRY_SEP '\x1e'
#define FIELD_SEP '\x1f'

static const char *nz(const char *s) { return s ? s : ""; }

static const char *env(const char *name)
{
    const char *v = getenv(name);
    return v && *v ? v : NULL;
}

/* Path of file `name` in the state folder, which is created if missing. */
static int dir_file(char *out, size_t n, const char *name)
{
    const char *home = env("GMSMAPI_HOME");
    int r = home ? snprintf(out, n, "%s", home)
                 : snprintf(out, n, "%s/.gmsmapi", env("HOME") ? env("HOME") : ".");
    if (r < 0 || (size_t)r >= n || (mkdir(out, 0755) != 0 && errno != EEXIST))
        return -1;
    int r2 = snprintf(out + r, n - (size_t)r, "/%s", name);
    return r2 < 0 || (size_t)r2 >= n - (size_t)r ? -1 : 0;
}

static void append_id(char *name, size_t *len, size_t cap, const char *id)
{
    for (const unsigned char *p = (const unsigned char *)id; *p && *len + 4 < cap; p++) {
        if ((*p >= 'a' && *p <= 'z') || (*p >= 'A' && *p <= 'Z') ||
            (*p >= '0' && *p <= '9') || *p == '_' || *p == '-')
            name[(*len)++] = (char)*p;
        else
            *len += (size_t)sprintf(name + *len, "%%%02X", *p);
    }
    name[*len] = '\0';
}

/* Path of the state file for prefix and ids (id2 may be NULL). */
static int state_path(char *out, size_t n, const char *prefix, const char *id1, const char *id2)
{
    char name[NAME_MAX];
    size_t len = (size_t)snprintf(name, sizeof name, "%s.", prefix);
    append_id(name, &len, sizeof name, nz(id1));
    if (id2) {
        name[len++] = '.';
        append_id(name, &len, sizeof name, id2);
    }
    return dir_file(out, n, name);
}

/* Whole file as a malloc'd string, or NULL when it does not exist. */
static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL;
    long len;
    if (!f)
        return NULL;
    if (fseek(f, 0, SEEK_END) == 0 && (len = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0 &&
        (buf = malloc((size_t)len + 1)) != NULL)
        buf[fread(buf, 1, (size_t)len, f)] = '\0';
    fclose(f);
    return buf;
}

/* Stored string for prefix and ids, or NULL when unset. */
static char *get_str(const char *prefix, const char *id1, const char *id2)
{
    char path[PATH_MAX];
    return state_path(path, sizeof path, prefix, id1, id2) == 0 ? read_file(path) : NULL;
}

static int get_int(const char *prefix, const char *id1, const char *id2, int def)
{
    char *s = get_str(prefix, id1, id2);
    int v = s && *s ? (int)strtol(s, NULL, 10) : def;
    free(s);
    return v;
}

static void set_str(const char *prefix, const char *id1, const char *id2, const char *value)
{
    char path[PATH_MAX];
    FILE *f = state_path(path, sizeof path, prefix, id1, id2) == 0 ? fopen(path, "wb") : NULL;
    if (!f)
        return;
    fputs(value, f);
    fclose(f);
}

static void set_int(const char *prefix, const char *id1, const char *id2, int value)
{
    char num[16];
    snprintf(num, sizeof num, "%d", value);
    set_str(prefix, id1, id2, num);
}

/* Copies at most size-1 bytes, always ending with '\0'. */
static void copy_out(char *buf, int size, const char *s)
{
    size_t n = strlen(s);
    if (!buf || size <= 0)
        return;
    if (n > (size_t)size - 1)
        n = (size_t)size - 1;
    memcpy(buf, s, n);
    buf[n] = '\0';
}

/* Appends one line to gmsmapi.log (one O_APPEND write) and echoes it on stderr. */
static void log_call(const char *fmt, ...)
{
    char path[PATH_MAX];
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(NULL, 0, fmt, ap);
    va_end(ap);
    char *line = n >= 0 ? malloc((size_t)n + 2) : NULL;
    if (!line)
        return;
    va_start(ap, fmt);
    vsnprintf(line, (size_t)n + 1, fmt, ap);
    va_end(ap);
    strcpy(line + n, "\n");
    int fd = dir_file(path, sizeof path, "gmsmapi.log") == 0
                 ? open(path, O_WRONLY | O_CREAT | O_APPEND, 0644) : -1;
    if (fd >= 0) {
        if (write(fd, line, (size_t)n + 1) < 0) { /* best effort */ }
        close(fd);
    }
    fputs(line, stderr);
    free(line);
}

/* ---- profile options ---- */

#define OPTION(Name, def)                                                           \
    EXPORT int Get##Name(const char *profile) { return get_int("opt" #Name, profile, NULL, def); } \
    EXPORT void Set##Name(const char *profile, int value)                           \
    {                                                                               \
        log_call("Set" #Name " %s %d", nz(profile), value);                         \
        set_int("opt" #Name, profile, NULL, value);                                 \
    }

OPTION(SyncOnStartup, 1)
OPTION(SyncOnSelect, 1)
OPTION(SyncBackground, 1)
OPTION(ShowProgress, 0)
OPTION(SyncMode, 0)
OPTION(ConflictMode, 0)

EXPORT void GetSyncBackgroundFreq(const char *profile, char *strBuff, int size)
{
    char *s = get_str("optSyncBackgroundFreq", profile, NULL);
    copy_out(strBuff, size, s ? s : "10");
    free(s);
}

EXPORT void SetSyncBackgroundFreq(const char *profile, const char *value)
{
    log_call("SetSyncBackgroundFreq %s %s", nz(profile), nz(value));
    set_str("optSyncBackgroundFreq", profile, NULL, nz(value));
}

/* ---- folder permissions ---- */

EXPORT void GetACLList(const char *storeID, const char *folderID, char *strBuff, int size)
{
    char *s = get_str("acl", storeID, nz(folderID));
    copy_out(strBuff, size, s ? s : "");
    free(s);
}

EXPORT void SetACLList(const char *storeID, const char *folderID, const char *access_list,
                       int include_sub_folder)
{
    log_call("SetACLList %s %s %s %d", nz(storeID), nz(folderID), nz(access_list), include_sub_folder);
    set_str("acl", storeID, nz(folderID), nz(access_list));
    set_int("aclsub", storeID, nz(folderID), include_sub_folder);
}

/* Access right of the user's entry in the folder's list; the owner's when absent. */
EXPORT int GetMyAccessRight(const char *storeID, const char *folderID)
{
    const char *user = env("GMSMAPI_USER") ? env("GMSMAPI_USER") : nz(getenv("USER"));
    size_t ulen = strlen(user);
    char *list = get_str("acl", storeID, nz(folderID));
    int rights = OWNER_RIGHTS;
    for (char *e = list; e && *e;) {
        char *end = strchr(e, ENTRY_SEP), *f = strchr(e, FIELD_SEP);
        if (!end)
            end = e + strlen(e);
        if (f && f < end && (size_t)(f - e) == ulen && memcmp(e, user, ulen) == 0) {
            rights = (int)strtol(f + 1, NULL, 10);
            break;
        }
        e = *end ? end + 1 : end;
    }
    free(list);
    return rights;
}

/* ---- synchronisation and dialogs ---- */

EXPORT int IsSynchronised(const char *storeID, const char *folderID)
{
    char path[PATH_MAX];
    return state_path(path, sizeof path, "sync", storeID, nz(folderID)) == 0 && access(path, F_OK) == 0;
}

EXPORT void OnFolderSelect(const char *storeID, const char *folderID)
{
    log_call("OnFolderSelect %s %s", nz(storeID), nz(folderID));
    set_str("sync", storeID, nz(folderID), "1");
}

EXPORT void SyncAB(const char *storeID) { log_call("SyncAB %s", nz(storeID)); }
EXPORT void GetDelegateAccounts(const char *storeID) { log_call("GetDelegateAccounts %s", nz(storeID)); }
EXPORT void AdvSettings(const char *storeID) { log_call("AdvSettings %s", nz(storeID)); }
EXPORT void ErrorLog(const char *storeID) { log_call("ErrorLog %s", nz(storeID)); }
EXPORT void AboutDialog(void) { log_call("AboutDialog"); }
EXPORT void SyncMail(void) { log_call("SyncMail"); }
EXPORT void SyncMailHeadersOnly(void) { log_call("SyncMailHeadersOnly"); }
EXPORT void SyncCollaboration(void) { log_call("SyncCollaboration"); }
EXPORT void cancelThreadGMS(void) { log_call("cancelThreadGMS"); }

/* ---- online state ---- */

static int is_online(const char *storeID)
{
    char path[PATH_MAX];
    return state_path(path, sizeof path, "init", storeID, NULL) == 0 && access(path, F_OK) == 0 &&
           dir_file(path, sizeof path, "offline") == 0 && access(path, F_OK) != 0;
}

EXPORT int IsIMAPOnLine(const char *storeID) { return is_online(storeID); }
EXPORT int IsCollabOnLine(const char *storeID) { return is_online(storeID); }

EXPORT void InitializeOffline(const char *storeID)
{
    log_call("InitializeOffline %s", nz(storeID));
    set_str("init", storeID, NULL, "1");
}

EXPORT void UninitializeOffline(void)
{
    char dir[PATH_MAX], path[PATH_MAX];
    log_call("UninitializeOffline");
    if (dir_file(dir, sizeof dir, "") != 0)
        return;
    DIR *d = opendir(dir);
    if (!d)
        return;
    for (struct dirent *e; (e = readdir(d)) != NULL;) {
        int r = snprintf(path, sizeof path, "%s%s", dir, e->d_name);
        if (strncmp(e->d_name, "init.", 5) == 0 && r > 0 && (size_t)r < sizeof path)
            unlink(path);
    }
    closedir(d);
}
