using FxProNS;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace GameTests
{
	public class CameraTests : StageTest
	{
		[Fact]
		public void BloomFollowsTheShownCameraAndBlurCoversTheStageBehindCloseUpsAndTheMenu()
		{
			var rig = StageRig.Build<GameStage00>("Stage00");
			// As a scene leaves them: every effect off until the game switches it on.
			foreach (var c in rig.Manager.GetComponentsInChildren<MonoBehaviour>(true))
				if (c is BloomOptimized || c is FxPro || c is Gauss) c.enabled = false;
			rig.RunToInit();
			rig.FinishIntro();
			BloomOptimized Bloom(BaseCamera cam) => Get<BloomOptimized>(cam, "bloom");
			bool Blur(BaseCamera cam) => Get<Gauss>(cam, "gauss").enabled;
			// No Android API level here: Unity's bloom, not FxPro.
			Assert.True(Bloom(rig.BgCam).enabled);
			Assert.False(Get<FxPro>(rig.BgCam, "fxpro").enabled);

			var up = rig.Manager.GetUpScreen;
			Bloom(rig.UpCam).threshold = 0.5f;
			up.Show("机");
			Assert.False(Bloom(rig.BgCam).enabled);
			Assert.True(Bloom(rig.UpCam).enabled);
			Assert.True(rig.BgCam.IsUpEffect && Blur(rig.BgCam));

			// The menu over a close-up keeps the overlay, moves the blur to the close-up camera, and back.
			rig.Press(rig.ToolBar, "OnHome");
			Assert.True(rig.BgCam.IsUpEffect && Blur(rig.UpCam) && !Blur(rig.BgCam));
			rig.Press(rig.Menu, "OnBack");
			Assert.True(rig.BgCam.IsUpEffect && Blur(rig.BgCam) && !Blur(rig.UpCam));

			rig.UpCam.SetBloomValue(0.9f, 3f, 0f);
			rig.UpCam.SetBloomValue(0.8f);
			Assert.Equal(3f, Bloom(rig.UpCam).intensity);
			up.AllClose();
			Assert.True(Bloom(rig.BgCam).enabled);
			Assert.False(Bloom(rig.UpCam).enabled);
			Assert.Equal(0.5f, Bloom(rig.UpCam).threshold);
			Assert.False(rig.BgCam.IsUpEffect || Blur(rig.BgCam));

			// At API level 18 the shown camera's bloom is FxPro's instead.
			EngineHost.SetAndroidJava("android.os.Build$VERSION", "SDK_INT", 18);
			up.Show("机");
			Assert.True(Get<FxPro>(rig.UpCam, "fxpro").enabled && !Bloom(rig.UpCam).enabled);
			up.AllClose();
			Assert.True(Get<FxPro>(rig.BgCam, "fxpro").enabled && !Bloom(rig.BgCam).enabled);
			Assert.False(Get<FxPro>(rig.UpCam, "fxpro").enabled);
			Assert.Empty(EngineHost.Errors);

			// CameraFOV scales 115° with the screen height (1136 px here, on a 640 px width) against 960 px.
			var cam = new GameObject("Camera3D").AddComponent<Camera>();
			cam.gameObject.AddComponent<CameraFOV>();
			EngineHost.Step();
			Assert.Equal(115f * Screen.height / 960f, cam.fieldOfView, 3);
			EngineHost.SetScreenSize(1080, 1920);
			cam = new GameObject("Camera3D").AddComponent<Camera>();
			cam.gameObject.AddComponent<CameraFOV>();
			EngineHost.Step();
			Assert.Equal(115f * 640f * 1920f / 1080f / 960f, cam.fieldOfView, 3);
		}
	}
}
