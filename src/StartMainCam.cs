/*
 * Starts a game with a bought item box: keeps the box in SecurityPlayerPrefs "GameItem" (read by
 * InvenManager's Awake in the game) and loads the game scene through SceneLoader.
 */
using UnityEngine;

public class StartMainCam : MonoBehaviour
{
    const int GameScene = 2;

    public void BuyItemGameStart(int index)
    {
        SecurityPlayerPrefs.SetInt("GameItem", index);
        SecurityPlayerPrefs.Save();
        SceneLoader.current.OnPlay(GameScene);
    }
}
