/// <summary>
/// Values of the analytics user property that tells which event a player took part in.
/// </summary>
public enum UserPropertyType
{
	None,
	Gift,
	Tournament,
	Trophy
}
