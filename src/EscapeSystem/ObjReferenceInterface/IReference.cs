/*
 * A room object (bed, desk, urinal, ...) that ObjReferenceGroup initialises with the stage's
 * manager: it registers its tap handlers and finds its close-up parts.
 */

namespace EscapeSystem.ObjReferenceInterface
{
	public interface IReference
	{
		void Init(BaseGameManager manager);
	}
}
