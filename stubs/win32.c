/*
 * Stand-in for the Windows API that the kit calls (kernel32.dll and advapi32.dll), so that its
 * programs run under Mono on Linux. Built as libkernel32.so, which is loaded with LD_PRELOAD
 * because Mono maps kernel32.dll into its own process, and as libadvapi32.so, found on
 * LD_LIBRARY_PATH. A file mapping is a POSIX named shared memory segment: "Global\Name" is
 * "/Global\Name" in /dev/shm, and it lasts until it is unlinked.
 */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>

#define MAX_VIEWS 64
#define FILE_MAP_WRITE 2

static struct { void *address; size_t length; } views[MAX_VIEWS];

/* A handle is the segment's file descriptor plus one, so that NULL stays the failure. Each open
 * gives a new handle, which CloseHandle releases. */
static void *open_mapping(const char *name, int flags, off_t size)
{
    char path[260];
    struct stat st;
    int fd;

    if (name == NULL || strlen(name) >= sizeof path - 1)
        return NULL;
    snprintf(path, sizeof path, "/%s", name);
    fd = shm_open(path, flags, 0666);
    if (fd < 0)
        return NULL;
    if (fstat(fd, &st) == 0 && st.st_size < size)
        ftruncate(fd, size);
    return (void *)(intptr_t)(fd + 1);
}

void *CreateFileMapping(unsigned int hFile, void *attributes, int protect, int sizeHigh, int sizeLow, const char *name)
{
    return open_mapping(name, O_RDWR | O_CREAT, ((off_t)sizeHigh << 32) | (unsigned int)sizeLow);
}

/* NULL when nobody created the mapping, as on Windows. Without FILE_MAP_WRITE it is read only. */
void *OpenFileMapping(int access, int inheritHandle, const char *name)
{
    return open_mapping(name, access & FILE_MAP_WRITE ? O_RDWR : O_RDONLY, 0);
}

int CloseHandle(void *handle)
{
    return handle != NULL && close((int)((intptr_t)handle - 1)) == 0;
}

/* Maps the whole segment. */
void *MapViewOfFile(void *handle, int access, int offsetHigh, int offsetLow, int bytes)
{
    int fd = (int)((intptr_t)handle - 1);
    struct stat st;
    void *address;
    int v;

    if (handle == NULL || fstat(fd, &st) != 0 || st.st_size == 0)
        return NULL;
    for (v = 0; v < MAX_VIEWS && views[v].address != NULL; v++)
        ;
    if (v == MAX_VIEWS)
        return NULL;
    address = mmap(NULL, st.st_size, access & FILE_MAP_WRITE ? PROT_READ | PROT_WRITE : PROT_READ, MAP_SHARED, fd, 0);
    if (address == MAP_FAILED)
        return NULL;
    views[v].address = address;
    views[v].length = st.st_size;
    return address;
}

int UnmapViewOfFile(void *address)
{
    int v;

    for (v = 0; v < MAX_VIEWS; v++) {
        if (address != NULL && views[v].address == address) {
            munmap(address, views[v].length);
            views[v].address = NULL;
            return 1;
        }
    }
    return 0;
}

/* Mono's Marshal.AllocHGlobal is malloc. */
void *LocalFree(void *memory)
{
    free(memory);
    return NULL;
}

/* The descriptor is kept as its text, which LocalFree releases; CreateFileMapping does not
 * check access, and every segment is open to every user. */
int ConvertStringSecurityDescriptorToSecurityDescriptor(const char *text, unsigned int revision, void **descriptor, unsigned int *size)
{
    *descriptor = strdup(text);
    return *descriptor != NULL;
}

typedef struct {
    uint32_t dwLength;
    uint32_t dwMemoryLoad;
    uint64_t ullTotalPhys;
    uint64_t ullAvailPhys;
    uint64_t ullTotalPageFile;
    uint64_t ullAvailPageFile;
    uint64_t ullTotalVirtual;
    uint64_t ullAvailVirtual;
    uint64_t ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

/* Physical memory, total and available, from /proc/meminfo; the other figures stay 0. */
int GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    FILE *meminfo = fopen("/proc/meminfo", "r");
    unsigned long long total = 0, available = 0;
    char line[128];

    if (meminfo == NULL)
        return 0;
    while (fgets(line, sizeof line, meminfo) != NULL) {
        sscanf(line, "MemTotal: %llu kB", &total);
        sscanf(line, "MemAvailable: %llu kB", &available);
    }
    fclose(meminfo);
    memset((char *)status + sizeof status->dwLength, 0, sizeof *status - sizeof status->dwLength);
    status->ullTotalPhys = total * 1024;
    status->ullAvailPhys = available * 1024;
    status->dwMemoryLoad = total ? (uint32_t)(100 - available * 100 / total) : 0;
    return total != 0;
}
