/*
 * The lamps of a number-key puzzle, as indexes into Tenkey2DBase's lamp list: lamp 0 flashes on a
 * wrong answer and lamp 1 stays lit once it is solved.
 */

namespace Tenkey.Extention
{
	public enum TenkeySystemInfo
	{
		Err = 0,
		Success = 1
	}
}
