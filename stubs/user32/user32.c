/*
 * Stand-in for the Windows user interface library "user32.dll", of which 027_DrareRex
 * (SHRevitCommon.GetModelessWindowPos) takes the screen's device context to read its resolution
 * before placing a modeless dialog. The real library exists only on Windows. This one has one
 * screen, with one device context: GetDC hands it out (for the whole screen, hwnd 0) and ReleaseDC
 * takes it back. Built under the names the code imports it by (user32, User32).
 */
#include <stdint.h>

#define SCREEN_DC ((void *)1)

void *GetDC(void *hwnd)
{
    return hwnd == 0 ? SCREEN_DC : 0;
}

intptr_t ReleaseDC(void *hwnd, void *hdc)
{
    return hdc == SCREEN_DC ? 1 : 0;
}
