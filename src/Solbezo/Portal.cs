/*
 * A portal that turns to face the local player's head every frame. It shows its Pin only when the
 * player's aim camera points roughly toward it and the distance lies within a set band. Another
 * method teleports the player to the portal.
 */
using UnityEngine;

namespace Solbezo
{
    public class Portal : MonoBehaviour
    {

        public float TeleportSpeed = 1.0f;


        /// <summary>
        /// Largest angle in degrees between the aim camera's forward and the head-to-portal
        /// direction at which the pin still shows.
        /// </summary>
        public float AppearAngle;
        /// <summary>
        /// x and y are exclusive minimum and maximum distances from the head.
        /// </summary>
        public Vector2 AppearRange;

        public GameObject Pin;

        // Use this for initialization
        void Start()
        {
        }


        // Update is called once per frame
        void Update()
        {
            // Unity's overloaded check also treats a destroyed player object as missing.
            if (!LocalPlayer.Instance)
                return;

            Vector3 position = LocalPlayer.Instance.Head.position;
            Vector3 direction = transform.position - position;
            transform.LookAt(position);

            // With AppearAngle 30 and range (2, 50), a portal 10 units away and 20 degrees off the
            // aim shows its pin; at 1 unit away it hides.
            if (Vector3.Angle(LocalPlayer.Instance.AimCamera.transform.forward, direction) < AppearAngle &&
                direction.magnitude > AppearRange.x && direction.magnitude < AppearRange.y)
            {
                Pin.SetActive(true);
            }
            else
            {
                Pin.SetActive(false);
            }
        }


        public void OnPointerEnter()
        {
        }

        public void OnPointerExit()
        {
         
        }

        public void OnPointerClick()
        {
           
        }

        /// <summary>
        /// Moves the local player to this portal's position at TeleportSpeed.
        /// </summary>
        public void 何志豪要飞上天上()
        {
            LocalPlayer.Instance.Teleport(transform.position, TeleportSpeed);
        }


    }
}
