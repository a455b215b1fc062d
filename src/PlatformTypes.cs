// Types Platform uses: its listener delegates and the local notification ids.
public delegate void OnPurcasePackageSuccess(int packageIdx);

public delegate void OnFullSCreenExitClosedListener();

public enum Notification
{
	NOTIFICATION_DAILY_BONUS = 1,
	NOTIFICATION_COME_BACK = 2
}
