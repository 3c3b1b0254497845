/*
 * Runs a 360-second day/night cycle from GameTimer, with 180 seconds of day followed by 180 of
 * night. Each frame sets the sun's angle, colour and intensity and the fog for the current phase.
 * Separately, every 30 seconds it sends a game-time request to the server. IsSunMoon records the
 * current phase so that the one-time changes at each transition run only once.
 */
using UnityEngine;
using FreeNet;

/**  게임 내에서 시간이 흐르도록 처리해준다.
     이를 기반으로 맵에 있는 조명을 제어해준다.
*/
public class Weather : MonoBehaviour
{
    // 싱글톤
    #region SINGLE_TONE
    public float GameTimer;

    public static Weather current;

    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Debug.LogError("Not Single Weather");
        }


        // 안개를 깐다.()
        RenderSettings.fog              = true;
        RenderSettings.fogColor         = new Color(0f, 0f, 0f);
        RenderSettings.fogDensity       = 0.003f;
    }
    #endregion

    public Light    SunLight        ; // 조명.
    public bool     IsSunMoon       = true;

    private float   TimeUpdateTimer;
    // Update is called once per frame

    void Update()
    {


        // The counter is zeroed rather than reduced by 30, so leftover frame time is dropped.
        TimeUpdateTimer += Time.deltaTime;
        if (TimeUpdateTimer >= 30.0f)
        {
            TimeUpdateTimer = 0.0f;
            CPacketSender.GAMETIME_REQ_SEND();
        }


        GameTimer += Time.deltaTime;
        // Crossing 360 only resets the timer, and the lighting is not updated in that frame.
        if(GameTimer > (360))
        {
            GameTimer = 0.0f;
            InfoMsgManager.current.OnTextMsg("아침이 밝았습니다!");
        }
        else if(GameTimer > 180)
        {
            // 조명을 끈다.
            float factor = GameTimer - 180;

            SunLight.transform.rotation   = Quaternion.Euler((factor) , -30.0f, 0.0f); // 각도를 변경한다.
            
            // Density climbs 0.001 per second to 0.1 at 100 seconds into the night, then falls: at
            // 150 seconds it is 0.18 - 0.15 = 0.03, reaching 0 at 180.
            float DesidDensity      = factor * 0.001f;
            if (DesidDensity >= 0.1f)
            {
                DesidDensity    = 0.18f - DesidDensity;
            }
            RenderSettings.fogDensity = DesidDensity;

            SunLight.shadows        = LightShadows.None;
            SunLight.intensity      = 0.87f;
            SunLight.color          = new Color(0.0f, 0.0f, 0.48f);
            if (IsSunMoon == true)
            {
                IsSunMoon = false;
                InfoMsgManager.current.OnTextMsg("밤이 시작되었습니다.\n모닥불을 피워주세요.");

                RenderSettings.fog          = true;
            }
            if(factor > 20)
            {
                Camera.main.clearFlags      = CameraClearFlags.Skybox;
            }

            // 색상을 변경한다.  
            RenderSettings.fogColor     = Color.Lerp(RenderSettings.fogColor, new Color(0.08f, 0.12f, 0.23f), Time.deltaTime * 0.1f);
        }
        else
        {
            // Runs once when day returns, restoring the day fog density and a solid-colour camera
            // background.
            if (IsSunMoon == false)
            {
                IsSunMoon = true;
                RenderSettings.fog          = true;
                RenderSettings.fogDensity   = 0.007f;
                Camera.main.clearFlags      = CameraClearFlags.SolidColor;
            }

            // 색상을 변경한다.
            RenderSettings.fogColor     = Color.Lerp(RenderSettings.fogColor, new Color(0.45f, 0.37f, 0.2f), Time.deltaTime * 0.1f);

            // Intensity rises 0.025 per second to 2.25 at 90 seconds, then mirrors down: 120
            // seconds gives 4.5 - 3.0 = 1.5, and 180 gives 0.
            float Highlight = GameTimer * 0.025f;

            if(Highlight >= 2.25f)
            {
                Highlight       = 4.5f - Highlight;
            }

            SunLight.shadows        = LightShadows.Soft;
            SunLight.color          = new Color(0.85f, 0.65f, 0.11f);
            SunLight.intensity      = Highlight;

            SunLight.transform.rotation   = Quaternion.Euler(GameTimer, -30.0f , 0.0f); // 각도를 변경한다.
        }
    }
}
