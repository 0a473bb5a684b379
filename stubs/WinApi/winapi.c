/* Stand-in for the four kernel32.dll and winmm.dll functions that PCTimer calls, on a Linux clock. */
#include <stdint.h>
#include <time.h>

static int64_t now_ns(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
}

short QueryPerformanceCounter(int64_t *x)
{
	*x = now_ns();
	return 1;
}

short QueryPerformanceFrequency(int64_t *x)
{
	*x = 1000000000;
	return 1;
}

int timeBeginPeriod(uint32_t period)
{
	return 0;
}

int timeGetTime(void)
{
	return (int)(uint32_t)(now_ns() / 1000000);
}
