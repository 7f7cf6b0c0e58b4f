/*
 * A UI part that UIManager initialises with the stage's manager when the scene starts, inactive
 * parts included.
 */

namespace UI
{
    public interface IUIObject
    {
        void Init(BaseGameManager manager);
    }
}
