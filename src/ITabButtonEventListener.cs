/// <summary>
/// Notifies a listener when its tab button becomes selected or deselected.
/// </summary>
public interface ITabButtonEventListener
{
	void OnTabButtonSelectedEvent();

	void OnTabButtonDeselectedEvent();
}
