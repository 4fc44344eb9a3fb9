/*
 * A test UI component whose enter, exit and scene-done hooks are empty. Every Unity lifecycle
 * callback prints its own name, so per-frame callbacks such as Update, LateUpdate, FixedUpdate and
 * OnGUI log continuously.
 */
using UnityEngine;
using DG.Tweening;
using WFrame;

public class TestUIController : MonoBehaviour {
    public MenuKit menuKit;


    public void OnEnter() {
    }

    public void OnExit() {

    }

    public void OnSceneDone() {
        
    }


    void Awake() {
        print("Awake");
    }

    // Use this for initialization
    void Start() {
        print("Start");
    }
	
    void OnEnable() {
        print("OnEnable");
    }

    // Update is called once per frame
    void Update() {
        // Logs on every frame while the component is enabled.
        print("Update");
    }
    void LateUpdate() {
        print("LateUpdate");

    }
    void FixedUpdate() {
        print("FixedUpdate");

    }
    void OnGUI() {
        // Logs on each GUI event, which can be several times per frame.
        print("OnGUI");
    }
    void OnDisable() {
        print("OnDisable");

    }
    void OnDestroy() {
        print("OnDestroy");
    }
    void Reset() {
        print("Reset");
    }
}
