// J25: the clipboard helper on a machine that is not Android.
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class ClipboardTests : GameTest
	{
		[Fact]
		public void OffAndroidTheTextIsKeptThoughNoJavaClipboardTakesIt()
		{
			// There is no Android activity here, so the hand-over to Java fails; the helper still
			// keeps the text for its getter.
			Record.Exception(() => ClipBoardHelper.ClipBoard = "脱出コード 1234");

			Assert.Equal("脱出コード 1234", ClipBoardHelper.ClipBoard);
			Assert.Contains("apilevel->0", EngineHost.Logs);
		}
	}
}
