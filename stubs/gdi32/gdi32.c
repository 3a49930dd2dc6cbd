/*
 * Stand-in for the Windows graphics library "gdi32.dll", of which 027_DrareRex
 * (SHRevitCommon.GetModelessWindowPos) reads the screen's pixels per inch to place a modeless
 * dialog. The real library exists only on Windows. This one knows the one screen of the user32
 * stand-in (device context 1) at the logical resolution a screen has at 100 % scale, 96 pixels
 * per inch each way; any other device or capability is unknown (0).
 */
#include <stdint.h>

#define SCREEN_DC ((void *)1)
#define LOGPIXELSX 88
#define LOGPIXELSY 90

int32_t GetDeviceCaps(void *hdc, int32_t index)
{
    if (hdc != SCREEN_DC)
        return 0;
    return (index == LOGPIXELSX || index == LOGPIXELSY) ? 96 : 0;
}
