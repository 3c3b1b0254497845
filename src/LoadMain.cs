/*
 * Sends the player to a scene chosen by the stored "Tuto" progress value, advancing that value on
 * each call. The first call loads scene 3, the second loads scene 4, and every later call loads
 * scene 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadMain : MonoBehaviour {

    public static void GoMain() {
        // An unset key reads as 0, so a fresh install starts at scene 3. Each branch writes the
        // next value before loading, so the step is saved even if the scene load is interrupted.
        if(PlayerPrefs.GetInt("Tuto",0) == 0) {
            PlayerPrefs.SetInt("Tuto",1);
            SceneManager.LoadScene(3);//튜토리얼
        } else if (PlayerPrefs.GetInt("Tuto", 0) == 1) {
            PlayerPrefs.SetInt("Tuto", 2);
            SceneManager.LoadScene(4);//튜토리얼
        } else if (PlayerPrefs.GetInt("Tuto", 0) == 2) {
            PlayerPrefs.SetInt("Tuto", 3);
            SceneManager.LoadScene(1);//로비
        } else {
            SceneManager.LoadScene(1);//로비
        }
    }
    /// <summary>
    /// Same progression as GoMain, but callable on an instance.
    /// </summary>
    public void GoMain2() {
        if (PlayerPrefs.GetInt("Tuto") == 0) {
            PlayerPrefs.SetInt("Tuto", 1);
            SceneManager.LoadScene(3);//튜토리얼
        } else if (PlayerPrefs.GetInt("Tuto", 0) == 1) {
            PlayerPrefs.SetInt("Tuto", 2);
            SceneManager.LoadScene(4);//튜토리얼
        } else if (PlayerPrefs.GetInt("Tuto", 0) == 2) {
            PlayerPrefs.SetInt("Tuto", 3);
            SceneManager.LoadScene(1);//로비
        } else {
            SceneManager.LoadScene(1);//로비
        }
    }
}
