/* Stand-in for the two kernel32 functions that FileSizeUtility calls, which exist only on Windows.
 * They measure for real: the file's size, and the free and total clusters and the cluster size of
 * the file system that holds a path. Paths come in as UTF-16, as Mono passes LPWStr. */
#include <stdint.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <sys/statvfs.h>

static char *to_utf8(const uint16_t *text)
{
    size_t length = 0;
    while (text[length])
        length++;
    char *out = malloc(length * 3 + 1), *p = out;
    if (!out)
        return NULL;
    for (size_t i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = (char)c;
        } else if (c < 0x800) {
            *p++ = (char)(0xC0 | (c >> 6));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *p++ = (char)(0xE0 | (c >> 12));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xF0 | (c >> 18));
            *p++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return out;
}

static uint32_t clamp(uint64_t value)
{
    return value > UINT32_MAX ? UINT32_MAX : (uint32_t)value;
}

/* Low 32 bits of the file's size, the high ones in *size_high; 0xFFFFFFFF when it can't be read. */
uint32_t GetCompressedFileSizeW(const uint16_t *file_name, uint32_t *size_high)
{
    char *path = to_utf8(file_name);
    struct stat info;
    int failed = !path || stat(path, &info) != 0;
    free(path);
    if (failed) {
        *size_high = 0;
        return 0xFFFFFFFFu;
    }
    *size_high = (uint32_t)((uint64_t)info.st_size >> 32);
    return (uint32_t)((uint64_t)info.st_size & 0xFFFFFFFFu);
}

/* Non-zero on success, as the Windows function. */
int GetDiskFreeSpaceW(const uint16_t *root_path, uint32_t *sectors_per_cluster, uint32_t *bytes_per_sector,
                      uint32_t *free_clusters, uint32_t *total_clusters)
{
    char *path = to_utf8(root_path);
    struct statvfs info;
    int failed = !path || statvfs(path, &info) != 0;
    free(path);
    if (failed)
        return 0;
    *sectors_per_cluster = 1;
    *bytes_per_sector = clamp(info.f_frsize);
    *free_clusters = clamp(info.f_bavail);
    *total_clusters = clamp(info.f_blocks);
    return 1;
}
