/*
 * Spins a rigidbody about its local x axis with the arrow keys and feeds its spin to a material's
 * _MotionAmount value.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    static class Uniforms
    {
        /// <summary>
        /// Caches the property id so Update does not look up the name every frame.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {

        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0), ForceMode.Acceleration);
        }

        // A little trick to convert angular velocity into something that can be piped to shader land and is magnitude
        // independent.
        var v = -m_Rigidbody.angularVelocity.x / 100;
        if (motionVectorRenderer)
        {
            // The cap of 100 on maxAngularVelocity keeps v between -1 and 1 before the clamp. An
            // angularVelocity.x of -40 gives 0.4, which is clamped to 0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(v, -0.25f, 0.25f));
        }
    }
}
