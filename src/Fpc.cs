using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson {
    /// <summary>
    /// The player's first-person controller; it stops once the player is dead.
    /// </summary>
    public class Fpc : MonoBehaviour {
        public void Death() {
            enabled = false;
        }
    }
}
