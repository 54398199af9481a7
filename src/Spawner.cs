using UnityEngine;

public class Spawner : MonoBehaviour {
    public GameObject ObjEnemy;

    /// <summary>
    /// Spawns one enemy per wave number at this spawner's position and rotation.
    /// </summary>
    public void Activate(int wave) {
        for (int i = 0; i < wave; ++i) {
            Instantiate(ObjEnemy, transform.position, transform.rotation);
        }
    }
}
