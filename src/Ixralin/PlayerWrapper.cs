/*
 * Forwards a yaw value to the current player character. The player is looked up again on every
 * call, and the call does nothing when no player exists.
 */
using UnityEngine;
using Cinemachine;
using Gamekit2D;
using Ixralin.Commands;

namespace Ixralin
{
    public class PlayerWrapper : MonoBehaviour
    {
        private PlayerCharacter instance;

        public void SetYaw(float yaw)
        {
            instance = PlayerCharacter.PlayerInstance;
            if (instance)
                instance.SetYaw(yaw);
        }
    }
}
