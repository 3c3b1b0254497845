using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class CouponWin : MonoBehaviour {

    public InputField inputf;

    List<string> CodeList = new List<string>();


}
