/*
 * Stand-in for the native half of 020_FenroRia (the C++/CLI module's own native code and the SQLite
 * store it links), which can't be had. Built into libFenroRiaNative.so. It does the plain work the
 * managed half hands it: memory, the growable record arrays of parsed segments and families, and a
 * store that keeps inserted rows in memory until it is closed. The C++ library internals of the
 * broad phase (trees, maps, strings, regular expressions) are reduced to their simplest effect.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int32_t id; int32_t category; double v[8]; } SegmentRecord; /* start, end, width, height */
typedef struct { int32_t id; int32_t category; double v[6]; } FamilyRecord;  /* box min, box max */
typedef struct { char *first; char *last; char *end; } RecordArray;         /* NativeSegmentList, NativeFamilyList */
typedef struct { RecordArray segments; int64_t families_count; int64_t open; } Database; /* 40 bytes */

/* Memory. */
void *mxz(uint64_t count, uint64_t size, uint8_t zero) { return zero ? calloc(count ? count : 1, size) : malloc(count * size); }
void mya(void *ptr, uint64_t count, uint64_t size) { (void)count; (void)size; free(ptr); }
void delete(void *ptr, uint64_t size) { (void)size; free(ptr); }
void *fr_memmove(void *dest, const void *src, uint64_t size) { return memmove(dest, src, size); }

/* Record arrays. */
static void push(RecordArray *a, const void *rec, size_t size)
{
    if (a->last == a->end) {
        size_t n = (size_t)(a->last - a->first), cap = n ? 2 * n : 16 * size;
        char *p = realloc(a->first, cap);
        if (!p) return;
        a->first = p; a->last = p + n; a->end = p + cap;
    }
    memcpy(a->last, rec, size);
    a->last += size;
}

void SegmentListAdd(RecordArray *list, int32_t id, int32_t category, double sx, double sy, double sz,
                    double ex, double ey, double ez, double width, double height)
{
    SegmentRecord r = { id, category, { sx, sy, sz, ex, ey, ez, width, height } };
    push(list, &r, sizeof r);
}

void FamilyListAdd(RecordArray *list, int32_t id, int32_t category, double minX, double minY, double minZ,
                   double maxX, double maxY, double maxZ)
{
    FamilyRecord r = { id, category, { minX, minY, minZ, maxX, maxY, maxZ } };
    push(list, &r, sizeof r);
}

void SegmentListFree(RecordArray *list) { free(list->first); memset(list, 0, sizeof *list); }
void FamilyListFree(RecordArray *list) { free(list->first); memset(list, 0, sizeof *list); }

/* The store: segment rows are copied in; family rows are counted. */
int OpenDatabase(Database *db, const char *path)
{
    if (!db || !path) return 1;
    memset(db, 0, sizeof *db);
    db->open = 1;
    return 0;
}

void CloseDatabase(Database *db)
{
    if (!db || !db->open) return;
    free(db->segments.first);
    memset(db, 0, sizeof *db);
}

int InsertMEPSegments(Database *db, RecordArray *list)
{
    int n = 0;
    if (!db || !db->open) return 0;
    for (char *p = list->first; p < list->last; p += sizeof(SegmentRecord), n++) push(&db->segments, p, sizeof(SegmentRecord));
    return n;
}

int InsertMEPFamilies(Database *db, RecordArray *list)
{
    int n;
    if (!db || !db->open) return 0;
    n = (int)((list->last - list->first) / (long)sizeof(FamilyRecord));
    db->families_count += n;
    return n;
}

/* Trees, maps and vectors of the broad phase. */
typedef struct TreeNode { struct TreeNode *left, *parent, *right; char color, isnil; char pad[2]; uint32_t value; } TreeNode;
void nsc(void **head) { *head = NULL; }
void nyf(void **head) { *head = NULL; }
TreeNode *ntk(void *alloc) { TreeNode *n = calloc(1, sizeof *n); (void)alloc; if (n) { n->left = n->parent = n->right = n; n->isnil = 1; } return n; }
TreeNode *oab(void *alloc, const uint32_t *val) { TreeNode *n = calloc(1, sizeof *n); (void)alloc; if (n) n->value = *val; return n; }
void nwk(void *set, void *result, uint8_t leftish, const uint32_t *val, uint8_t nil) { (void)set; (void)leftish; (void)val; (void)nil; memset(result, 0, 16); }
void nvg(RecordArray *v) { free(v->first); memset(v, 0, sizeof *v); }
void nrn(RecordArray *v) { free(v->first); memset(v, 0, sizeof *v); }
void ocq(void *map, void **it, const int32_t *key) { (void)key; *it = *(void **)map; }
void ofk(void **it) { *it = NULL; }
void vok(void **node) { *node = NULL; }
void vtt(void **node) { *node = NULL; }
void *vpo(void *alloc) { (void)alloc; return calloc(1, 80); }
void *vqr(void *map, const void *key) { (void)key; return *(void **)map; }
void vtm(void *value) { memset(value, 0, 48); }
void vui(void *value, const void *source) { memcpy(value, source, 48); }
void vmj(void *clashDatabase) { memset(clashDatabase, 0, 48); }
int oss(const char *left, const char *right) { return strcmp(left, right); }

/* Strings and regular expressions. */
void vhg(void **buffer) { *buffer = NULL; }
int vhw(const int32_t *state, int32_t mask, int32_t value) { return (*state & mask) ? value : 0; }
uint8_t vjp(const char *first1, const char *last1, const char *first2, const void *pred) { (void)pred; return memcmp(first1, first2, (size_t)(last1 - first1)) == 0; }

/* Module start-up and shut-down: nothing native to start or stop here. */
void vwa(void *language, const char *message) { (void)language; fputs(message, stderr); }
void vvc(void) { }
uint8_t vuy(void) { return 0; }
uint8_t vuz(void) { return 0; }
void _cexit(void) { }
void _exit_callback(void) { }
void _app_exit_callback(void) { }
