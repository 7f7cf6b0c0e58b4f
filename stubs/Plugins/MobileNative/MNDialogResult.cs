// Stand-in for Mobile Native Popups' MNDialogResult: the button a native dialog was answered with.
public enum MNDialogResult
{
	YES,
	NO
}
