/*
 * Story UI layer whose enter and exit hooks do nothing.
 */
using WFrame;
public class StoryUIController : BaseLayerWidget {
    public override void OnEnter() {
    }

    public override void OnExit() {
    }
}
