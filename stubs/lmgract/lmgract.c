/*
 * Stand-in for the native licensing library "lmgract.dll" that 006_MaintenanceCheck calls through
 * P/Invoke. The real library can't be had. This one keeps an empty trusted storage: it lists no
 * licence, and it refuses every activation, return, repair, borrow, trial licence and checkout.
 * Errors are reported the way the callers read them: a false result and the handle's last error.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef uint32_t u32;

#define FLEX_FALSE 0u
#define FLEX_TRUE 1u

/* Major error codes, as numbered in 006 Flexnet/Enums.cs ActivationErrors. */
#define ERR_NONE 0u
#define ERR_ACTIVATION_REQUEST_FAILED 50006u
#define ERR_RETURN_REQUEST_FAILED 50007u
#define ERR_REPAIR_REQUEST_FAILED 50008u
#define ERR_CANT_FIND 50011u
#define ERR_INVALID_INDEX 50014u
#define ERR_ADD_ASR_FAILED 50017u
#define ERR_PROCESS_RESPONSE_FAILED 50019u
#define ERR_OPERATIONS 50040u
#define ERR_LOCAL_REPAIR 50044u

/* Feature API return codes (006 Flexnet/Feature.cs ReturnValues). */
#define FNP_SUCCESS 0
#define FNP_FAILED 1

static const char REFUSED[] = "Refused: the stand-in licensing library grants no licence.";

typedef struct {
    u32 majorError;
    u32 minorErrorNo;
    u32 systemErrorNo;
} ActivationError;

typedef struct {
    ActivationError error;
    u32 commType;
    char remoteServer[256];
} Handle;

/* One transaction: an activation, a return or a repair. */
typedef struct {
    Handle *owner;
    char entitlementId[256];
    char productId[256];
    char expDate[64];
    uint64_t duration;
} Transaction;

typedef struct {
    Handle *owner;
} LicenseSpec;

static void set_error(Handle *h, u32 major, ActivationError *out)
{
    ActivationError e = { major, 0, 0 };
    if (h) h->error = e;
    if (out) *out = e;
}

static void copy_text(char *dst, size_t size, const char *src)
{
    strncpy(dst, src ? src : "", size - 1);
    dst[size - 1] = '\0';
}

static void *new_transaction(Handle *h)
{
    Transaction *t = calloc(1, sizeof(Transaction));
    if (t) t->owner = h;
    return t;
}

/* Library and handle */

int flxActCommonLibraryInit(const char *runtimePath) { (void)runtimePath; return 0; }
void flxActCommonLibraryCleanup(void) { }

u32 flxActCommonHandleOpen(Handle **handle, int mode, ActivationError *error)
{
    (void)mode;
    *handle = calloc(1, sizeof(Handle));
    set_error(*handle, ERR_NONE, error);
    return *handle ? FLEX_TRUE : FLEX_FALSE;
}

u32 flxActCommonHandleClose(Handle *h) { free(h); return FLEX_TRUE; }
void flxActCommonHandleGetError(Handle *h, ActivationError *error) { *error = h->error; }
const char *flxActCommonHandleGetLastOpsErrorString(Handle *h)
{
    return h->error.majorError == ERR_OPERATIONS ? REFUSED : NULL;
}

u32 flxActCommonHandleSetRemoteServer(Handle *h, const char *server)
{
    copy_text(h->remoteServer, sizeof h->remoteServer, server);
    return FLEX_TRUE;
}

const char *flxActCommonHandleGetRemoteServer(Handle *h) { return h->remoteServer; }
u32 flxActCommonHandleSetCommType(Handle *h, u32 type) { h->commType = type; return FLEX_TRUE; }
u32 flxActCommonHandleGetCommType(Handle *h) { return h->commType; }
u32 flxActCommonHandleSetStatusCallback(Handle *h, void *callback, void *data) { (void)h; (void)callback; (void)data; return FLEX_TRUE; }
u32 flxActCommonHandleSetProxyDetails(Handle *h, uint64_t port, const char *host, const char *user, const char *password)
{
    (void)h; (void)port; (void)host; (void)user; (void)password;
    return FLEX_TRUE;
}

u32 flxActCommonVirtualStatusGet(Handle *h, u32 *isVirtual) { (void)h; *isVirtual = 0; return FLEX_TRUE; }

/* Trusted storage: always empty, on this machine and on any licence server. */

u32 flxActCommonLicSpcCreate(Handle *h, LicenseSpec **spec)
{
    *spec = calloc(1, sizeof(LicenseSpec));
    if (*spec) (*spec)->owner = h;
    return *spec ? FLEX_TRUE : FLEX_FALSE;
}

void flxActCommonLicSpcDelete(LicenseSpec *spec) { free(spec); }
u32 flxActCommonLicSpcPopulateFromTS(LicenseSpec *spec) { (void)spec; return FLEX_TRUE; }
u32 flxActCommonLicSpcPopulateAllFromTS(LicenseSpec *spec) { (void)spec; return FLEX_TRUE; }
u32 flxActCommonLicSpcGetNumberProducts(LicenseSpec *spec) { (void)spec; return 0; }

void *flxActCommonLicSpcGet(LicenseSpec *spec, int index)
{
    (void)index;
    set_error(spec->owner, ERR_INVALID_INDEX, NULL);
    return NULL;
}

u32 flxActCommonLicSpcPopulateFromServerTS(LicenseSpec *spec, const char *entitlementId, const char *productId, const char *server)
{
    (void)entitlementId; (void)productId; (void)server;
    set_error(spec->owner, ERR_CANT_FIND, NULL);
    return FLEX_FALSE;
}

u32 flxActCommonLicSpcPopulateAllFromServerTS(LicenseSpec *spec, const char *entitlementId, const char *productId, const char *server)
{
    return flxActCommonLicSpcPopulateFromServerTS(spec, entitlementId, productId, server);
}

u32 flxActCommonGetFRCountFromServerTS(Handle *h, const char *entitlementId, const char *productId, const char *server, u32 *trusted, u32 *total)
{
    (void)entitlementId; (void)productId; (void)server;
    *trusted = 0;
    *total = 0;
    set_error(h, ERR_CANT_FIND, NULL);
    return FLEX_FALSE;
}

/* A product of the storage: there is none, so these are never reached with a valid product. */

const char *flxActCommonProdLicSpcFeatureLineGet(void *p) { (void)p; return NULL; }
const char *flxActCommonProdLicSpcFulfillmentIdGet(void *p) { (void)p; return NULL; }
const char *flxActCommonProdLicSpcProductIdGet(void *p) { (void)p; return NULL; }
const char *flxActCommonProdLicSpcEntitlementIdGet(void *p) { (void)p; return NULL; }
const char *flxActCommonProdLicSpcSuiteIdGet(void *p) { (void)p; return NULL; }
const char *flxActCommonProdLicSpcExpDateGet(void *p) { (void)p; return NULL; }
u32 flxActCommonProdLicSpcTrustFlagsGet(void *p) { (void)p; return 0; }
u32 flxActCommonProdLicSpcFulfillmentTypeGet(void *p) { (void)p; return 0; }
u32 flxActCommonProdLicSpcIsDisabled(void *p) { (void)p; return FLEX_TRUE; }
u32 flxActCommonProdLicSpcPopulateFRFromServerTS(void *p, const char *server) { (void)p; (void)server; return FLEX_FALSE; }
u32 flxActCommonRespProdLicSpcGet(Transaction *t, void **spec)
{
    *spec = NULL;
    set_error(t->owner, ERR_CANT_FIND, NULL);
    return FLEX_FALSE;
}

/* Trial licences and local repair: refused. */

u32 flxActCommonLicSpcAddASRs(Handle *h, const char *path) { (void)path; set_error(h, ERR_ADD_ASR_FAILED, NULL); return FLEX_FALSE; }
u32 flxActCommonLicSpcAddASRFromBuffer(Handle *h, const char *asr) { (void)asr; set_error(h, ERR_ADD_ASR_FAILED, NULL); return FLEX_FALSE; }
u32 flxActCommonRepairLocalTrustedStorage(Handle *h) { set_error(h, ERR_LOCAL_REPAIR, NULL); return FLEX_FALSE; }

/* Activation (also used to borrow a network licence): the request is kept, the answer refuses. */

u32 flxActAppActivationCreate(Handle *h, Transaction **t) { *t = new_transaction(h); return *t ? FLEX_TRUE : FLEX_FALSE; }
void flxActAppActivationDelete(Transaction *t) { free(t); }
/* The caller passes the id's bytes without a length or a terminator, so the id is not kept. */
void flxActAppActivationEntitlementIdSet(Transaction *t, const unsigned char *id) { (void)t; (void)id; }
const char *flxActAppActivationEntitlementIdGet(Transaction *t) { return t->entitlementId; }
void flxActAppActivationProductIdSet(Transaction *t, const char *id) { copy_text(t->productId, sizeof t->productId, id); }
const char *flxActAppActivationProductIdGet(Transaction *t) { return t->productId; }
void flxActAppActivationExpDateSet(Transaction *t, const char *date) { copy_text(t->expDate, sizeof t->expDate, date); }
const char *flxActAppActivationExpDateGet(Transaction *t) { return t->expDate; }
void flxActAppActivationDurationSet(Transaction *t, uint64_t duration) { t->duration = duration; }
u32 flxActAppActivationDurationGet(Transaction *t) { return (u32)t->duration; }
void flxActAppActivationVendorDataSet(Transaction *t, const char *key, const char *value) { (void)t; (void)key; (void)value; }
const char *flxActAppActivationVendorDataGet(Transaction *t, const char *key) { (void)t; (void)key; return NULL; }

u32 flxActAppActivationSend(Transaction *t, ActivationError *error) { set_error(t->owner, ERR_OPERATIONS, error); return FLEX_FALSE; }
u32 flxActAppActivationReqSet(Transaction *t, char **xml) { *xml = NULL; set_error(t->owner, ERR_ACTIVATION_REQUEST_FAILED, NULL); return FLEX_FALSE; }
u32 flxActAppActivationRespProcess(Transaction *t, const char *xml, u32 *isConfig)
{
    (void)xml;
    *isConfig = 0;
    set_error(t->owner, ERR_PROCESS_RESPONSE_FAILED, NULL);
    return FLEX_FALSE;
}

/* Return: there is nothing to return. */

u32 flxActAppReturnCreate(Handle *h, Transaction **t) { *t = new_transaction(h); return *t ? FLEX_TRUE : FLEX_FALSE; }
void flxActAppReturnDelete(Transaction *t) { free(t); }
void flxActAppReturnFRIdSet(Transaction *t, const char *id) { copy_text(t->entitlementId, sizeof t->entitlementId, id); }
void flxActAppReturnProdLicSpcSet(Transaction *t, void *spec) { (void)t; (void)spec; }
void flxActAppReturnVendorDataSet(Transaction *t, const char *key, const char *value) { (void)t; (void)key; (void)value; }
u32 flxActAppReturnSend(Transaction *t, ActivationError *error) { set_error(t->owner, ERR_CANT_FIND, error); return FLEX_FALSE; }
u32 flxActAppReturnReqSet(Transaction *t, char **xml) { *xml = NULL; set_error(t->owner, ERR_RETURN_REQUEST_FAILED, NULL); return FLEX_FALSE; }
u32 flxActAppReturnRespProcess(Transaction *t, const char *xml, u32 *isConfig)
{
    (void)xml;
    *isConfig = 0;
    set_error(t->owner, ERR_PROCESS_RESPONSE_FAILED, NULL);
    return FLEX_FALSE;
}

/* Repair: there is nothing to repair. */

u32 flxActAppRepairCreate(Handle *h, Transaction **t) { *t = new_transaction(h); return *t ? FLEX_TRUE : FLEX_FALSE; }
void flxActAppRepairDelete(Transaction *t) { free(t); }
void flxActAppRepairFRIdSet(Transaction *t, const char *id) { copy_text(t->entitlementId, sizeof t->entitlementId, id); }
void flxActAppRepairProdLicSpcSet(Transaction *t, void *spec) { (void)t; (void)spec; }
void flxActAppRepairVendorDataSet(Transaction *t, const char *key, const char *value) { (void)t; (void)key; (void)value; }
u32 flxActAppRepairSend(Transaction *t, ActivationError *error) { set_error(t->owner, ERR_CANT_FIND, error); return FLEX_FALSE; }
u32 flxActAppRepairReqSet(Transaction *t, char **xml) { *xml = NULL; set_error(t->owner, ERR_REPAIR_REQUEST_FAILED, NULL); return FLEX_FALSE; }
u32 flxActAppRepairRespProcess(Transaction *t, const char *xml, u32 *isConfig)
{
    (void)xml;
    *isConfig = 0;
    set_error(t->owner, ERR_PROCESS_RESPONSE_FAILED, NULL);
    return FLEX_FALSE;
}

/* Feature checkout: the job runs, but no feature is ever checked out. */

static const char *lastFeatureError = "";

int FNP_InitHandle(void) { return FNP_SUCCESS; }
int FNP_CreateJob(void) { return FNP_SUCCESS; }
int FNP_SetAttr(const char *licensePath) { (void)licensePath; return FNP_SUCCESS; }
int FNP_FreeJob(void) { return FNP_SUCCESS; }
int FNP_CleanupHandle(void) { return FNP_SUCCESS; }
const char *FNP_GetVersion(void) { return "stand-in"; }
int FNP_checkout(const char *feature, const char *version, int count)
{
    (void)feature; (void)version; (void)count;
    lastFeatureError = REFUSED;
    return FNP_FAILED;
}
int FNP_checkin(const char *feature) { (void)feature; return FNP_FAILED; }
int FNP_heartbeat(void) { return FNP_SUCCESS; }
const char *FNP_errstring(void) { return lastFeatureError; }
int FNP_perror(const char *text) { (void)text; return FNP_SUCCESS; }
