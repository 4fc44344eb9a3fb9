/*
 * Frames the model for each dressing stage by passing a fixed scale and position to its
 * ActionKit's RunSpawn. In the editor, Start waits one frame and then applies the framing that
 * matches the serialized state.
 */
using UnityEngine;
using System.Collections;

public class MakeupModel : MonoBehaviour {

    [System.Serializable]
    public enum ModelState {
        NONE = 0,
        MAKEUP = 1,
        DRESSUP = 2
    }

    public ModelState state;
    public GameObject spBackground;

    private WFrame.ActionKit kitModel;

    IEnumerator Start ()
    {
        this.kitModel = this.GetComponent<WFrame.ActionKit> ();

        yield return new WaitForEndOfFrame ();

        if (WFrame.GameKit.isEdior) {
            switch (this.state) {
            case ModelState.MAKEUP:
                this.SwitchToModelMakeup ();
                break;
            case ModelState.DRESSUP:
                this.SwitchToModelDressup ();
                break;
            }
        }
    }

    public void SwitchToModelMakeup ()
    {
        float scale = 3f;
        Vector2 pos = new Vector2 (-3.65f, -42.39f);
        this.kitModel.RunSpawn (scale, pos, 1f);
    }

    public void SwitchToModelDressup ()
    {
        float scale = 0.95f;
        Vector2 pos = new Vector2 (-1f, -10.5f);
        // The dress framing is the only one that turns on the background once its move ends, and
        // only if a background is assigned.
        this.kitModel.RunSpawn (scale, pos, 0.5f, true, delegate {
            if (null != this.spBackground) {
                this.spBackground.SetActive (true);
            }
        });
    }

    public void SwitchToModelHair ()
    {
        float scale = 1.8f;
        Vector2 pos = new Vector2 (-2.3f, -24.45f);
        this.kitModel.RunSpawn (scale, pos);
    }

    public void SwitchToModelBody ()
    {
        float scale = 2f;
        Vector2 pos = new Vector2 (-2f, -26.5f);
        this.kitModel.RunSpawn (scale, pos);
    }

    /// <summary>
    /// Free framing for callers that supply their own scale and target position.
    /// </summary>
    public void SwitchToModel (float scale, Vector2 toPos)
    {
        this.kitModel.RunSpawn (scale, toPos);
    }

}
