/*
 * Shows a loading screen and loads a scene by build index. OnPlay picks a random tip, shows the
 * loading object and starts LoadNewScene. LoadNewScene waits three seconds and then feeds the
 * asynchronous load progress into the slider, while Update pulses the loading text. The loadScene
 * flag is never cleared here, so only the first OnPlay call on an instance starts a load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
public class SceneLoader : MonoBehaviour {

	bool loadScene = false;
	
	public GameObject ActiveObj;
    int scene;

    public Text loadingText;
    public Slider loadingSlider;
    public Text loadingTipText;

    public static SceneLoader current;

	// Use this for initialization
	public void Awake()
    {
        if(current==null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("SceneLoader NotSingle");
        }
    }
    void LoadingImageSetting()
    {
        // Random.Range with integer arguments excludes the upper bound, so num runs from 0 to 5
        // and the default case covers 5.
        int num = UnityEngine.Random.Range(0, 6);
        switch(num)
        {
            case 0:
                loadingTipText.text = "Tip. 사람은 배고프면 금방 죽는다.";
                break;

            case 1:
                loadingTipText.text = "Tip. 고블린은 맨손으로 잡기 힘들지";
                break;
            case 2:
                loadingTipText.text = "Tip. 사람은 추워지면 금방 죽는다.";
                break;
            case 3:
                loadingTipText.text = "Tip. 이 게임은 목표는 게임의 목표를 알아내는것이다.";
                break;
            case 4:
                loadingTipText.text = "Tip. 게임이 끝나면 아이템은 없어지지만 레벨은 남아있다.";
                break;
            default:
                loadingTipText.text = "Tip. 죽으면 레벨이 반토막 난다.";
                break;
        }
    }

    /// <summary>
    /// Repeated calls that start no load still reset the time scale and overwrite the tip and the
    /// target scene. A new scene index takes effect only if the running coroutine has not yet
    /// reached LoadSceneAsync.
    /// </summary>
    public void OnPlay(int _scene)
    {
        Time.timeScale = 1;
        LoadingImageSetting();
        scene = _scene;
		if(loadScene==false)
		{
			loadScene = true;

            loadingText.text = "서버 접속중..";

            ActiveObj.SetActive (true);
			StartCoroutine (LoadNewScene());
			
		}
	}
	
	void Update()
	{
		// PingPong on time * 0.8 makes the alpha rise from 0 to 1 and fall back every 2.5 seconds.
		if(loadScene==true)
			loadingText.color = new Color (loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time*0.8f, 1));
	}
	
	
	IEnumerator LoadNewScene(){
		
		yield return new WaitForSeconds(3);
		
		AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        while (!async.isDone)
        {
            // AsyncOperation.progress holds at 0.9 until the scene activates, so the slider may
            // not visibly reach its end.
            loadingSlider.value = async.progress;
            yield return null;
        }

		
	}
	
	
}
