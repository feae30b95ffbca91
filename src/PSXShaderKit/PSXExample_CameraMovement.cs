using UnityEngine;

namespace PSXShaderKit
{
    /// <summary>
    /// Camera movement for the demoscene, camera moves with the arrow keys or WASD keys
    /// This is just for moving the camera around in the demoscene
    /// if you want to copy this script into a project it should work if you add it to the main camera component.
    /// </summary>
    public class PSXExample_CameraMovement : MonoBehaviour
    {
        public float speed = 0.5f;

        void Start()
        {
        
        }
        
        void Update()
        {
            // Forward and right are flattened so pitch never changes height. They are not
            // renormalized, so at 60° pitch forward speed halves.
            transform.position += new Vector3(transform.forward.x, 0, transform.forward.z) * Input.GetAxis("Vertical") * speed * Time.deltaTime;
            transform.position += new Vector3(transform.right.x, 0, transform.right.z) * Input.GetAxis("Horizontal") * speed * Time.deltaTime;
        }
    }
}
