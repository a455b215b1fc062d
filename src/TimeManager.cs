// Server time for the daily bonus and notifications, in Unix seconds.
public class TimeManager
{
	private static TimeManager instance;

	public static TimeManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TimeManager();
			}
			return instance;
		}
	}

	// Negative when the time is unknown.
	public long GetServerTime()
	{
		return Platform.GetServerTime();
	}

	// Whole UTC days from b to a, e.g. 23:59 and 00:01 the next day differ by 1.
	public long DiffDayOfTime(long a, long b)
	{
		return a / 86400 - b / 86400;
	}
}
