/*
 * Pop-up that shows itself and writes a message built from the gold amount passed to
 * OnActiveWindow.
 */
using UnityEngine;
using UnityEngine.UI;
public class GoldRewardWindow : MonoBehaviour {

    public Text GoldText;

	public void OnActiveWindow(int gold)
    {
        gameObject.SetActive(true);
        GoldText.text = gold + "개의 골드를 얻었습니다!";
    
    }
}
