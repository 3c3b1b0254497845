/*
 * Fills a crafting guide panel for the item whose ITEMTYPE number is passed to OnClick. It clears
 * the old ingredient icons, sets the item's sprite, title and description, and then spawns one
 * icon per ingredient showing the required count. Each ingredient icon is an instance of
 * ItemPrefab parented under Iconlist and filled in by CraftIcon.OnCreate. The recipe data exists
 * only in this switch, so changing a cost means editing the matching CreateItem calls here.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftGuideManager : MonoBehaviour
{
    public Text Titletext;
    public Text Contanttext;
    public Image IconImage;
    public Transform Iconlist;
    public GameObject ItemPrefab;
    /// <summary>
    /// Index is cast straight to itemSlot.ITEMTYPE, so a button must pass the enum's numeric value.
    /// A number with no case still clears the icons and asks InvenManager for a sprite, but it
    /// leaves the title and text unchanged and shows no ingredients.
    /// </summary>
    public void OnClick(int Index)
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop,
        // and the icons created below sit beside the old ones until then.
        for(int i = 0; i < Iconlist.childCount; i++)
        {
            Destroy(Iconlist.GetChild(i).gameObject);
        }
        itemSlot.ITEMTYPE item = (itemSlot.ITEMTYPE)Index;
        IconImage.sprite = InvenManager.current.GetImage(item);
        switch (item)
        {
            // According to its text, standing near the campfire restores cold. CAMPFIRE2 below
            // reuses this 5 STON and 15 BRANCH cost and adds raw meat.
            case itemSlot.ITEMTYPE.CAMPFIRE:
                Titletext.text = "모닥불";
                Contanttext.text = "모닥불 주변에있으면 추위가 회복된다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 5);
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 15);
                break;
            case itemSlot.ITEMTYPE.CAMPFIRE2:
                Titletext.text = "고기 모닥불";
                Contanttext.text = "추위와 배고픔을 동시에 해결 할 수 있다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 5);
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 15);
                CreateItem(itemSlot.ITEMTYPE.RAWMEAT, 4);
                break;
            // Axe tiers run from AXE1 to AXE4, and their texts give the chance of a double harvest
            // (10, 20, 30 and 50%) and the next resource each tier lets the player gather.
            case itemSlot.ITEMTYPE.AXE1:
                Titletext.text = "나무 도끼";
                Contanttext.text = "10% 확률로 자원을 두배로 채집, 돌을 채취 할 수 있게된다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 10);
                break;
            case itemSlot.ITEMTYPE.AXE2:
                Titletext.text = "쇠 도끼";
                Contanttext.text = "20% 확률로 자원을 두배로 채집, 금을 채취 할 수 있게된다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 10);
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 20);
                break;
            case itemSlot.ITEMTYPE.AXE3:
                Titletext.text = "금 도끼";
                Contanttext.text = "30% 확률로 자원을 두배로 채집, 다이아를 채취 할 수 있게된다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 20);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 20);
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 50);
                break;
            // AXE4 is the only axe without BRANCH, and it shares its 60 STON, 40 GOLD and 20
            // DIAMOND cost with SWORD4 and ARMOR4.
            case itemSlot.ITEMTYPE.AXE4:
                Titletext.text = "다이아 도끼";
                Contanttext.text = "50% 확률로 자원을 두배로 채집, 자수정을 채취 할 수 있게된다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 60);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 40);
                CreateItem(itemSlot.ITEMTYPE.DIAMOND, 20);
                break;
            // Swords and armor share one cost ladder, differing only in line order. Tier 1 needs
            // 15 BRANCH; tier 2 needs 20 BRANCH and 10 STON; tier 3 needs 50 BRANCH, 20 STON and
            // 20 GOLD, the same as AXE3; tier 5 needs 60 GOLD, 40 DIAMOND and 30 AMETHYST.
            case itemSlot.ITEMTYPE.SWORD1:
                Titletext.text = "나무 칼";
                Contanttext.text = "공격력이 상승한다. 고블린은 이제 고기반찬이다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 15);
                break;
            case itemSlot.ITEMTYPE.SWORD2:
                Titletext.text = "쇠 칼";
                Contanttext.text = "나무 칼 보다 강력하다. 오크고기도 노려볼만 하다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 20);
                CreateItem(itemSlot.ITEMTYPE.STON, 10);
                break;
            case itemSlot.ITEMTYPE.SWORD3:
                Titletext.text = "금 칼";
                Contanttext.text = "금으로 만든 칼,(브론즈 아니다 금이다.) 이정도면 간지는 충분하다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 50);
                CreateItem(itemSlot.ITEMTYPE.STON, 20);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 20);
                break;
            case itemSlot.ITEMTYPE.SWORD4:
                Titletext.text = "다이아 칼";
                Contanttext.text = "굉장히 단단하다. 스치기만해도 모두 앞다퉈 쓰러질 것이다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 60);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 40);
                CreateItem(itemSlot.ITEMTYPE.DIAMOND, 20);
                break;
            case itemSlot.ITEMTYPE.SWORD5:
                Titletext.text = "자수정 칼";
                Contanttext.text = "클라스가 다른 무기. 칼에서 불이 나와 눈이아플 정도다.";
                CreateItem(itemSlot.ITEMTYPE.GOLD, 60);
                CreateItem(itemSlot.ITEMTYPE.DIAMOND, 40);
                CreateItem(itemSlot.ITEMTYPE.AMETHYST, 30);
                break;
            // The description says each stage adds 10 to the materials, while the guide lists the
            // 10 BRANCH and 10 STON figures.
            case itemSlot.ITEMTYPE.BACKPACK:
                Titletext.text = "가방";
                Contanttext.text = "아이템 슬롯 크기가 커진다. 단계별로 재료가 10씩 늘어난다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 10);
                CreateItem(itemSlot.ITEMTYPE.STON, 10);
                break;
            // The COAT entries are titled as trousers, stages 1 to 4, and are said to reduce cold.
            // They cost only monster drops, adding GOBLIN, then ORC, then OGRE as the stage rises;
            // stage 4 needs 15, 13 and 10.
            case itemSlot.ITEMTYPE.COAT1:
                Titletext.text = "바지 1단계";
                Contanttext.text = "입으면 아랫도리가 따듯해서 추위가 덜해진다.";
                CreateItem(itemSlot.ITEMTYPE.GOBLIN, 3);
                break;
            case itemSlot.ITEMTYPE.COAT2:
                Titletext.text = "바지 2단계";
                Contanttext.text = "부끄러운 엉덩이도 가려져서 더욱 따듯하다.";
                CreateItem(itemSlot.ITEMTYPE.GOBLIN, 4);
                CreateItem(itemSlot.ITEMTYPE.ORC, 5);
                break;
            case itemSlot.ITEMTYPE.COAT3:
                Titletext.text = "바지 3단계";
                Contanttext.text = "고급 비단을 사용하여 가볍고 고급져보인다.";
                CreateItem(itemSlot.ITEMTYPE.GOBLIN, 5);
                CreateItem(itemSlot.ITEMTYPE.ORC, 7);
                CreateItem(itemSlot.ITEMTYPE.OGRE, 5);
                break;
            case itemSlot.ITEMTYPE.COAT4:
                Titletext.text = "바지 4단계";
                Contanttext.text = "중요부분에 비단을 추가하여 간지가 폭발한다.";
                CreateItem(itemSlot.ITEMTYPE.GOBLIN, 15);
                CreateItem(itemSlot.ITEMTYPE.ORC, 13);
                CreateItem(itemSlot.ITEMTYPE.OGRE, 10);
                break;
            // Armor tiers raise defense according to their texts.
            case itemSlot.ITEMTYPE.ARMOR1:
                Titletext.text = "갑옷 1단계";
                Contanttext.text = "방어력이 증가한다. 어께만 조금 단단해졌다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 15);
                break;
            case itemSlot.ITEMTYPE.ARMOR2:
                Titletext.text = "갑옷 2단계";
                Contanttext.text = "조인트를 까여도 문제없을정도로 방어력이 증가한다!";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 20);
                CreateItem(itemSlot.ITEMTYPE.STON, 10);
                break;
            case itemSlot.ITEMTYPE.ARMOR3:
                Titletext.text = "갑옷 3단계";
                Contanttext.text = "이제 넘어져도 아프지 않다. 역시 갑옷에 금칠을 해야한다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 50);
                CreateItem(itemSlot.ITEMTYPE.STON, 20);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 20);
                break;
            case itemSlot.ITEMTYPE.ARMOR4:
                Titletext.text = "갑옷 4단계";
                Contanttext.text = "이정도면 간지가 조금씩 나기 시작한다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 60);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 40);
                CreateItem(itemSlot.ITEMTYPE.DIAMOND, 20);
                break;
            case itemSlot.ITEMTYPE.ARMOR5:
                Titletext.text = "갑옷 5단계";
                Contanttext.text = "이제 용이 때려도 두렵지않다. 나는 단단하다.";
                CreateItem(itemSlot.ITEMTYPE.GOLD, 60);
                CreateItem(itemSlot.ITEMTYPE.DIAMOND, 40);
                CreateItem(itemSlot.ITEMTYPE.AMETHYST, 30);
                break;
            // Helmets raise health regeneration according to their texts and mix wood, stone and
            // monster drops. Tier 1 has two ingredients, tier 2 has four, and tiers 3 to 5 have
            // five each.
            case itemSlot.ITEMTYPE.HELMET1:
                Titletext.text = "투구 1단계";
                Contanttext.text = "생명 회복력이 증가한다. 물론 1단계는 멋 없다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 15);
                CreateItem(itemSlot.ITEMTYPE.GOBLIN, 2);
                break;
            case itemSlot.ITEMTYPE.HELMET2:
                Titletext.text = "투구 2단계";
                Contanttext.text = "오크뿔을 달아놔서 더욱 생명 회복력이 좋아졌다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 20);
                CreateItem(itemSlot.ITEMTYPE.STON, 10);
                CreateItem(itemSlot.ITEMTYPE.GOBLIN, 3);
                CreateItem(itemSlot.ITEMTYPE.ORC, 1);
                break;
            case itemSlot.ITEMTYPE.HELMET3:
                Titletext.text = "투구 3단계";
                Contanttext.text = "이제 코가 깨질일은 없다.";
                CreateItem(itemSlot.ITEMTYPE.BRANCH, 50);
                CreateItem(itemSlot.ITEMTYPE.STON, 20);
                CreateItem(itemSlot.ITEMTYPE.GOBLIN, 3);
                CreateItem(itemSlot.ITEMTYPE.ORC, 5);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 10);
                break;
            case itemSlot.ITEMTYPE.HELMET4:
                Titletext.text = "투구 4단계";
                Contanttext.text = "얼굴을 거의다 가렸다. 역시 가리는게 더 났다.";
                CreateItem(itemSlot.ITEMTYPE.STON, 40);
                CreateItem(itemSlot.ITEMTYPE.GOLD, 20);
                CreateItem(itemSlot.ITEMTYPE.ORC, 5);
                CreateItem(itemSlot.ITEMTYPE.OGRE, 10);
                CreateItem(itemSlot.ITEMTYPE.DIAMOND, 5);
                break;
            case itemSlot.ITEMTYPE.HELMET5:
                Titletext.text = "투구 5단계";
                Contanttext.text = "검투사의 투구다. 최종단계답게 가장 멋있다.";
                CreateItem(itemSlot.ITEMTYPE.GOLD, 30);
                CreateItem(itemSlot.ITEMTYPE.ORC, 10);
                CreateItem(itemSlot.ITEMTYPE.OGRE, 15);
                CreateItem(itemSlot.ITEMTYPE.DIAMOND, 10);
                CreateItem(itemSlot.ITEMTYPE.AMETHYST, 5);
                break;

        }

    }

    /// <summary>
    /// Passing Iconlist as the parent places the icon where OnClick's clearing loop will find it.
    /// The prefab must carry CraftIcon for the next line to work.
    /// </summary>
    void CreateItem(itemSlot.ITEMTYPE type, int count)
    {
        GameObject obj = Instantiate(ItemPrefab, Vector3.zero, Quaternion.identity, Iconlist);
        obj.GetComponent<CraftIcon>().OnCreate(type, count);
    }
}
