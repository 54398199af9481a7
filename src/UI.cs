/*
 * Shows the game-over object when GameOver is called.
 */
using UnityEngine;

public class UI : MonoBehaviour {
    public GameObject ObjGameOver;

    public void GameOver() {
        ObjGameOver.SetActive(true);
    }
}
