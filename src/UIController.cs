/*
 * Turns on the game-over panel set in the inspector when UIGameOver is called.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    [SerializeField]
    GameObject _gameOverPanel;

    public void UIGameOver()
    {
        _gameOverPanel.SetActive(true);
    }
}
