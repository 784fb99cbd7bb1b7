/*
 * Shakes the battle camera a set delay after this object is enabled, using the battle controller's
 * shake component and the tuning values in the public fields.
 */
using UnityEngine;

public class JalralinAutoShake : MonoBehaviour {
    private Thinksquirrel.Utilities.CameraShake m_Shake;
    public int NumberOfShakes = 2;
    public Vector3 ShakeAmount = Vector3.one;
    public Vector3 RotationAmount = Vector3.one;
    public float Distance = 0.1f;
    public float Speed = 50.0f;
    public float Decay = 0.2f;

    public float delay = 0.5f;

    public void Start() {
        // Looked up once, so a shake component added to the battle controller later is never seen.
        m_Shake = JalralinBattleCtrl.shared.shakeCtrl;
    }

    public void OnEnable() {
        // Cancelling first leaves at most one shake pending when the object is re-enabled before
        // the delay runs out.
        CancelInvoke("playShake");
        Invoke("playShake", delay);
    }

    public void OnDisable() {
        CancelInvoke("playShake");
    }

    protected void playShake() {
        if (m_Shake != null) {
            m_Shake.Shake(m_Shake.shakeType, 
                          NumberOfShakes, 
                          ShakeAmount,
                          RotationAmount,
                          Distance, 
                          Speed, 
                          Decay,
                          1, 
                          true, null);
        }
    }
}
