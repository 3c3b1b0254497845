/*
 * Checks a typed coupon code: if the stored use count is zero and the input exactly matches a
 * listed code, it starts completion through CRankTitle; otherwise it shows a lobby message.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CouponWin : MonoBehaviour {

    public InputField inputf;

    List<string> CodeList = new List<string>();

    public void SendSuc()
    {
        // A nonzero count means a coupon was already used; 0 is returned when the key is absent.
        int cnt = SecurityPlayerPrefs.GetInt("CouponS",0);
        if(cnt==0)
        {
            if(CheckString())
            {
                LobbyMsg.current.OnTextMsg("쿠폰인증을 받고 있습니다..");

                CRankTitle.current.CouponComplate();
            }
            else
            {
                LobbyMsg.current.OnTextMsg("올바른 쿠폰이 아닙니다.");
            }
        }
        else
        {
            LobbyMsg.current.OnTextMsg("이미 쿠폰을 사용 하셨습니다.");
        }
        
    }

    bool CheckString()
    {
        string ips = inputf.text;

        // Exact, case-sensitive ordinal comparison; the first match returns true.
        for (int i = 0; i < CodeList.Count; i++)
        {
            if (CodeList[i].Equals(ips))
            {
                return true;
            }
        }
        return false;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
