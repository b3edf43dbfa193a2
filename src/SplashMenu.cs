/*
 * Holds the splash screen for four seconds, fades a colour from white to transparent, waits one
 * more second and then starts the game, unless a touch starts it sooner.
 */
using UnityEngine;

public class SplashMenu : MonoBehaviour
{

    private Color splashColor;
    /// <summary>
    /// Guards StartGame so that a touch and the timer together still start the game only once.
    /// </summary>
    private bool isTransitioning;
    private float waitTimer;
    private float lerpTime;
    private MeshButton splashZDriverMeshButton;


    public static bool juegoPrimera = false;


    void Awake()
    {
        splashZDriverMeshButton = GameObject.Find("SplashZDriver").GetComponent<MeshButton>();

        splashColor = new Color(1f, 1f, 1f, 1f);
        isTransitioning = false;
        waitTimer = 4f;
        lerpTime = 0;
    }

    void Start()
    {
  
    }

    void OnEnable()
    {
        if (splashZDriverMeshButton != null)
            splashZDriverMeshButton.onTouch += HandleSplashTouch;
    }

    void OnDisable()
    {
        if (splashZDriverMeshButton != null)
            splashZDriverMeshButton.onTouch -= HandleSplashTouch;
        
    }

    void HandleSplashTouch(DeviceInput _touchInfo, GameObject button)
    {
        if (!isTransitioning)
        {
            isTransitioning = true;
            StartGame();
        }
    }


    void Update()
    {

        waitTimer -= Time.deltaTime;
        waitTimer = waitTimer < 0 ? 0 : waitTimer;
        
        if (waitTimer == 0 && splashColor.a > 0)
        {
            // Lerp clamps t, so with t = lerpTime * 0.5 the alpha reaches exactly 0 after two
            // seconds of fading. waitTimer is then reset to 1, which gives the one-second pause
            // before the else branch fires.
            splashColor = Vector4.Lerp(Color.white, new Color(0f, 0f, 0f, 0f), lerpTime * 0.5f);
            lerpTime += Time.deltaTime;

            if (splashColor.a == 0)
            {
                waitTimer = 1;
            }
        }
        else if (waitTimer == 0 && !isTransitioning)
        {
            isTransitioning = true;
            StartGame();
        }
    }

    private void StartGame()
    {

        // Tutorial mode with no recorded tutorial plays loads Arena and sets juegoPrimera; any
        // other case goes to the garage.
        if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial && Blackboard.Instance.GetNumberOfTutorialPlays() < 1)
        {
            Blackboard.Instance.LoadScenario(Data.LevelId.Arena);
            juegoPrimera = true;
        }
        else
        {
            Blackboard.Instance.LoadGarage();
        }


    }
}
