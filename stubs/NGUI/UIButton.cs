// Stands in for NGUI's UIButton: holds its sprite names; a click (OnClick) runs its onClick delegates.
using System.Collections.Generic;

public class UIButton : UIWidgetContainer
{
	public static UIWidgetContainer blockWidget;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public string normalSprite { get; set; }
	/// <summary>
	/// A stored flag; NGUI's isEnabled follows the collider.
	/// </summary>
	public bool isEnabled { get; set; } = true;

	public void OnClick()
	{
		if (!isEnabled) return;
		if (blockWidget != null && blockWidget != this) return;
		EventDelegate.Execute(onClick);
	}
}
