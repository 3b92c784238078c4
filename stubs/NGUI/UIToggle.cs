// Stands in for NGUI's UIToggle: holds its checked value.
public class UIToggle : UIWidgetContainer
{
	public bool value;
}
