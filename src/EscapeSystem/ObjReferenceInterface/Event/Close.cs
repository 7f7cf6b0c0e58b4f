/*
 * Optional hook of a room object (ReferenceEvent.OnClose), the close-side twin of Show.
 */

namespace EscapeSystem.ObjReferenceInterface.Event
{
	public delegate void Close();
}
