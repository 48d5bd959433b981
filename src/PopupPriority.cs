/// <summary>
/// Order in which queued map popups are shown: a lower value comes first.
/// </summary>
public enum PopupPriority
{
	RuntimeCondition = 0,
	League = 1,
	Ghost = 2,
	Boost = 3
}
