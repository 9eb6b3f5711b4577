/// <summary>
/// Receives click events and hover changes, passing a hovered flag.
/// </summary>
public interface IClickEventListener
{
	void OnClickEvent();
	void OnHoverEvent(bool a_bIsHovered);
}
