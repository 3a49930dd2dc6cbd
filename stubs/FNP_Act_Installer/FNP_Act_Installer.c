/*
 * Stand-in for the native "FNP_Act_Installer" library that installs the licensing activation
 * service (006_MaintenanceCheck Flexnet/ActivationServiceInstaller.cs). There is no service to
 * install here: install and uninstall report success with no extended information.
 */
#include <stdint.h>

#define INSTALL_SUCCESS 1
#define NO_EXTENDED_INFO 0u

unsigned char fnpActSvcInstallWin(const char *publisher, const char *product) { (void)publisher; (void)product; return INSTALL_SUCCESS; }
unsigned char fnpActSvcUninstallWin(const char *publisher, const char *product) { (void)publisher; (void)product; return INSTALL_SUCCESS; }
uint32_t fnpActSvcGetLastErrorWin(void) { return NO_EXTENDED_INFO; }
