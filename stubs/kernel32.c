/* Stand-in for the two KERNEL32 timer calls that QueryPerfCounter (017 TextTranslator.cs) imports,
   which Mono on Linux does not have. Built by RenvaLor.csproj into bin/libkernel32.so and mapped
   by the dllmap lines in RenvaLor.exe.config. Counts nanoseconds of CLOCK_MONOTONIC. */
#include <stdint.h>
#include <time.h>

int QueryPerformanceCounter(int64_t *count)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	*count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
	return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
	*frequency = 1000000000;
	return 1;
}
