/// <summary>
/// A screen with its own say over the back button: StackManager asks OnBackButton before it
/// closes the screen, and a screen that returns false stays open.
/// </summary>
public interface INavigationController
{
	bool OnBackButton();
}
