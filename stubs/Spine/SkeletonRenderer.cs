// Stands in for spine-unity's SkeletonRenderer: holds the skeleton and skin name; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		[System.NonSerialized] public Skeleton skeleton = new Skeleton();
		public string initialSkinName;
	}
}
