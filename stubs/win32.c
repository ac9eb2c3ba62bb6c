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

#define MAX_MAPPINGS 64
#define MAX_VIEWS 64

/* A handle is its mapping's index plus one. The readers never close a handle, so a name that
 * is opened again gets the handle it had. */
static struct { char name[256]; int fd; } mappings[MAX_MAPPINGS];
static int mapping_count;
static struct { void *address; size_t length; } views[MAX_VIEWS];

static void *open_mapping(const char *name, int flags, off_t size)
{
    char path[260];
    struct stat st;
    int i;

    if (name == NULL || strlen(name) >= sizeof mappings[0].name)
        return NULL;
    for (i = 0; i < mapping_count && strcmp(mappings[i].name, name) != 0; i++)
        ;
    if (i == mapping_count) {
        if (i == MAX_MAPPINGS)
            return NULL;
        snprintf(path, sizeof path, "/%s", name);
        mappings[i].fd = shm_open(path, O_RDWR | flags, 0666);
        if (mappings[i].fd < 0)
            return NULL;
        strcpy(mappings[i].name, name);
        mapping_count++;
    }
    if (fstat(mappings[i].fd, &st) == 0 && st.st_size < size)
        ftruncate(mappings[i].fd, size);
    return (void *)(intptr_t)(i + 1);
}

void *CreateFileMapping(unsigned int hFile, void *attributes, int protect, int sizeHigh, int sizeLow, const char *name)
{
    return open_mapping(name, O_CREAT, ((off_t)sizeHigh << 32) | (unsigned int)sizeLow);
}

/* NULL when nobody created the mapping, as on Windows. */
void *OpenFileMapping(int access, int inheritHandle, const char *name)
{
    return open_mapping(name, 0, 0);
}

/* Maps the whole segment. */
void *MapViewOfFile(void *handle, int access, int offsetHigh, int offsetLow, int bytes)
{
    intptr_t i = (intptr_t)handle - 1;
    struct stat st;
    void *address;
    int v;

    if (i < 0 || i >= mapping_count || fstat(mappings[i].fd, &st) != 0 || st.st_size == 0)
        return NULL;
    for (v = 0; v < MAX_VIEWS && views[v].address != NULL; v++)
        ;
    if (v == MAX_VIEWS)
        return NULL;
    address = mmap(NULL, st.st_size, PROT_READ | PROT_WRITE, MAP_SHARED, mappings[i].fd, 0);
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

int InitializeSecurityDescriptor(void *descriptor, unsigned int revision)
{
    return 1;
}

int SetSecurityDescriptorDacl(void *descriptor, int daclPresent, void *dacl, int daclDefaulted)
{
    return 1;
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
