/*
 * Stand-in for the device's native API HardwareMonitorApi.dll, so that the kit runs under Mono
 * on Linux, where it is found as libHardwareMonitorApi.so on LD_LIBRARY_PATH. Strings are UTF-16,
 * as the DllImports pass them (CharSet.Unicode). There is no relay here: SetRelayOutput prints.
 */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

/* The callers hand a StringBuilder of the default capacity, 16 characters with the end mark. */
#define NAME_CAPACITY 16

/* The model name from HARDWARE_MONITOR_DEVICE_NAME, else this machine's host name. */
int GetDeviceName(uint16_t *deviceName)
{
    const char *name = getenv("HARDWARE_MONITOR_DEVICE_NAME");
    char host[256] = "";
    int i;

    if (name == NULL || *name == '\0') {
        gethostname(host, sizeof host - 1);
        name = host;
    }
    for (i = 0; i < NAME_CAPACITY - 1 && name[i] != '\0'; i++)
        deviceName[i] = (unsigned char)name[i];
    deviceName[i] = 0;
    return 1;
}

/* The adapters that have a device behind them, as physical ones do. */
int GetPhysicalNetworkAdapters(int *numberOfAdapters)
{
    DIR *dir = opendir("/sys/class/net");
    struct dirent *entry;
    char path[512];
    int count = 0;

    if (dir == NULL)
        return 0;
    while ((entry = readdir(dir)) != NULL) {
        snprintf(path, sizeof path, "/sys/class/net/%s/device", entry->d_name);
        if (entry->d_name[0] != '.' && access(path, F_OK) == 0)
            count++;
    }
    closedir(dir);
    *numberOfAdapters = count;
    return 1;
}

int SetRelayOutput(const uint16_t *deviceName, int relayOutput)
{
    int i;

    printf("Relay of ");
    for (i = 0; deviceName[i] != 0; i++)
        putchar(deviceName[i] < 128 ? deviceName[i] : '?');
    printf(" set to %d\n", relayOutput);
    fflush(stdout);
    return 1;
}
