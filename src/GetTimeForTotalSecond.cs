using System;

public static class GetTimeForTotalSecond {
	//1970-01-01 UTC 부터의 tick: TotalSeconds 가 int 에 들어간다
	public static long GetCurrentTimeTick(){
		// Result is in 100 ns ticks; divide by TimeSpan.TicksPerSecond for seconds.
		return DateTime.UtcNow.Ticks - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
	}
}
