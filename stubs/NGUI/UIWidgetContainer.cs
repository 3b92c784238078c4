// Stands in for NGUI's UIWidgetContainer, the base of the clickable widgets.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
