/*
 * The hooks a close-up view (UpObj) runs when it is shown and when it is closed.
 */

namespace EscapeSystem
{
	public interface IObjShowEvent
	{
		void Show();
		void Close();
	}
}
