/*
 * Stand-in for the Windows internet library "wininet.dll", of which 047_RenriRix calls InternetGetConnectedState
 * before and while it shows the web catalogue. The real library exists only on Windows. This one tells whether
 * the machine has a network interface up besides the loopback one, as the call does; it sets no flags in
 * *description (the Windows connection kinds, modem, LAN or proxy, have no meaning here).
 */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

int InternetGetConnectedState(int *description, int reserved)
{
    struct ifaddrs *list, *item;
    int connected = 0;
    (void)reserved;
    if (description) *description = 0;
    if (getifaddrs(&list) != 0) return 0;
    for (item = list; item != NULL; item = item->ifa_next)
        if ((item->ifa_flags & IFF_UP) && (item->ifa_flags & IFF_RUNNING) && !(item->ifa_flags & IFF_LOOPBACK))
            connected = 1;
    freeifaddrs(list);
    return connected;
}
