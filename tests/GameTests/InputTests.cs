using EscapeSystem.ObjReferenceInterface;
using UI;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class InputTests : StageTest
	{
		[Fact]
		public void ATouchRunsTheBackgroundOrCloseUpObjectsHandlerUnlessTheUIOrALockIsInTheWay()
		{
			var rig = StageRig.Start<GameStage01>("Stage01", StageLifecycleTests.Stage01);
			var bed = rig.Ref<Bed>();

			// A touch on the UI layer stops there.
			rig.GoTo("ベッド");
			var pillow = StageRig.ScreenOf(rig.Bg("ベッド", "枕"), rig.BgCam.GetCamera);
			var cover = new GameObject("Cover") { layer = LayerMask.NameToLayer("UI") };
			cover.transform.SetParent(rig.UI.transform, false);
			cover.transform.position = rig.UI.GetUICamera.cachedCamera.ScreenToWorldPoint(pillow);
			cover.AddComponent<BoxCollider2D>();
			rig.Tap(pillow);
			Assert.False(bed.IsPillowUp);
			Object.Destroy(cover);
			EngineHost.Step();

			// Locked input is ignored.
			rig.Manager.EventLock(ToolBarType.All, true);
			rig.Tap(pillow);
			Assert.False(bed.IsPillowUp);
			rig.Manager.EventLock(ToolBarType.All, false);

			// Background object: its list names Room02Method.OnPillow, which runs the stage's pillow handler.
			rig.Tap(pillow);
			Assert.True(bed.IsPillowUp);

			// Close-up object: the toilet close-up's lid list names Room04Method.OnUrinalLid.
			rig.TapBg("トイレ", "トイレ");
			Assert.Equal("トイレ", rig.Manager.GetUpScreen.GetUpScreenName);
			rig.TapUp("トイレ", "蓋(閉)");
			Assert.True(rig.Ref<Urinal>().IsOpen);
			Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
		}
	}
}
