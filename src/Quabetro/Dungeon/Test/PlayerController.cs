/*
 * Moves the object along its local x and z axes from the Horizontal and Vertical input axes,
 * scaled by Speed and frame time. It also places the camera at height 20 over the object's x and z
 * position.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Quabetro.Dungeon.Test
{
    public class PlayerController: MonoBehaviour
    {
        [field: SerializeField]
        public float Speed { get; set; } = 1.0f;

        [SerializeField]
        public Camera Camera;

        void Start()
        {
        }

        void Update()
        {
            var x = Input.GetAxis("Horizontal");
            var z = Input.GetAxis("Vertical");

            x *= Speed * Time.deltaTime;
            z *= Speed * Time.deltaTime;

            transform.Translate(x, 0, z);

            var pos = transform.position;

            Camera.transform.position = new Vector3(pos.x, 20.0f, pos.z);
        }
    }
}
