// Stands in for NGUI's UIFont (a bitmap font asset); holds nothing.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
