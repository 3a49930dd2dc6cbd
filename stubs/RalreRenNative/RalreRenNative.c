/*
 * Stand-in for the native half of the clash and clearance engine (017_RalreRen). The engine was a
 * mixed-mode C++/CLI module; its native functions (memory, element and pair containers, the broad
 * phase and the narrow phase of the clash test) had no source. This library does their work plainly:
 * an element keeps the boxes of its solids and its straight runs (a segment with a round or
 * rectangular section), the broad phase sweeps and prunes over the element boxes along x, and the
 * narrow phase measures how far two elements' solids overlap or lie apart.
 * Only the functions that the managed code reaches are here.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>

/* ---- memory ---- */
void *new(uint64_t size) { return malloc(size ? size : 1); }
void delete(void *p, uint64_t size) { (void)size; free(p); }

/* ---- geometry of an element: the boxes of its solids and its straight runs ---- */
/* A run goes from a to b; its section spans w either side along x and h along y (x, y and the
   run's direction square to each other), or is a circle of radius w when round. */
typedef struct { double min[3], max[3]; int32_t run, round; double a[3], b[3], x[3], y[3], w, h; } Box;
typedef struct { Box *boxes; int32_t count, cap; } ClashPrimitives;

ClashPrimitives *CreateClashPrimitives(void) { return calloc(1, sizeof(ClashPrimitives)); }

void ClashPrimitivesAddBox(ClashPrimitives *p, double x0, double y0, double z0, double x1, double y1, double z1)
{
    if (p->count == p->cap) {
        p->cap = p->cap ? p->cap * 2 : 4;
        p->boxes = realloc(p->boxes, sizeof(Box) * (size_t)p->cap);
    }
    Box *b = &p->boxes[p->count++];
    b->min[0] = x0; b->min[1] = y0; b->min[2] = z0;
    b->max[0] = x1; b->max[1] = y1; b->max[2] = z1;
    b->run = 0;
}

static void Cross(const double *u, const double *v, double *r)
{
    r[0] = u[1] * v[2] - u[2] * v[1]; r[1] = u[2] * v[0] - u[0] * v[2]; r[2] = u[0] * v[1] - u[1] * v[0];
}
static double Dot(const double *u, const double *v) { return u[0] * v[0] + u[1] * v[1] + u[2] * v[2]; }
static void Normalize(double *u) { double l = sqrt(Dot(u, u)); if (l > 0) for (int k = 0; k < 3; k++) u[k] /= l; }

/* A straight run: its box takes in its section at both ends. */
void ClashPrimitivesAddRun(ClashPrimitives *p, double x0, double y0, double z0, double x1, double y1, double z1,
    double wx, double wy, double wz, double w, double h, int32_t round)
{
    ClashPrimitivesAddBox(p, 0, 0, 0, 0, 0, 0);
    Box *r = &p->boxes[p->count - 1];
    double a[3] = { x0, y0, z0 }, b[3] = { x1, y1, z1 }, u[3] = { x1 - x0, y1 - y0, z1 - z0 };
    Normalize(u);
    r->run = 1; r->round = round; r->w = w; r->h = round ? w : h;
    r->x[0] = wx; r->x[1] = wy; r->x[2] = wz;
    Normalize(r->x);
    Cross(u, r->x, r->y);
    for (int k = 0; k < 3; k++) {
        double e = round ? w * sqrt(fmax(0, 1 - u[k] * u[k])) : fabs(r->x[k]) * w + fabs(r->y[k]) * h;
        r->a[k] = a[k]; r->b[k] = b[k];
        r->min[k] = fmin(a[k], b[k]) - e; r->max[k] = fmax(a[k], b[k]) + e;
    }
}

int32_t ClashPrimitivesCount(ClashPrimitives *p) { return p ? p->count : 0; }

static void DestroyPrimitives(ClashPrimitives *p) { if (p) { free(p->boxes); free(p); } }

/* ---- elements and pairs ---- */
typedef struct {
    ClashPrimitives *prims;
    Box box;          /* union of the primitives' boxes */
    int32_t index;    /* the managed side's number for the element */
    int32_t group;    /* 1: selection A, 2: selection B, 3: both */
} ClashElement;

typedef struct { ClashElement *a, *b; int32_t type; double distance; } ClashPair; /* type 0 none, 1 hard, 2 soft */

typedef struct { void **items; int64_t size, cap; } Vector; /* 24 bytes, as the containers the module allocates */

static void VectorPush(Vector *v, void *item)
{
    if (v->size == v->cap) {
        v->cap = v->cap ? v->cap * 2 : 16;
        v->items = realloc(v->items, sizeof(void *) * (size_t)v->cap);
    }
    v->items[v->size++] = item;
}

void *ConstructElementContainer(Vector *v) { memset(v, 0, sizeof *v); return v; }
void *ConstructClashPairContainer(Vector *v) { memset(v, 0, sizeof *v); return v; }

typedef struct { Vector *elements; Vector *pairs; } BroadPhase; /* lives in the module's 152 bytes */

void *ConstructBroadPhaseInterface(BroadPhase *bp, Vector *elements, Vector *pairs)
{
    bp->elements = elements;
    bp->pairs = pairs;
    return bp;
}

void DestroyClashPairContainer(Vector *v)
{
    for (int64_t i = 0; i < v->size; i++) free(v->items[i]);
    free(v->items);
    memset(v, 0, sizeof *v);
}

void DestroyElementContainer(Vector *v)
{
    for (int64_t i = 0; i < v->size; i++) {
        ClashElement *e = v->items[i];
        DestroyPrimitives(e->prims);
        free(e);
    }
    free(v->items);
    memset(v, 0, sizeof *v);
}

ClashElement *ElementContainerAdd(Vector *v, int32_t index, int32_t group, ClashPrimitives *prims)
{
    ClashElement *e = calloc(1, sizeof *e);
    e->prims = prims;
    e->index = index;
    e->group = group;
    for (int k = 0; k < 3; k++) { e->box.min[k] = INFINITY; e->box.max[k] = -INFINITY; }
    for (int32_t i = 0; prims && i < prims->count; i++)
        for (int k = 0; k < 3; k++) {
            if (prims->boxes[i].min[k] < e->box.min[k]) e->box.min[k] = prims->boxes[i].min[k];
            if (prims->boxes[i].max[k] > e->box.max[k]) e->box.max[k] = prims->boxes[i].max[k];
        }
    VectorPush(v, e);
    return e;
}

/* Removes an element and every pair that holds it; returns 1 when it was there. */
int32_t ElementContainerRemove(Vector *elements, Vector *pairs, int32_t index)
{
    int64_t found = -1;
    for (int64_t i = 0; i < elements->size; i++)
        if (((ClashElement *)elements->items[i])->index == index) { found = i; break; }
    if (found < 0) return 0;
    ClashElement *e = elements->items[found];
    int64_t n = 0;
    for (int64_t i = 0; i < pairs->size; i++) {
        ClashPair *p = pairs->items[i];
        if (p->a == e || p->b == e) free(p); else pairs->items[n++] = p;
    }
    pairs->size = n;
    elements->items[found] = elements->items[--elements->size];
    DestroyPrimitives(e->prims);
    free(e);
    return 1;
}

int64_t ElementContainerCount(Vector *v) { return v->size; }
ClashElement *ElementContainerAt(Vector *v, int64_t i) { return v->items[i]; }
ClashPrimitives *ToClashPrimitives(ClashElement *e) { return e->prims; }
int32_t ClashElementIndex(ClashElement *e) { return e->index; }

int64_t ClashPairCount(Vector *v) { return v->size; }
ClashPair *ClashPairAt(Vector *v, int64_t i) { return v->items[i]; }
int32_t ClashPairElementIndex(ClashPair *p, int32_t which) { return which == 0 ? p->a->index : p->b->index; }
int32_t ClashPairType(ClashPair *p) { return p->type; }
double ClashPairDistance(ClashPair *p) { return p->distance; }

/* ---- broad phase: sweep and prune over the element boxes ---- */
static int CompareMinX(const void *l, const void *r)
{
    const ClashElement *a = *(ClashElement *const *)l, *b = *(ClashElement *const *)r;
    return a->box.min[0] < b->box.min[0] ? -1 : a->box.min[0] > b->box.min[0] ? 1 : a->index - b->index;
}

static int Overlap(const Box *a, const Box *b, int axis, double expand)
{
    return a->min[axis] <= b->max[axis] + expand && b->min[axis] <= a->max[axis] + expand;
}

static int Checked(const ClashElement *a, const ClashElement *b)
{
    return ((a->group & 1) && (b->group & 2)) || ((a->group & 2) && (b->group & 1));
}

/* Finds the pairs of one A and one B element whose boxes, grown by expand, touch. The pairs found
   before are dropped first. Returns the number of candidate pairs. */
int64_t BroadPhaseRun(BroadPhase *bp, double expand)
{
    Vector *pairs = bp->pairs, *elements = bp->elements;
    for (int64_t i = 0; i < pairs->size; i++) free(pairs->items[i]);
    pairs->size = 0;
    int64_t n = elements->size;
    if (n < 2) return 0;
    ClashElement **sorted = malloc(sizeof(ClashElement *) * (size_t)n);
    memcpy(sorted, elements->items, sizeof(ClashElement *) * (size_t)n);
    qsort(sorted, (size_t)n, sizeof(ClashElement *), CompareMinX);
    for (int64_t i = 0; i < n; i++) {
        ClashElement *a = sorted[i];
        if (a->prims == NULL || a->prims->count == 0) continue;
        for (int64_t j = i + 1; j < n; j++) {
            ClashElement *b = sorted[j];
            if (b->box.min[0] > a->box.max[0] + expand) break; /* pruned: no later box starts soon enough */
            if (b->prims == NULL || b->prims->count == 0 || !Checked(a, b)) continue;
            if (!Overlap(&a->box, &b->box, 1, expand) || !Overlap(&a->box, &b->box, 2, expand)) continue;
            ClashPair *p = calloc(1, sizeof *p);
            p->a = a->index < b->index ? a : b;
            p->b = a->index < b->index ? b : a;
            VectorPush(pairs, p);
        }
    }
    free(sorted);
    return pairs->size;
}

/* ---- narrow phase: how far the solids of two elements overlap or lie apart ---- */
/* Positive: the smallest overlap depth over the three axes; negative: minus the gap between them. */
static double Penetration(const Box *a, const Box *b)
{
    double depth = INFINITY, gap2 = 0;
    int apart = 0;
    for (int k = 0; k < 3; k++) {
        double d = fmin(a->max[k], b->max[k]) - fmax(a->min[k], b->min[k]);
        if (d < 0) { apart = 1; gap2 += d * d; }
        else if (d < depth) depth = d;
    }
    return apart ? -sqrt(gap2) : depth;
}

/* A box as a run along x: its section spans half its size in y and z. */
static Box AsRun(const Box *box)
{
    if (box->run) return *box;
    Box r = *box;
    r.run = 1; r.round = 0;
    for (int k = 0; k < 3; k++) r.a[k] = r.b[k] = (box->min[k] + box->max[k]) / 2;
    r.a[0] = box->min[0]; r.b[0] = box->max[0];
    r.x[0] = 0; r.x[1] = 1; r.x[2] = 0; r.y[0] = 0; r.y[1] = 0; r.y[2] = 1;
    r.w = (box->max[1] - box->min[1]) / 2; r.h = (box->max[2] - box->min[2]) / 2;
    return r;
}

/* How far a run's section reaches in the direction n. */
static double Reach(const Box *r, const double *n)
{
    double u[3] = { r->b[0] - r->a[0], r->b[1] - r->a[1], r->b[2] - r->a[2] };
    Normalize(u);
    if (r->round) return r->w * sqrt(fmax(0, 1 - Dot(n, u) * Dot(n, u)));
    return fabs(Dot(n, r->x)) * r->w + fabs(Dot(n, r->y)) * r->h;
}

/* The closest points of the segments ab and cd (s along ab, t along cd). */
static void ClosestPoints(const Box *p, const Box *q, double *s, double *t)
{
    double d1[3], d2[3], r[3];
    for (int k = 0; k < 3; k++) { d1[k] = p->b[k] - p->a[k]; d2[k] = q->b[k] - q->a[k]; r[k] = p->a[k] - q->a[k]; }
    double a = Dot(d1, d1), e = Dot(d2, d2), f = Dot(d2, r), c = Dot(d1, r), b = Dot(d1, d2), den = a * e - b * b;
    if (a <= 1e-12 && e <= 1e-12) { *s = *t = 0; return; }
    if (a <= 1e-12) { *s = 0; *t = fmin(1, fmax(0, f / e)); return; }
    if (e <= 1e-12) { *t = 0; *s = fmin(1, fmax(0, -c / a)); return; }
    *s = den > 1e-12 ? fmin(1, fmax(0, (b * f - c * e) / den)) : 0;
    *t = (b * *s + f) / e;
    if (*t < 0) { *t = 0; *s = fmin(1, fmax(0, -c / a)); }
    else if (*t > 1) { *t = 1; *s = fmin(1, fmax(0, (b - c) / a)); }
}

/* Two solids at least one of which is a run: the gap between their axes, less how far each section
   reaches across it (the solids lie apart along that line, whatever their directions). Positive:
   the overlap depth; negative: minus the gap. */
static double RunPenetration(const Box *box1, const Box *box2)
{
    Box p = AsRun(box1), q = AsRun(box2);
    double s, t, v[3], n[3], u1[3], u2[3];
    ClosestPoints(&p, &q, &s, &t);
    for (int k = 0; k < 3; k++) {
        v[k] = q.a[k] + t * (q.b[k] - q.a[k]) - p.a[k] - s * (p.b[k] - p.a[k]);
        u1[k] = p.b[k] - p.a[k]; u2[k] = q.b[k] - q.a[k];
    }
    double gap = sqrt(Dot(v, v));
    if (gap > 1e-9) { for (int k = 0; k < 3; k++) n[k] = v[k] / gap; }
    else {
        /* the axes meet: across both, or across the first's section when they lie along each other */
        Cross(u1, u2, n);
        if (Dot(n, n) < 1e-12) for (int k = 0; k < 3; k++) n[k] = p.x[k];
        Normalize(n);
    }
    return Reach(&p, n) + Reach(&q, n) - gap;
}

/* Sets the pair hard when its solids overlap deeper than hardTolerance, soft when they lie within
   softTolerance of each other (soft clashes only when supportSoft), and returns the type. */
int32_t NarrowPhaseTest(ClashPair *p, double hardTolerance, double softTolerance, int32_t supportSoft)
{
    double best = -INFINITY;
    for (int32_t i = 0; i < p->a->prims->count; i++)
        for (int32_t j = 0; j < p->b->prims->count; j++) {
            const Box *a = &p->a->prims->boxes[i], *b = &p->b->prims->boxes[j];
            double d = a->run || b->run ? RunPenetration(a, b) : Penetration(a, b);
            if (d > best) best = d;
        }
    p->distance = best;
    if (best > hardTolerance) p->type = 1;
    else if (supportSoft && best > -softTolerance) p->type = 2;
    else p->type = 0;
    return p->type;
}

/* Drops the pairs that the narrow phase found clear; returns how many are left. */
int64_t ClashPairContainerCompact(Vector *pairs)
{
    int64_t n = 0;
    for (int64_t i = 0; i < pairs->size; i++) {
        ClashPair *p = pairs->items[i];
        if (p->type == 0) free(p); else pairs->items[n++] = p;
    }
    pairs->size = n;
    return n;
}
