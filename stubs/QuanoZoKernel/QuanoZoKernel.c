/*
 * Stand-in for the native geometry kernel of the support-hanger logic (004_QuanoZo). The module
 * was mixed-mode C++/CLI; its native side (memory, the family and geometry models, profile
 * curves) had no source. This library keeps the models plainly in memory: a family model is a
 * list of members (axis and part number), of root points and of solids with their profile curves;
 * a profile curve is a closed polygon or a circle in a plane. The kernel's own model format is not
 * known: a family's model buffer is read here in a plain text form of this stand-in, one item a
 * line ("member x0 y0 z0 x1 y1 z1 partNo", "root x y z dx dy dz"). Only the functions that the
 * managed code reaches are here.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <stdio.h>

/* ---- memory ---- */
void *bga(uint64_t count, uint64_t size, int zero) { return zero ? calloc(count ? count : 1, size) : malloc((count * size) ? count * size : 1); }
void bgb(void *p, uint64_t count, uint64_t size) { (void)count; (void)size; free(p); }
void *new(uint64_t size, void *where) { (void)size; return where; } /* placement new */
void delete(void *p, uint64_t size) { (void)size; free(p); }
/* memcpy, memmove and fabs come from the C library this one links; the module's strings are 16-bit. */
uint64_t wcslen16(const uint16_t *s) { uint64_t n = 0; while (s[n]) n++; return n; }

/* ---- profile curves ---- */
enum { CURVE_LINE = 0, CURVE_ARC = 1, CURVE_CIRCLE = 2, CURVE_POLYLINE = 3 };
typedef struct {
    int32_t type;
    int32_t count;            /* corners of a polygon */
    double *xyz;              /* count * 3 */
    double center[3], normal[3], radius;
} ProfileCurve;

int32_t GetCurveType(ProfileCurve *c) { return c ? c->type : CURVE_LINE; }
int IsCircle(ProfileCurve *c) { return c && c->type == CURVE_CIRCLE; }

/* A rectangle: four corners whose opposite sides are equal and whose corners are right angles. */
int IsRectangle(ProfileCurve *c)
{
    if (!c || c->type == CURVE_CIRCLE || c->count != 4) return 0;
    for (int i = 0; i < 4; i++) {
        double *a = c->xyz + 3 * i, *b = c->xyz + 3 * ((i + 1) % 4), *d = c->xyz + 3 * ((i + 2) % 4);
        double u[3] = { b[0] - a[0], b[1] - a[1], b[2] - a[2] }, v[3] = { d[0] - b[0], d[1] - b[1], d[2] - b[2] };
        double dot = u[0] * v[0] + u[1] * v[1] + u[2] * v[2];
        double lu = sqrt(u[0] * u[0] + u[1] * u[1] + u[2] * u[2]), lv = sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
        if (lu == 0 || lv == 0 || fabs(dot) > 1e-6 * lu * lv) return 0;
    }
    return 1;
}

int32_t GetCorners(ProfileCurve *c, double *xyz, int32_t max)
{
    if (!c || c->type == CURVE_CIRCLE) return 0;
    int32_t n = c->count < max ? c->count : max;
    memcpy(xyz, c->xyz, sizeof(double) * 3 * (size_t)n);
    return n;
}

/* Centre and plane normal of the curve (a polygon's normal from Newell's method); the radius. */
double GetCircle(ProfileCurve *c, double *center, double *normal)
{
    if (!c) { memset(center, 0, 24); memset(normal, 0, 24); return 0; }
    if (c->type != CURVE_CIRCLE) {
        double n[3] = { 0, 0, 0 }, m[3] = { 0, 0, 0 };
        for (int i = 0; i < c->count; i++) {
            double *a = c->xyz + 3 * i, *b = c->xyz + 3 * ((i + 1) % c->count);
            n[0] += (a[1] - b[1]) * (a[2] + b[2]);
            n[1] += (a[2] - b[2]) * (a[0] + b[0]);
            n[2] += (a[0] - b[0]) * (a[1] + b[1]);
            for (int k = 0; k < 3; k++) m[k] += a[k] / c->count;
        }
        double l = sqrt(n[0] * n[0] + n[1] * n[1] + n[2] * n[2]);
        for (int k = 0; k < 3; k++) { normal[k] = l > 0 ? n[k] / l : 0; center[k] = m[k]; }
        return 0;
    }
    memcpy(center, c->center, 24);
    memcpy(normal, c->normal, 24);
    return c->radius;
}

static void DestroyCurve(ProfileCurve *c) { if (c) { free(c->xyz); c->xyz = NULL; c->count = 0; } }
void cte(ProfileCurve *c) { DestroyCurve(c); } /* ~CQmrProfileCurve */

/* ---- models ---- */
typedef struct { double start[3], end[3]; int32_t partNo; } Member;
typedef struct { int32_t id; ProfileCurve *profile; } Solid;
typedef struct { double pt[3], dir[3]; } Root;
typedef struct {
    Member *members; int32_t memberCount;
    Root *roots; int32_t rootCount;
    Solid *solids; int32_t solidCount;
} QmodelRfa;
typedef struct { QmodelRfa *family; } Qmodel;
typedef struct { void *items; int64_t count; } GmModel;

QmodelRfa *NewQmodelRfa(void) { return calloc(1, sizeof(QmodelRfa)); }
Qmodel *NewQmodel(void) { return calloc(1, sizeof(Qmodel)); }

/* Reads a family's model buffer (the stand-in's text form) into m, after what it held; the number of
   members, or -1 for a line that is neither a member nor a root. */
int32_t QmodelRfaLoad(QmodelRfa *m, const uint8_t *buf, int32_t len)
{
    if (!m) return -1;
    char *text = malloc((size_t)len + 1);
    memcpy(text, buf, (size_t)len);
    text[len] = 0;
    int32_t result = 0;
    for (char *line = strtok(text, "\n"); line; line = strtok(NULL, "\n")) {
        Member mb; Root rt;
        if (sscanf(line, "member %lf %lf %lf %lf %lf %lf %d", &mb.start[0], &mb.start[1], &mb.start[2],
                   &mb.end[0], &mb.end[1], &mb.end[2], &mb.partNo) == 7) {
            m->members = realloc(m->members, sizeof(Member) * (size_t)(m->memberCount + 1));
            m->members[m->memberCount++] = mb;
        } else if (sscanf(line, "root %lf %lf %lf %lf %lf %lf", &rt.pt[0], &rt.pt[1], &rt.pt[2], &rt.dir[0], &rt.dir[1], &rt.dir[2]) == 6) {
            m->roots = realloc(m->roots, sizeof(Root) * (size_t)(m->rootCount + 1));
            m->roots[m->rootCount++] = rt;
        } else if (strspn(line, " \t\r") != strlen(line)) {
            result = -1;
            break;
        }
    }
    free(text);
    return result < 0 ? -1 : m->memberCount;
}

int32_t QmodelRfaRootCount(QmodelRfa *m) { return m ? m->rootCount : 0; }

int QmodelRfaRoot(QmodelRfa *m, int32_t i, double *pt, double *dir)
{
    if (!m || i < 0 || i >= m->rootCount) return 0;
    memcpy(pt, m->roots[i].pt, 24);
    memcpy(dir, m->roots[i].dir, 24);
    return 1;
}

int32_t QmodelRfaMemberCount(QmodelRfa *m) { return m ? m->memberCount : 0; }

int32_t QmodelRfaMember(QmodelRfa *m, int32_t i, double *start, double *end)
{
    if (!m || i < 0 || i >= m->memberCount) return -1;
    memcpy(start, m->members[i].start, 24);
    memcpy(end, m->members[i].end, 24);
    return m->members[i].partNo;
}

ProfileCurve *QmodelRfaSolidProfile(QmodelRfa *m, int32_t solidId)
{
    for (int i = 0; m && i < m->solidCount; i++)
        if (m->solids[i].id == solidId) return m->solids[i].profile;
    return NULL;
}

/* Destructors: the contents go, the block itself is freed by delete. */
void cry(QmodelRfa *m)
{
    if (!m) return;
    for (int i = 0; i < m->solidCount; i++) { DestroyCurve(m->solids[i].profile); free(m->solids[i].profile); }
    free(m->solids); free(m->members); free(m->roots);
    m->solids = NULL; m->members = NULL; m->roots = NULL; m->solidCount = m->memberCount = m->rootCount = 0;
}
void crt(Qmodel *m) { if (m) m->family = NULL; }
void ctn(GmModel *m) { if (m) { free(m->items); m->items = NULL; m->count = 0; } }

/* The module's native state: nothing is kept between calls. */
void ModuleNativeCleanup(void) { }
