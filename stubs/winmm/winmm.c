/* Stand-in for winmm.dll's PlaySound, built as libwinmm.so beside the game's exe.
 * These machines have no sound device: the file is only opened, and nothing is played.
 * Like PlaySound it answers non-zero when the file could be opened, 0 when not. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

int PlaySound(const char *fileName, void *module, unsigned int flags)
{
    char *path = strdup(fileName);
    char *c;
    FILE *file;

    for (c = path; *c != '\0'; c++)
        if (*c == '\\')
            *c = '/';
    file = fopen(path, "rb");
    free(path);
    if (file == NULL)
        return 0;
    fclose(file);
    return 1;
}
