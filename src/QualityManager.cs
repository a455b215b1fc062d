// The quality tier the player's device runs at, read by PerformManager.
public enum Quality
{
	Worst,
	Low,
	Medium,
	High
}

public static class QualityManager
{
	public static Quality CurrentQuality = Quality.High;
}
