/*
 * Turns Unity's Update, LateUpdate and FixedUpdate callbacks into named Messenger broadcasts. A
 * paused flag switches each callback to its UnPausable event name, and Pause and Resume set that
 * flag and broadcast their own events.
 */
using UnityEngine;

public class UpdateManager : MonoBehaviour {
    public static string EVENT_UPDATE                   = "Update";
    public static string EVENT_UPDATE_UNPAUSABLE        = "UpdateUnPausable";
    public static string EVENT_LATE_UPDATE              = "LateUpdate";
    public static string EVENT_LATE_UPDATE_UNPAUSABLE   = "LateUpdateUnPausable";
    public static string EVENT_FIXED_UPDATE             = "FixedUpdate";
    public static string EVENT_FIXED_UPDATE_UNPAUSABLE  = "FixedUpdateUnPausable";
    public static string EVENT_PAUSE                    = "Pause";
    public static string EVENT_RESUME                   = "Resume";

    private static UpdateManager mInstance;
    private bool paused;

    public UpdateManager() {}
 
    public static UpdateManager Instance {
        get { return mInstance; }
    }

    void Awake() {
        // The first instance to wake becomes Instance. Any later instance only logs an error and
        // leaves Instance pointing at the first.
        if (mInstance == null) {
            mInstance = this;
        } else {
            Debug.LogError("More than one instance of UpdateManager.", this);
        }
    }
     
    public void Update() {
        // Exactly one event goes out per frame: the normal name while running, the UnPausable name
        // while paused.
        if (!paused) {
            Messenger.Broadcast(EVENT_UPDATE);
        } else {
            Messenger.Broadcast(EVENT_UPDATE_UNPAUSABLE);
        }
    }
     
    public void LateUpdate() {
        if (!paused) {
            Messenger.Broadcast(EVENT_LATE_UPDATE);
        } else {
            Messenger.Broadcast(EVENT_LATE_UPDATE_UNPAUSABLE);
        }
    }
     
    public void FixedUpdate() {
        if (!paused) {
            Messenger.Broadcast(EVENT_FIXED_UPDATE);
        } else {
            Messenger.Broadcast(EVENT_FIXED_UPDATE_UNPAUSABLE);
        }
    }

    public void Pause() {
        paused = true;
        Messenger.Broadcast(EVENT_PAUSE);
    }
     
    public void Resume() {
        paused = false;
        Messenger.Broadcast(EVENT_RESUME);
    }
}
