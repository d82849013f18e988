/*
 * Spins a target around its local z axis, once or repeatedly, with an optional pause between
 * turns.
 */
using UnityEngine;

public class RotationAnim : MonoBehaviour {

    enum Orientation {
        CCW,
        CW,
    }

    [SerializeField]
    private GameObject m_Target;
    [SerializeField]
    private Orientation m_Orientation = Orientation.CW;
    [SerializeField]
    private float m_Speed = 5;
    [SerializeField]
    private bool m_Loop;
    [SerializeField]
    private float m_LoopInterval;
    [SerializeField]
    private bool m_RotateOnStart;

    private bool rotating;
    private Vector3 currAngle = Vector3.zero;
    private Coroutine nextCoroutine;

    void Start() {
        currAngle = m_Target.transform.localEulerAngles;
        if (m_RotateOnStart) {
            StartRotate();
        }
    }

    System.Collections.IEnumerator Next(float delay) {
        yield return new WaitForSeconds(delay);
        currAngle.z = 0;
        m_Target.transform.localEulerAngles = currAngle;
        rotating = true;
    }

    void Update() {
        if (rotating) {
            // m_Speed is degrees per frame at 60 fps: 5 gives 300 degrees a second, so one turn
            // takes 1.2 seconds.
            float delta = m_Speed * Time.deltaTime * 60;
            currAngle.z = m_Orientation == Orientation.CCW ? currAngle.z + delta : currAngle.z - delta;

            // After a full turn the angle resets to 0. Rotation stops unless looping; with a
            // positive interval it pauses and Next resumes it, and with a zero interval it
            // continues.
            if (currAngle.z >= 360 || currAngle.z <= -360) {
                currAngle.z = 0;
                if (!m_Loop) {
                    rotating = false;
                } else {
                    if (m_LoopInterval > 0) {
                        rotating = false;
                        nextCoroutine = StartCoroutine(Next(m_LoopInterval));
                    }
                }
            }
            m_Target.transform.localEulerAngles = currAngle;
        }
    }

    public void StartRotate() {
        rotating = true;
    }

    /// <summary>
    /// Cancels any pending loop restart. reset only zeroes z; x and y keep their values from Start.
    /// </summary>
    public void StopRotate(bool reset = true) {
        rotating = false;
        if (nextCoroutine != null) {
            StopCoroutine(nextCoroutine);
        }
        if (reset) {
            currAngle.z = 0;
            m_Target.transform.localEulerAngles = currAngle;
        }
    }
}
