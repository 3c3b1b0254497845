/*
 * Runs NPC quest dialogue. NPCManager's proximity loop calls DisActive and BtnActive to set the
 * selected quest index and show the talk button. OnTextActive then opens either the request window
 * or, for quests TrophyManager has recorded as cleared, a random hint in the result window.
 * OnYesclick checks the inventory for the selected quest's items, removes them, records the
 * trophy, schedules the reward window 1.5 seconds later and shows a success or failure line. Quest
 * indices 0 to 10 map to fixed item types and amounts, and other scripts reach the single instance
 * through the static current field set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour {

    /// <summary>
    /// Request window opened by OnTextActive for quests not yet cleared and closed again by
    /// OnYesclick.
    /// </summary>
    public GameObject QWindow;
    /// <summary>
    /// Result window shared by OnYesclick's success or failure line and OnTextActive's hint lines
    /// for cleared quests.
    /// </summary>
    public GameObject RWindow;

    public Text TitleText;
    public Text ResultText;

    /// <summary>
    /// Set by Awake to the first instance; NPCManager and other scripts reach the manager only
    /// through this field.
    /// </summary>
    public static QuestManager current;

    public RewardWindow rewardWin;

    public GameObject Btn;

    /// <summary>
    /// Quest index chosen by BtnActive. -1 means no NPC is in range, and no switch case in this
    /// class matches it.
    /// </summary>
    int selectindex = -1; 
    /// <summary>
    /// Holds the cleared quest index until the delayed ActiveReward runs, because selectindex can
    /// be reset by DisActive or changed by BtnActive during the 1.5 second wait.
    /// </summary>
    int rewardindex = -1;

	void Update () {
	
	}

    /// <summary>
    /// Target of the Invoke in OnYesclick. It reads rewardindex rather than selectindex for the
    /// reason given on that field.
    /// </summary>
    void ActiveReward()
    {
        rewardWin.ActiveReward(rewardindex);
    }

    /// <summary>
    /// Grants a reward for Index only the first time. If TrophyManager already holds the index,
    /// nothing is recorded or shown, so two calls with 4 open the reward window once.
    /// </summary>
    public void ProphyRewardComplate(int Index)
    {
        if(!TrophyManager.current.CheckData(Index))
        {
            TrophyManager.current.SetData(Index);
            rewardWin.ActiveReward(Index);
        }
    }

    /// <summary>
    /// 퀘스트 성공,실패처리.
    /// </summary>
    public void OnYesclick()
    {
        // Stays false unless the selected case finds enough items, which also covers an absent
        // stack and an index outside 0 to 10.
        bool questClear = false;

        switch (selectindex)
        {
            // Each case removes the exact required amount only when the stack holds at least that
            // many. For example, 3 goblin items out of 3 leave 0, and changeCount then clears the
            // slot.
            case 0: // 고블린 3마리
                itemSlot goblinItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.GOBLIN);
                // The null check treats an absent stack the same as too few items, so nothing is
                // removed and the quest fails.
                if (goblinItem != null && goblinItem.GetItemCount() >= 3)
                {
                    goblinItem.changeCount(-3);
                    questClear = true;
                }
                break;
            case 1: // 잎 15개
                itemSlot leafItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.LEAF);
                if (leafItem != null && leafItem.GetItemCount() >= 15)
                {
                    leafItem.changeCount(-15);
                    questClear = true;
                }
                break;
            case 2: // 돌 15개
                itemSlot stonItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.STON);
                if (stonItem != null && stonItem.GetItemCount() >= 15)
                {
                    stonItem.changeCount(-15);
                    questClear = true;
                }
                break;
            case 3: // 금 10개
                itemSlot goldItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.GOLD);
                if (goldItem != null && goldItem.GetItemCount() >= 10)
                {
                    goldItem.changeCount(-10);
                    questClear = true;
                }
                break;
            case 4: // 오크 5마리
                itemSlot orcItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.ORC);
                if (orcItem != null && orcItem.GetItemCount() >= 5)
                {
                    orcItem.changeCount(-5);
                    questClear = true;
                }
                break;
            case 5: // 생고기 5개
                itemSlot rawmeatItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.RAWMEAT);
                if (rawmeatItem != null && rawmeatItem.GetItemCount() >= 5)
                {
                    rawmeatItem.changeCount(-5);
                    questClear = true;
                }
                break;
            case 6: // 모닥불 1개
                itemSlot CampfireItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.CAMPFIRE);
                if (CampfireItem != null && CampfireItem.GetItemCount() >= 1)
                {
                    CampfireItem.changeCount(-1);
                    questClear = true;
                }
                break;
            case 7: // 오우거 5마리
                itemSlot ogreItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.OGRE);
                if (ogreItem != null && ogreItem.GetItemCount() >= 5)
                {
                    ogreItem.changeCount(-5);
                    questClear = true;
                }
                break;
            case 8: // 다이아 20개
                itemSlot diamondItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.DIAMOND);
                if (diamondItem != null && diamondItem.GetItemCount() >= 20)
                {
                    diamondItem.changeCount(-20);
                    questClear = true;
                }
                break;
            case 9: // 구운고기 20개
                itemSlot cookedmeatItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.COOKEDMEAT);
                if (cookedmeatItem != null && cookedmeatItem.GetItemCount() >= 20)
                {
                    cookedmeatItem.changeCount(-20);
                    questClear = true;
                }
                break;
            case 10: // 자수정 30개
                itemSlot amthystItem = InvenManager.current.FindItem(itemSlot.ITEMTYPE.AMETHYST);
                // Quest 10 needs 30 amethyst: with 29, nothing is taken and the failure line is
                // shown.
                if (amthystItem != null && amthystItem.GetItemCount() >= 30)
                {
                    amthystItem.changeCount(-30);
                    questClear = true;
                }
                break;


        }

        // The trophy is written at once, so the next OnTextActive treats the quest as cleared,
        // while the reward window only appears 1.5 seconds later.
        if(questClear)
        {
            TrophyManager.current.SetData(selectindex);
            rewardindex = selectindex;
            // Invoke finds ActiveReward by its name string, so renaming that method stops the
            // reward window from opening.
            Invoke("ActiveReward",1.5f);
        }

        // The request window closes whether or not the quest succeeded.
        QWindow.SetActive(false);

        // Chooses the success or failure line for the same index. When no case matches, ResultText
        // keeps its previous text when RWindow opens.
        switch (selectindex)
        {
            case 0: // 고블린 3마리
                if (questClear)
                {
                    ResultText.text = "우왓 고블린을 3마리나 잡은거야!? 칭찬해";
                }
                else
                {
                    ResultText.text = "다 큰 어른이 고블린하나를 못잡는거야? 그래서 황금 고블린은 잡겠어?";
                }
                break;
            case 1: // 잎 15개
                if (questClear)
                {
                    ResultText.text = "덕분에 살았어 고마워!";
                }
                else
                {
                    ResultText.text = "배가고파.. 열매.. 열매를 줘..";
                }
                break;
            case 2: // 돌 15개
                if (questClear)
                {
                    ResultText.text = "이거면 집을 고칠수있겠지? 고마워!";
                }
                else
                {
                    ResultText.text = "뭐야 돌이 없잖아!! 주변에 돌이 이렇게 많은대 내 돌 하나가 없다니..";
                }
                break;
            case 3: // 금 10개
                if (questClear)
                {
                    ResultText.text = "우왓 금이잖아!? 이제 나도 금수저다!";
                }
                else
                {
                    ResultText.text = "이 거지가! 금도 없으면서!! 으..";
                }
                break;
            case 4: // 오크 5마리
                if (questClear)
                {
                    ResultText.text = "진짜 구해오다니 너 대단하구나!";
                }
                else
                {
                    ResultText.text = "빨리 조사하고 싶은대.. 언제쯤 받을 수 있을까?";
                }
                break;
            case 5: // 생고기 5개
                if (questClear)
                {
                    ResultText.text = "고맙네 자네 덕에 좀 살았네!";
                }
                else
                {
                    ResultText.text = "으.. 배고파 죽을거같아..";
                }
                break;
            case 6: // 모닥불 1개
                if (questClear)
                {
                    ResultText.text = "얼어 죽을 뻔 했는데 다행이야!";
                }
                else
                {
                    ResultText.text = "내가 얼어죽으면 비밀도 안알려줄꺼야..";
                }
                break;
            case 7: // 오우거 5마리
                if (questClear)
                {
                    ResultText.text = "이걸로 무언가 알아낼수 있을거같아! 고마워!";
                }
                else
                {
                    ResultText.text = "이건 정말 급한일이야 세상이 위험할 수도있어. 빨리 구해줘";
                }
                break;
            case 8: // 다이아 20개
                if (questClear)
                {
                    ResultText.text = "흐흐.. 고맙군 자네 복받을거야.";
                }
                else
                {
                    ResultText.text = "다이아좀 빨리 구해줘 현기증난단 말이야.";
                }
                break;
            case 9: // 구운고기 20개
                if (questClear)
                {
                    ResultText.text = "남을 위해 봉사하다니 자넨 분명 천국으로 갈걸세";
                }
                else
                {
                    ResultText.text = "우리 가난한 중생들이 배고픔과 싸우고있네 서두르게";
                }
                break;
            case 10: // 자수정 30개
                if (questClear)
                {
                    ResultText.text = "이거면 이세상의 비밀을 알아낼수 있겠어!!!";
                }
                else
                {
                    ResultText.text = "포탈이 열리면 무슨일이 벌어질지 궁금하지 않니?";
                }
                break;
        }

        // The result window opens on every path, including an unmatched index.
        RWindow.SetActive(true);
    }

    /// <summary>
    /// Called each tick by NPCManager for an NPC within 5 units. It stores the index that
    /// OnTextActive and OnYesclick will act on.
    /// </summary>
    public void BtnActive(int index)
    {
        selectindex = index;
        Btn.SetActive(true);
    }

    /// <summary>
    /// Called at the start of each NPCManager tick, before any BtnActive, so the button hides once
    /// the player has left every NPC's range.
    /// </summary>
    public void DisActive()
    {
        selectindex = -1;
        Btn.SetActive(false);
    }

    /// <summary>
    /// Talk button handler. For an uncleared quest it writes the request to TitleText and opens
    /// QWindow; for a cleared one it writes a random hint to ResultText and opens RWindow.
    /// </summary>
    public void OnTextActive()
    {
        // Read once, so the text chosen below and the window opened at the end always agree.
        bool cleared = TrophyManager.current.CheckData(selectindex);

        switch (selectindex)
        {
            case 0: // 고블린 3마리
                if(!cleared)
                {
                    TitleText.text = "조그만 고블린놈들이 동네를 어지럽히고있어 혼내주고 증거로 천 3조각만 나에게 줄래?";
                }
                else
                {
                    // Random.Range with int bounds excludes the upper bound, so this yields 0 or 1
                    // and one of the two hints is always chosen.
                    int a = Random.Range(0, 2);
                    if (a == 0)
                    {
                        ResultText.text = "고블린이 많군.. 혹시 황금고블린을 잡으면 없어지려나?";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "간혹 보이는 황금고블린을 잡으면 엄청난 황금을 준다는대..";
                    }
                }
                break;
            case 1: // 잎 15개
                if (!cleared)
                {
                    TitleText.text = "너무 배고픈데 먹을게 없어..혹시 열매 15개만 나에게 주지않을래??";
                }
                else
                {
                    int a = Random.Range(0, 2);
                    if (a == 0)
                    {
                        ResultText.text = "열매는 너무 맛있어.. 위쪽 지역에는 열매가 안 자라서 괴물 고기만 먹는대..";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "위로 올라가면 드래곤도 볼수있대! 나도 크면 꼭 드래곤고기를 먹어볼꺼야..";
                    }
                }
                break;

            case 2: // 돌 15개
                if (!cleared)
                {
                    TitleText.text = "우리집이 무너져서 돌이필요해 돌 15개만 나에게 주지않을래??";
                }
                else
                {
                    int a = Random.Range(0, 2);
                    if (a == 0)
                    {
                        ResultText.text = "집을 고쳐야되는대.. 엄마가 우리집이 아니래..";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "혹시 월세가 뭔지 알아?? 우리집이 월세라는대?";
                    }
                }
                break;

            case 3: // 금 10개
                if (!cleared)
                {
                    TitleText.text = "나는 부자인대 금수저가 없어. 혹시 금 10개만 구해 줄 수 있겠어?";
                }
                else
                {
                    // Range(0, 3) gives 0, 1 or 2, and the final else handles 2, so each of the
                    // three hints can appear.
                    int a = Random.Range(0, 3);
                    if (a == 0)
                    {
                        ResultText.text = "나도 금수저가 생겼으니 모두 날 우러러 보겠지?";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "세상에 집이 없는 사람도 있다는대 들어본적있어?";
                    }
                    else
                    {
                        ResultText.text = "얼마전에 아빠에게 들었는대 사실 고블린은 사람들을 괴롭히지 않는대..";
                    }
                }
                break;

            case 4: // 오크 5마리
                if (!cleared)
                {
                    TitleText.text = "오크들은 외지인만 공격하는거 같은데.. 왜 그런지 조사 할수있게 오크 송곳니 5개만 뽑아와줘";
                }
                else
                {
                    int a = Random.Range(0, 2);
                    if (a == 0)
                    {
                        ResultText.text = "그러고보니 외지인들은 어디서 계속 오는거지?";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "혹시 죽지않는 사람을 본적있니? 그렇지 말이 안되지?";
                    }
                }
                break;

            case 5: // 생고기 5개
                if (!cleared)
                {
                    TitleText.text = "나는 이곳을 빠져나갈 비밀을 알고있네.. 생고기 5개만 주면 알려주겠네.";
                }
                else
                {
                    int a = Random.Range(0, 3);
                    if (a == 0)
                    {
                        ResultText.text = "우리는 알아볼 수 없지만 이곳에 죽어도 되살아나는 불사신이 존재한다네";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "불사신들은 이 끔찍한 세상에 놀러온다는데..";
                    }
                    else
                    {
                        ResultText.text = "불사신들은 이곳을 나가는 법을 알고있을꺼야";
                    }
                }
                break;

            case 6: // 모닥불 1개
                if (!cleared)
                {
                    TitleText.text = "나는 이세상의 비밀을 알아냈어. 하지만 내가 지금 너무 추워.. 모닥불 하나만 나에게 줄 수 있겠나?";
                }
                else
                {
                    int a = Random.Range(0, 3);
                    if (a == 0)
                    {
                        ResultText.text = "내가 이곳을 전부 둘러봤는대 항상 끝에 가면 이상한 하늘이보여..";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "이 세상은 네모판으로 되어있는게 분명해 이 끝으로 떨어지면 죽을거같은대..";
                    }
                    else
                    {
                        ResultText.text = "혹시 차원의 문이라고 들어봤나? 그곳이 다른차원으로 가는 유일한 출구하는데..";
                    }
                }
                break;

            case 7: // 오우거 5마리
                if (!cleared)
                {
                    TitleText.text = "오우거들은 우둔한 종족인대 어떻게 고급 장비들을 장착하고있는거지? 조사에 쓸수있게 오우거 샘플 5개만 구해주지않을래?";
                }
                else
                {
                    int a = Random.Range(0, 3);
                    if (a == 0)
                    {
                        ResultText.text = "음.. 역시 거대한 음모가 숨어있어..";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "누군가 오우거에게 장비를 제공해주고 있어.. 그게 누구지..";
                    }
                    else
                    {
                        ResultText.text = "혹시 우리를 여기 가두어 놓으려는 세력이 존재하는게 아닐까?";
                    }
                }
                break;

            case 8: // 다이아 20개
                if (!cleared)
                {
                    TitleText.text = "요즘은 개나소나 다 금수저를 들고다닌다지? 그럼 난 다이아몬드 수저를 만들겠어 다이아몬드 20개만 구해줄래?";
                }
                else
                {
                    int a = Random.Range(0, 3);
                    if (a == 0)
                    {
                        ResultText.text = "내가 부자가된건 내가 열심히 노력했기 때문에 이렇게 된거야. 너도 열심히하면 나처럼 될 수 있어.";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "행복은 본인 내면에 존재한는 거야. 세상을 탓할게 아니라고.";
                    }
                    else
                    {
                        ResultText.text = "세상은 참 살기 좋은 것 같아 그렇지 않니?, 거대한 세력? 누가 그런 유언비어를 퍼뜨리는거야?";
                    }
                }
                break;

            case 9: // 구운고기 20개
                if (!cleared)
                {
                    TitleText.text = "인간이 죽으면 천국 아니면 지옥으로 가게되지. 우리 가난한 신도들에게 구운고기 20개만 주지 않겠나?";
                }
                else
                {
                    int a = Random.Range(0, 3);
                    if (a == 0)
                    {
                        ResultText.text = "불평하는자, 의심하는자는 천국에 갈 수 없어. 믿음은 천국으로 가는 지름길이야!";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "열심히 일하고 남에게 헌신하여라! 지금의 삶은 천국으로 가기위한 시험일 뿐이야!";
                    }
                    else
                    {
                        ResultText.text = "부자는 반드시 지옥에 떨어지고 가난한자는 천국으로 간다!";
                    }
                }
                break;

            case 10: // 자수정 30개
                if (!cleared)
                {
                    TitleText.text = "이 포탈은 자수정이 있어야 사용 할 수 있을거같은대.. 자수정 30개만 구해 줄 수 있니?";
                }
                else
                {
                    int a = Random.Range(0, 3);
                    if (a == 0)
                    {
                        ResultText.text = "작동에 실패한 것 같기도 하고.. 무슨 메시지가 보였는대 아무일도 일어나지 않는군.";
                    }
                    else if (a == 1)
                    {
                        ResultText.text = "종료 하시겠습니까? 라는 메시지를 본것같은대.. 무슨뜻이지? ";
                    }
                    else
                    {
                        ResultText.text = "부자들은 왜 자기를 욕하고다니는 목사들에게 돈과 집을 제공해 주는거지?";
                    }
                }
                break;
        }

        // The same cleared flag that chose the text decides which window opens. That flag's text
        // went to TitleText for QWindow, or to ResultText for RWindow.
        if(!cleared)
        {
            QWindow.SetActive(true);
        }
        else
        {
            RWindow.SetActive(true);
        }
    }

    /// <summary>
    /// The first QuestManager to wake becomes current. Any later one only logs an error and stays
    /// unregistered, so it is never reached through current.
    /// </summary>
    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
            Debug.LogError("Not Single QuestManager");
    }
}
