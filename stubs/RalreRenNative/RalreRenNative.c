/*
 * Stand-in for the native half of the clash and clearance engine (017_RalreRen). The engine was a
 * mixed-mode C++/CLI module; its native functions (memory, element and pair containers, the broad
 * phase and the narrow phase of the clash test) had no source. This library does their work plainly:
 * an element keeps the boxes of its solids, the broad phase sweeps and prunes over the element
 * boxes along x, and the narrow phase measures how far two elements' boxes overlap or lie apart.
 * Only the functions that the managed code reaches are here.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>

/* ---- memory ---- */
void *new(uint64_t size) { return malloc(size ? size : 1); }
void delete(void *p, uint64_t size) { (void)size; free(p); }

/* ---- geometry of an element: the boxes of its solids ---- */
typedef struct { double min[3], max[3]; } Box;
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

/* ---- narrow phase: how far the boxes of two elements overlap or lie apart ---- */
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

/* Sets the pair hard when its solids overlap deeper than hardTolerance, soft when they lie within
   softTolerance of each other (soft clashes only when supportSoft), and returns the type. */
int32_t NarrowPhaseTest(ClashPair *p, double hardTolerance, double softTolerance, int32_t supportSoft)
{
    double best = -INFINITY;
    for (int32_t i = 0; i < p->a->prims->count; i++)
        for (int32_t j = 0; j < p->b->prims->count; j++) {
            double d = Penetration(&p->a->prims->boxes[i], &p->b->prims->boxes[j]);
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
