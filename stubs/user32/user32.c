/*
 * Stand-in for the Windows user interface library "user32.dll", of which 027_DrareRex
 * (SHRevitCommon.GetModelessWindowPos) and 057_SelvaLin (User32.cs) take the screen's device context
 * to read its resolution before placing a modeless dialog; 057 also posts the host an Esc key and
 * brings it to the front. The real library exists only on Windows. This one has one screen, with one
 * device context: GetDC hands it out (for the screen or any window on it) and ReleaseDC takes it back;
 * there is no host window: a message is posted to nobody and no window comes to the front. Built
 * under the names the code imports it by (user32, User32).
 */
#include <stdint.h>

#define SCREEN_DC ((void *)1)

void *GetDC(void *hwnd)
{
    (void)hwnd;
    return SCREEN_DC;
}

intptr_t ReleaseDC(void *hwnd, void *hdc)
{
    return hdc == SCREEN_DC ? 1 : 0;
}

/* No window takes messages here: the post is accepted and dropped (nonzero, as a successful post returns). */
intptr_t PostMessage(void *hwnd, uint32_t message, void *wParam, void *lParam)
{
    (void)hwnd; (void)message; (void)wParam; (void)lParam;
    return 1;
}

int32_t SetForegroundWindow(void *hwnd)
{
    (void)hwnd;
    return 0;
}
