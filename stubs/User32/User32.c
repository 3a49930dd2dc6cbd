/*
 * Stand-in for the Windows window library "User32.dll" and its screen query GetDeviceCaps ("gdi32.dll"), of which
 * 057_SelvaLin (User32.cs) calls the few below to place its modeless windows over the host's view and to post the
 * host an Esc key. The real libraries exist only on Windows, and here there is no host window: a message is posted
 * to nobody, no window comes to the front, and the screen reports Windows' standard 96 dots per inch.
 */
#include <stdint.h>

typedef void *HANDLE;

/* The screen's device context: a handle of its own, only passed back to GetDeviceCaps and ReleaseDC. */
static int screen;

HANDLE GetDC(HANDLE window) { (void)window; return &screen; }

int ReleaseDC(HANDLE window, HANDLE dc) { (void)window; return dc == &screen; }

/* LOGPIXELSX (88) and LOGPIXELSY (90): dots per inch; other indices are not asked for. */
int GetDeviceCaps(HANDLE dc, int index) { return dc == &screen && (index == 88 || index == 90) ? 96 : 0; }

/* No window takes messages here: the post is accepted and dropped (nonzero, as a successful post returns). */
HANDLE PostMessage(HANDLE window, int message, HANDLE wParam, HANDLE lParam)
{
    (void)window; (void)message; (void)wParam; (void)lParam;
    return (HANDLE)1;
}

int SetForegroundWindow(HANDLE window) { (void)window; return 0; }
