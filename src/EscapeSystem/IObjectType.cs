/*
 * The values of IObjEvent.type. BgObjEvent and UpObjEvent set 0 for a 2D part and 1 for a 3D
 * part; DirectionChange marks a part that turns the view, after which InputEventTrigger holds
 * further taps off for a moment.
 */

namespace EscapeSystem
{
	public static class IObjectType
	{
		public static class ObjType
		{
			public const int Object2D = 0;
			public const int Object3D = 1;
			public const int DirectionChange = 2;
		}
	}
}
