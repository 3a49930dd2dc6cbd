/*
 * Stand-in for the Windows shell library "shlwapi.dll", of which 023_BelviLixPluginsClashUIViewModels calls
 * StrCmpLogicalW to list view names in natural order. The real library exists only on Windows. This one
 * compares the way the shell sorts file names: runs of digits by their number, everything else letter by
 * letter without regard to case. Strings arrive as UTF-16.
 */
#include <stdint.h>

typedef uint16_t wchar16;

static int IsDigit(wchar16 c) { return c >= '0' && c <= '9'; }
static wchar16 Lower(wchar16 c) { return (c >= 'A' && c <= 'Z') ? (wchar16)(c + 32) : c; }

int StrCmpLogicalW(const wchar16 *a, const wchar16 *b)
{
    while (*a && *b) {
        if (IsDigit(*a) && IsDigit(*b)) {
            while (*a == '0') a++;
            while (*b == '0') b++;
            const wchar16 *ea = a, *eb = b;
            while (IsDigit(*ea)) ea++;
            while (IsDigit(*eb)) eb++;
            if (ea - a != eb - b) return (ea - a) < (eb - b) ? -1 : 1;
            for (; a < ea; a++, b++)
                if (*a != *b) return *a < *b ? -1 : 1;
            continue;
        }
        wchar16 ca = Lower(*a), cb = Lower(*b);
        if (ca != cb) return ca < cb ? -1 : 1;
        a++;
        b++;
    }
    return *a ? 1 : *b ? -1 : 0;
}
