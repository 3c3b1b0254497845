/*
 * Shows one tip at a time, pairing a sprite from spriteArray with a message picked by the same
 * index. Awake registers the shared instance and shows tip 0. Pre and Next step back or forward
 * within the array's range, while SetTipIndex only moves forward.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipListManager : MonoBehaviour {
    public Text TipText;
    public Image TipImage;
    // 팁 내용 알려줌

    int Tipcount = 0; // 내가 본 팁 개수

    public Sprite[] spriteArray; // 이미지 배열

    public static TipListManager current;

    void TipMsgList(int index) {
        // Indices past 5 change only the image and leave the previous text in place.
        TipImage.sprite = spriteArray[index];
        switch (index) {
            case 0:
                TipText.text = "배고파 죽기싫으면 열매 부터 찾아.";
                break;
            case 1:
                TipText.text = "나무를 패서 도끼를 만들어.";
                break;
            case 2:
                TipText.text = "나무 15개 돌 5개로 모닥불을 만들어.";
                break;
            case 3:
                TipText.text = "나무 10개와 돌 10개로 가방을 만들어.";
                break;
            case 4:
                TipText.text = "고블린을 죽여 고기를 얻어.";
                break;
            case 5:
                TipText.text = "좌측 상단에 지도를 열어 위로 전진하라!";
                // Fifteen seconds after tip 5 is shown, DisableThis deactivates the whole
                // GameObject.
                Invoke("DisableThis", 15);
                break;
        }
    }

    private void Awake() {
        if (current == null) {
            current = this;
        } else {
            // A second instance logs this but still shows its tip, and current keeps pointing at
            // the first.
            Debug.LogError("Not Single TipListManager");
        }
        TipMsgList(Tipcount);

    }
    public void Pre() {
        Tipcount -= 1;
        if (Tipcount <= 0) {
            Tipcount = 0;
        }
        TipMsgList(Tipcount);
    }

    public void Next() {
        Tipcount += 1;
        if (Tipcount >= spriteArray.Length) {
            Tipcount = spriteArray.Length -1;
        }
        TipMsgList(Tipcount);
    }

    public void SetTipIndex(int index) { //현재보다 높은 인덱스만 설정가능.
        // For example, at tip 2, calling SetTipIndex(1) or SetTipIndex(2) does nothing, while
        // SetTipIndex(4) shows tip 4.
        if (index > Tipcount) { // 중복실행 방지
            Tipcount = index;
        } else {
            return;
        }

        if (Tipcount >= spriteArray.Length) {
            Tipcount = spriteArray.Length - 1;
        }
        TipMsgList(Tipcount);
    }
    public void DisableThis() {
        this.gameObject.SetActive(false);
    }
}
