/*
 * Optional hook of a room object (ReferenceEvent.OnShow): when a stage sets it, it runs in place
 * of the object's default tap action (its close-up and hint text).
 */

namespace EscapeSystem.ObjReferenceInterface.Event
{
	public delegate void Show();
}
