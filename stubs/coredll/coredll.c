/*
 * Stand-in for coredll.dll, the core library of a Windows CE device, with only the four calls
 * that StartCompanion makes. Built as libcoredll.so beside StartCompanion.exe, where Mono finds it.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183

/*
 * A named mutex is a lock on a file named after it, held for the life of the process. Where
 * another process holds it, the last error is ERROR_ALREADY_EXISTS, as on the device.
 */
intptr_t CreateMutex(void *attributes, int initialOwner, const char *name)
{
	char path[4096];
	const char *dir = getenv("TMPDIR");
	int fd;

	snprintf(path, sizeof path, "%s/%s.lock", dir != NULL ? dir : "/tmp", name);
	fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0600);
	if (fd < 0)
		return 0;
	if (flock(fd, LOCK_EX | LOCK_NB) != 0)
	{
		close(fd);
		errno = ERROR_ALREADY_EXISTS;
		return 0;
	}
	errno = 0;
	return fd;
}

/* The same string gives the same message number, in the range 0xC000 to 0xFFFF. */
int RegisterWindowMessage(const char *name)
{
	uint32_t hash = 2166136261u;

	for (; *name != '\0'; name++)
		hash = (hash ^ (unsigned char)*name) * 16777619u;
	return 0xC000 + (int)(hash % 0x4000);
}

int SetUserDefaultLCID(uint32_t lcid)
{
	return 1;
}

int PostMessage(intptr_t window, uint32_t message, intptr_t wParam, intptr_t lParam)
{
	return 1;
}
