using System;
using UI;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class StatusBarTests : GameTest
	{
		[Fact]
		public void TheStatusBarShowsTheClockAndTheBatteryReading()
		{
			var status = new GameObject("Status").AddComponent<UIStatus>();
			var time = new GameObject("Time").AddComponent<UITime>();
			var battery = new GameObject("Battery").AddComponent<UIBattery>();
			var clock = new GameObject("TimeLabel").AddComponent<UILabel>();
			var percent = new GameObject("BatteryLabel").AddComponent<UILabel>();
			var gauge = new GameObject("Gauge").AddComponent<UI2DSprite>();
			Set(time, "timelabel", clock);
			Set(battery, "batterylabel", percent);
			Set(battery, "batterylevel", gauge);
			Set(status, "uitime", time);
			Set(status, "uibattery", battery);

			// Read before and after, in case the minute turns in between.
			string Clock(double minutes) => DateTime.Now.AddMinutes(minutes).ToShortTimeString();
			string before = Clock(0), later = Clock(90);
			EngineHost.Step();
			Assert.Contains(clock.text, new[] { before, Clock(0) });
			Assert.Equal(clock.text, status.GetTime());
			Assert.Contains(status.GetAddTime(90), new[] { later, Clock(90) });

			// Off Android the battery plugin reads 0: the first poll draws it as an empty red gauge.
			Assert.Equal("0", percent.text);
			Assert.Equal(Color.red, gauge.color);
			Assert.Equal(0f, gauge.fillAmount);
			Assert.True(status.GetBatteryLevel(0, 30));
			Assert.False(status.GetBatteryLevel(30, 50));
		}
	}
}
