/*
 * Stand-in for the BelviLix add-in's native core (a mixed-mode C++/CLI module with no source here).
 * Only the functions that the managed commands reach are here, over the layouts the managed code
 * declares (033_WelvidorBelviLix/src/Native). The licence dialog and the licence queries always
 * refuse; dialogs of the core (user symbols) show nothing; the family preview is not rendered.
 */
#include <stdint.h>
#include <stdlib.h>

typedef struct { int32_t number; void **array; } ObjArray;
typedef struct { int64_t reference64; int32_t conIndex; } ConnectionId;
typedef struct { int64_t elementId64; int32_t hostType, secondaryType, connectionCount; ConnectionId *connections; } ConnectionHost;
typedef struct { ConnectionId connection; double preSpace, postSpace; } RoutePartSpacing;
typedef struct { int32_t number; RoutePartSpacing *array; } RoutePartSpacingArray;

/* ---- licence: the dialog refuses, whatever is asked ---- */
int32_t lfm(void *owner) { (void)owner; return 0; }

/* ---- dialogs of the core: none is shown ---- */
int32_t kyn(void *project, void *owner) { (void)project; (void)owner; return 0; }

/* ---- pointer arrays ---- */
int32_t kwq(ObjArray *a) { return a ? a->number : 0; }
ConnectionHost *leq(ObjArray *a, int32_t i) { return (a && i >= 0 && i < a->number) ? (ConnectionHost *)a->array[i] : NULL; }
void *krv(ObjArray *a, uint32_t flags)
{
    if (!a) return NULL;
    for (int32_t i = 0; i < a->number; i++) {
        ConnectionHost *h = (ConnectionHost *)a->array[i];
        if (h) { free(h->connections); free(h); }
    }
    free(a->array);
    a->array = NULL;
    a->number = 0;
    if (flags & 1) free(a);
    return a;
}

/* ---- connection hosts and points ---- */
int64_t lpx(ConnectionHost *h) { return h ? h->elementId64 : 0; }
ConnectionId *log(ConnectionHost *h, int32_t i) { return (h && i >= 0 && i < h->connectionCount) ? &h->connections[i] : NULL; }
int32_t lpv(ConnectionId *id) { return id ? id->conIndex : -1; }
int64_t lrs(ConnectionId *id) { return id ? id->reference64 : 0; }
int32_t lrr(ConnectionId *id) { return id ? id->conIndex : -1; }
uint8_t lrq(ConnectionHost *h, int32_t kind) { return h && h->hostType == kind; }
uint8_t lrp(ConnectionHost *h, int32_t kind) { return h && h->secondaryType == kind; }

RoutePartSpacing *findSpacing(RoutePartSpacingArray *a, ConnectionId *c, int32_t create)
{
    if (!a || !c) return NULL;
    for (int32_t i = 0; i < a->number; i++)
        if (a->array[i].connection.reference64 == c->reference64 && a->array[i].connection.conIndex == c->conIndex)
            return &a->array[i];
    if (!create) return NULL;
    a->array = realloc(a->array, sizeof(RoutePartSpacing) * (size_t)(a->number + 1));
    RoutePartSpacing *s = &a->array[a->number++];
    s->connection = *c;
    s->preSpace = s->postSpace = 0;
    return s;
}

void clearRoutes(void *wizard) { (void)wizard; }

/* ---- family preview: the stand-in cannot read a family file ---- */
uint8_t ksm(const uint16_t *familyFile, const uint16_t *imageFile) { (void)familyFile; (void)imageFile; return 0; }

/* ---- dataset table locks: one lock per table, taken once ---- */
static uint32_t locks;
uint8_t ksn(void *project, int32_t table)
{
    (void)project;
    uint32_t bit = 1u << (table & 31);
    if (locks & bit) return 0;
    locks |= bit;
    return 1;
}
void kso(void *project, int32_t table) { (void)project; locks &= ~(1u << (table & 31)); }

/* ---- native objects ---- */
void *deleteObject(void *obj, uint32_t flags) { if (flags & 1) free(obj); return obj; }
void *kro(void *series, uint32_t flags) { return deleteObject(series, flags); }
void *deleteDuctSeries(void *series, uint32_t flags) { return deleteObject(series, flags); }

/* ---- symbols and system types ---- */
static const uint16_t emptyText[] = { 0 };
const uint16_t *getSymbolCode(void *symbol) { (void)symbol; return emptyText; }
int32_t mapSectypeIdToClassificationId(int32_t systemTypeId) { (void)systemTypeId; return 0; }

/* ---- product version: no registry key segment of its own, release 1 ---- */
const uint16_t *kyk(void) { return emptyText; }
int32_t lcb(void) { return 1; }

/* ---- shared design files: the folder a setting (BELVILIX_SERVER_PATH) names on this machine ---- */
static uint16_t serverPathText[1024];
const uint16_t *serverPath(void)
{
    const char *p = getenv("BELVILIX_SERVER_PATH");
    size_t i = 0;
    for (; p && p[i] && i < 1023; i++) serverPathText[i] = (unsigned char)p[i];
    serverPathText[i] = 0;
    return serverPathText;
}

/* ---- floor heating circuit: its codes and pipe diameter (mm) ---- */
typedef struct { const uint16_t *installationCode; const uint16_t *standardCode; double diameter; } FloorHeatCircuit;
const uint16_t *floorHeatInstallationCode(FloorHeatCircuit *c) { return c && c->installationCode ? c->installationCode : emptyText; }
const uint16_t *floorHeatStandardCode(FloorHeatCircuit *c) { return c && c->standardCode ? c->standardCode : emptyText; }
double floorHeatCircuitDiameter(FloorHeatCircuit *c) { return c ? c->diameter : 0; }

/* ---- pointer arrays: the storage, and the array itself with flag 1 ---- */
void *destroyObjArray(ObjArray *a, uint32_t flags)
{
    if (!a) return NULL;
    free(a->array);
    a->array = NULL;
    a->number = 0;
    if (flags & 1) free(a);
    return a;
}
