/*
 * Setting either index attaches the slot name plus the number, so index 3 on slot "weapon" gives
 * "weapon3".
 */
using UnityEngine;
using Spine.Unity;

public class MadSpineAttachmentControl : MonoBehaviour
{
	public string weaponSlot = "weapon";
	public string armorSlot = "armor";

	public int WeaponSkinIndex
	{
		set { GetComponent<SkeletonAnimation>().skeleton.SetAttachment(weaponSlot, weaponSlot + value); }
	}

	public int ArmorSkinIndex
	{
		set { GetComponent<SkeletonAnimation>().skeleton.SetAttachment(armorSlot, armorSlot + value); }
	}
}
