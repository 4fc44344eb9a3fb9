/*
 * Story view whose enter and exit hooks do nothing.
 */
using WFrame;
public class StoryViewController : BaseView {
    public void OnEnter() {
    }

    public void OnExit() {
    }
}
