// Stands in for NGUI's UIAtlas (a sprite atlas asset); holds nothing.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
