/*
 * Shows a reward popup. The given index selects the sprite in rewardSprite and a fixed display
 * name for indices 0 to 18, and then the window's object is activated.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardWindow : MonoBehaviour
{
    public Image RewardImage;
    public Text ItemName;

    /// <summary>
    /// Must have an entry for every index passed to ActiveReward; an index past its end throws
    /// before the window opens.
    /// </summary>
    public Sprite[] rewardSprite;

    public void ActiveReward(int index)
    {
        RewardImage.sprite = rewardSprite[index];

        // An index outside 0 to 18 leaves the name text from the previous reward.
        switch (index)
        {
            case 0:
                ItemName.text = "고블린 요강";
                break;
            case 1:
                ItemName.text = "최고급 보석";
                break;
            case 2:
                ItemName.text = "강냉이";
                break;
            case 3:
                ItemName.text = "어린이 망원경";
                break;
            case 4:
                ItemName.text = "오크 팬티";
                break;
            case 5:
                ItemName.text = "메모장";
                break;
            case 6:
                ItemName.text = "포탈 지도";
                break;
            case 7:
                ItemName.text = "오우거 팬티";
                break;
            case 8:
                ItemName.text = "다이아몬드";
                break;
            case 9:
                ItemName.text = "구운고기";
                break;
            case 10:
                ItemName.text = "포탈 설계도";
                break;
            case 11:
                ItemName.text = "초보의 열정";
                break;
            case 12:
                ItemName.text = "중수의 열정";
                break;
            case 13:
                ItemName.text = "고수의 열정";
                break;
            case 14:
                ItemName.text = "폐인의 열정";
                break;
            case 15:
                ItemName.text = "죽은자의 선물";
                break;
            case 16:
                ItemName.text = "댄싱오우거 드럼";
                break;
            case 17:
                ItemName.text = "황금고블린 상자";
                break;
            case 18:
                ItemName.text = "드래곤의 보물";
                break;
        }
        
        gameObject.SetActive(true);
    }


}
