/*
 * Copies four sprite names into the UIButton on the target object, either once on entering the
 * state or again every frame when everyFrame is set. OnEnter finds the object, caches its UIButton
 * in a field and stops early with a warning if either is missing. OnUpdate reuses that cached
 * button, so it relies on OnEnter having found one first.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	[Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
	public class NguiButtonSetSpriteName : FsmStateAction
	{
		#region Fields
		[Tooltip("The GameObject on which there is a UILabel")]
		[RequiredField]
		[CheckForComponent(typeof(UISprite))]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		public FsmString normalSpriteName;
		public FsmString hoverSpriteName;
		public FsmString pressedSpriteName;
		public FsmString disabledSpriteeName;

		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;

		/// <summary>
		/// Cached by OnEnter and read by SetSpriteNames on every later call.
		/// </summary>
		private UIButton uiButton;
		#endregion Fields

		#region Methods
		public override void Reset()
		{
			gameObject = null;
			normalSpriteName = null;
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			if (go == null)
			{
				LogWarning("no gameObject");
				Finish();
				return;
			}

			uiButton = go.GetComponent<UIButton>();
			if (uiButton == null)
			{
				LogWarning("no UILabel");
				Finish();
				return;
			}

			SetSpriteNames();
			// Without everyFrame the action finishes here, so OnUpdate never runs.
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			SetSpriteNames();
		}

		private void SetSpriteNames()
		{
			uiButton.normalSprite = normalSpriteName.Value;
			uiButton.hoverSprite = hoverSpriteName.Value;
			uiButton.pressedSprite = pressedSpriteName.Value;
			uiButton.disabledSprite = disabledSpriteeName.Value;
		}
		#endregion Methods
	}
}
