/*
 * Holds a level entry's three UI images, game state, name and scene name.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
    public Image backgroundImage;
    public Image contentImage;
    public Image selectionImage;

    public GameState gameState;
    public string levelName;
    public string levelScene;
}
