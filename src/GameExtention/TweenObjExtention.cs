/*
 * The tweener kinds that TweenObj's Play, Reset, SetFinishEvent and SetEnable act on, one bit
 * each, so that several can be chosen at once (Position | Rotation).
 */
using System;

namespace GameExtention
{
	public static class TweenObjExtention
	{
		[Flags]
		public enum TweenerType
		{
			None = 0,
			Position = 1,
			Rotation = 2,
			Scale = 4,
			Alpha = 8,
			Color = 16
		}
	}
}
