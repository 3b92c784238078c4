/*
 * Renders a camera once into an off-screen texture the size of the screen, copies the pixels into
 * a Texture2D, encodes them as PNG and writes the file under exportPath. The file name carries the
 * size and the local time. Both textures are destroyed after use, and the action finishes in
 * OnEnter.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Camera)]
	public class SetCameraCapture : FsmStateAction
	{
		[CheckForComponent(typeof (Camera)), RequiredField]
		public FsmOwnerDefault gameObject;

		public FsmString exportPath;

		public override void Reset()
		{
			gameObject = null;
			exportPath = string.Empty;
		}

		public override void OnEnter()
		{
			var go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
			if(go == null) {
				Finish();
				return;
			}
			var camera = go.GetComponent<Camera>();
			
			var wigth	= Screen.width;
			var height	= Screen.height;
			
			var render	= new RenderTexture(wigth, height, 24);
			camera.targetTexture = render;
			var texture = new Texture2D(wigth, height, TextureFormat.RGB24, false);
			camera.Render();

			// ReadPixels reads from the active render texture, so render is made active first;
			// afterwards both it and the camera target are reset to null.
			RenderTexture.active = render;
			texture.ReadPixels(new Rect(0, 0, wigth, height), 0, 0);
			camera.targetTexture = null;
			RenderTexture.active = null;
			Object.Destroy(render);
			
			var bytes = texture.EncodeToPNG();
			Object.Destroy(texture);

			var filePath = ScreenShotName(exportPath.Value, wigth, height);
			DMFile.WriteAllBytes(filePath, bytes);	
			
			Finish();
		}
		
		public static string ScreenShotName(string export, int width, int height)
		{
			// For example, export "shots" at 1920x1080 gives shots/screen_1920x1080_ followed by a
			// timestamp and .png; the timestamp has one-second resolution.
			return string.Format("{0}/screen_{1}x{2}_{3}.png", export, width, height,
			                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
		}
	}
}
