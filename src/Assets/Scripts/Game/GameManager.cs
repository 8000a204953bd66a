/*
 * Singleton that runs the game's state machine and the flow from stage to stage. StartGame creates
 * the player, the stage and the pillar grid, then switches to Active. Each Active frame, Update
 * refreshes the HUD, counts down GameTimerSeconds, reads powerup input, ends the game when time
 * runs out and starts CompleteRound once the player rests on the goal. CurrentState decides which
 * canvas is shown, and other components read it to stay idle outside Active. PillarSpawner fills
 * pillars, ActiveKey, CurrentStart and CurrentGoal, which ResetLevel and DestroyBlocks then read
 * and clear.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

/*

This class manages everthing having to do with the game itself.
Game UI state management (player changes state, camera changes state, etc) is also handled here.
*/

public class GameManager : MonoBehaviour
{
    #region Vars

    #region General Info
    [Header("General Info")]
    public static GameManager Instance = null;

    #region OnField
    [Header("OnField")]
    //Stage variables
    public Stage CurrentStage;
    public Stage StartingStage;
    /// <summary>
    /// Indexed [x, z], with each pillar placed at world x and z equal to its indices; PillarSpawner
    /// replaces the whole array each stage.
    /// </summary>
    public Pillar[,] pillars;

    public Key ActiveKey;
    public Player ActivePlayer;
    public GoalPillar CurrentGoal;
    public StartingPillar CurrentStart;
    #endregion

    #region GameGenInfo
    [Header("GameGen Info")]
    #region Prefabs
    [Header("Prefabs")]
    public Player PlayerPrefab;
    #endregion

    #region Events
    [Header("Events")]
    //GameEvents
    public UnityEvent OnPlayerMove;
    #endregion
    #endregion

    #region Powerups
    /// <summary>
    /// These are charges for Reset, Flip and Generate. With no charges left, Flip and Generate cost
    /// timer seconds instead, while Reset does nothing.
    /// </summary>
    [Header("Powerups")]
    public int NumResets = 0;
    public int NumFlips = 0;
    public int NumGenerates = 0;

    #endregion

    #endregion

    #region Round Info
    [Header("Round Info")]
    public float GameTimerSeconds = 20f;
    #endregion

    #region Canvases
    [Header("Canvases")]
    public Canvas FadeCanvas;
    public Canvas GameUI;
    Canvas StartMenu;
    Canvas GameOver;
    Canvas Pause;
    #endregion

    /// <summary>
    /// Also shown as the final score on the game-over screen.
    /// </summary>
    public int StageNum = 1;

    public ToD CurrentToD = ToD.Day;

    public GameState CurrentState = GameState.MainMenu;

    #endregion

    #region Unity Methods

    void Start()
    {
        // Creating the event here replaces any listeners set in the Inspector, so code must
        // subscribe after this Start has run.
        OnPlayerMove = new UnityEvent();
        InitSingleton();
        FadeCanvas = this.transform.Find("FadeCanvas").GetComponent<Canvas>();
        GameUI = this.transform.Find("GameUI").GetComponent<Canvas>();
        StartMenu = this.transform.Find("StartMenu").GetComponent<Canvas>();
        GameOver = this.transform.Find("GameOver").GetComponent<Canvas>();
        Pause = this.transform.Find("Pause").GetComponent<Canvas>();
    }

    #endregion

    #region Private Methods

    void Update()
    {
        if (CurrentState == GameState.Active)
        {
            GameUI.gameObject.SetActive(true);

            //handling time scale coloring
            if(Time.timeScale > 1)
            {
                GameUI.transform.Find("Timer").GetComponent<Text>().color = Color.red;
            }
            else if(Time.timeScale < 1)
            {
                GameUI.transform.Find("Timer").GetComponent<Text>().color = Color.blue;
            }
            else
            {
                GameUI.transform.Find("Timer").GetComponent<Text>().color = Color.white;
            }

            //Update Canvas
            GameUI.transform.Find("SpeedText").GetComponent<Text>().text = "Speed\n" + (Time.timeScale * 100) + "%";
            // Formats whole seconds as mm:ss. For example, 75.9 seconds truncates to 75 and shows
            // 01:15.
            GameUI.transform.Find("Timer").GetComponent<Text>().text = ((int)GameTimerSeconds / 60).ToString("00") + ":" + ((int)GameTimerSeconds % 60).ToString("00");
            GameUI.transform.Find("StageNum").GetComponent<Text>().text = "Stage: " + StageNum.ToString("0000");
            GameUI.transform.Find("Resets").GetComponent<Text>().text = NumResets.ToString("00");
            GameUI.transform.Find("Flips").GetComponent<Text>().text = NumFlips.ToString("00");
            GameUI.transform.Find("Generates").GetComponent<Text>().text = NumGenerates.ToString("00");

            //Logic for when the player is on the goal square
            if (CurrentGoal.PlayerOccupied && !ActivePlayer.IsMoving)
            {
                StartCoroutine(CompleteRound());
            }

            // Reaching zero switches to GameOver, but the rest of this Active block still runs
            // this frame; TimerTick then stops ticking.
            if(GameTimerSeconds <= 0)
            {
                CurrentState = GameState.GameOver;
            }

            TimerTick();
            InputManager();



            // The Paused block below runs in the same frame, so if Pause and Cancel shared a
            // button, pausing would be undone immediately.
            if(Input.GetButtonDown("Pause"))
            {
                CurrentState = GameState.Paused;
            }
        }
        else
        {
            GameUI.gameObject.SetActive(false);
        }

        if(CurrentState == GameState.MainMenu)
        {
            StartMenu.gameObject.SetActive(true);

            // Needs a GameObject named EventSystem. DefaultSelected is selected again on any frame
            // with no selection, so keyboard and gamepad navigation keep a focus.
            EventSystem system = GameObject.Find("EventSystem").GetComponent<EventSystem>();

            if(!system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(StartMenu.GetComponent<StartMenuUI>().DefaultSelected);
            }
        }
        else
        {
            StartMenu.gameObject.SetActive(false);
        }

        if(CurrentState == GameState.GameOver)
        {
            GameOver.gameObject.SetActive(true);

            EventSystem system = GameObject.Find("EventSystem").GetComponent<EventSystem>();

            if(!system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(GameOver.GetComponent<GameOverUI>().DefaultSelected);
            }

            GameOver.gameObject.SetActive(true);
            GameOver.transform.Find("ScoreBox").transform.Find("Score").GetComponent<Text>().text = "FINAL SCORE\n" + StageNum.ToString("0000");
        }
        else
        {
            GameOver.gameObject.SetActive(false);
        }

        if(CurrentState == GameState.Paused)
        {
            if(Input.GetButtonDown("Cancel"))
            {
                CurrentState = GameState.Active;
            }

            Pause.gameObject.SetActive(true);
        }
        else
        {
            Pause.gameObject.SetActive(false);
        }
    }


    void InitSingleton()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);
    }

    public void StartGame()
    {
        // The player must exist first, because MODE_PERSIST_SpawnPillars returns null without one
        // and places the start pillar under the player's position.
        ActivePlayer = Instantiate(PlayerPrefab);
        GameTimerSeconds = 20;
        StageNum = 1;
        CurrentStage = Instantiate(StartingStage);
        pillars = PillarSpawner.MODE_PERSIST_SpawnPillars(CurrentStage);
        CurrentState = GameState.Active;
    }

    #region Input
    /// <summary>
    /// Flip and Generate spend a charge if one is left; otherwise they cost 5 or 30 timer seconds
    /// and do nothing unless the timer holds more than that cost. For example, with no flips and 12
    /// seconds, Flip leaves 7; with exactly 5 seconds it is ignored.
    /// </summary>
    void InputManager()
    {
        if (Input.GetButtonDown("Reset"))
        {
            if(NumResets > 0)
            {
                NumResets--;
                ResetLevel();
            }
        }

        if (Input.GetButtonDown("Flip"))
        {
            if(NumFlips > 0)
            {
                NumFlips--;
            }
            else if(GameTimerSeconds > 5)
            {
                GameTimerSeconds -= 5;
            }
            else
            {
                return;
            }

            Flip((int)ActivePlayer.transform.position.x, (int)ActivePlayer.transform.position.z);
        }

        if (Input.GetButtonDown("Generate"))
        {
            if (NumGenerates > 0)
            {
                NumGenerates--;
            }
            else if (GameTimerSeconds > 30)
            {
                GameTimerSeconds -= 30;
            }
            else
            {
                return;
            }

            StageNum -= 1;

            PillarInfo singlePillarInfo = new PillarInfo();

            foreach(PillarInfo info in CurrentStage.PillarPrefabs)
            {
                if(info.Type == PillarTypes.Static)
                {
                    singlePillarInfo = info;
                }
            }

            Instantiate(ActivePlayer.ReplacerSpherePrefab, ActivePlayer.transform.position, Quaternion.identity);
        }
    }
    #endregion

    /// <summary>
    /// Scaled deltaTime means a slower time scale also slows the countdown, unlike the spawner and
    /// event timers, which use unscaled time.
    /// </summary>
    void TimerTick()
    {
        //Only tick down when the game state is good
        if(CurrentState == GameState.Active)
        {
            GameTimerSeconds -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Restores every pillar's saved up state and clears occupancy and one-use flags. It then moves
    /// the player onto the start cell at their current height and returns the key to its spawn
    /// point to be picked up again. It ends by setting Active, so calling it also resumes play.
    /// </summary>
    public void ResetLevel()
    {
        #region Resetting Pillars
        for (int x = 0; x < CurrentStage.XTiles; x++)
        {
            for (int z = 0; z < CurrentStage.ZTiles; z++)
            {
                Pillar pillar = pillars[x, z];
                pillar.PlayerOccupied = false;
                pillar.IsUp = pillar.StartingUp;

                if(pillar.GetComponent<OneUsePillar>())
                {
                    pillar.GetComponent<OneUsePillar>().Used = false;
                }
            }
        }
        #endregion

        #region Respawning Player

        Vector3 pos = ActivePlayer.transform.position;
        pos.x = CurrentStart.XLocation;
        pos.z = CurrentStart.ZLocation;
        ActivePlayer.transform.position = pos;
        // The start cell is marked occupied again after the loop above cleared all occupancy.
        pillars[CurrentStart.XLocation, CurrentStart.ZLocation].PlayerOccupied = true;
        pillars[CurrentStart.XLocation, CurrentStart.ZLocation].IsUp = true;

        #endregion

        #region Respawning Collectable
        ActivePlayer.HasKey = false;
        ActiveKey.transform.position = ActiveKey.OriginalPos;
        #endregion

        CurrentState = GameState.Active;
    }

    public void Flip(int x, int z)
    {
        OnPlayerMove.Invoke();
    }

    /// <summary>
    /// The flat index runs along x first: x = index % XTiles and z = index / XTiles. For example,
    /// with XTiles 4, index 9 is pillar [1, 2]. Indices out of range return null.
    /// </summary>
    public GameObject GetPillarByIndex(int index)
    {
        if (index >= 0 && index < CurrentStage.XTiles * CurrentStage.ZTiles)
        {
            return pillars[index % CurrentStage.XTiles, index / CurrentStage.XTiles].gameObject;
        }

        return null;
    }

    /// <summary>
    /// Clearing ActiveKey to null is what lets the key loop in PillarSpawner place a fresh key on
    /// the next build.
    /// </summary>
    private void DestroyBlocks()
    {
        #region Deleting Pillars
        for (int x = 0; x < CurrentStage.XTiles; x++)
        {
            for (int z = 0; z < CurrentStage.ZTiles; z++)
            {
                Pillar p = pillars[x, z];
                pillars[x, z] = null;
                p.DestroyPillar();
            }
        }
        #endregion

        #region Deleting Collectables
        if (ActiveKey)
        {
            ActiveKey.DestroyCollectable();
            ActiveKey = null;
        }
        #endregion
    }

    /// <summary>
    /// Lowers and destroys the old pillars and spawns a new grid around the player's current cell.
    /// It then grants rewards, adds 10 seconds and advances StageNum.
    /// </summary>
    public IEnumerator CompleteRound()
    {
        CurrentState = GameState.Paused;

        for(int x = 0; x < CurrentStage.XTiles; x++)
        {
            for(int z = 0; z < CurrentStage.ZTiles; z++)
            {
                Pillar p = pillars[x, z];
                p.IsUp = false;
                p.DownPosition += Vector3.down * 2;
            }
        }

        DestroyBlocks();

        pillars = PillarSpawner.MODE_PERSIST_SpawnPillars(CurrentStage);

        #region Update Variables
        CurrentState = GameState.Active;
        ActivePlayer.HasKey = false;

        #region Powerups
        // Rewards use the number of the stage just finished: every 10th gives a Generate, every
        // 4th a Reset, and every stage a Flip. For example, finishing stage 20 gives all three.
        if(StageNum % 10 == 0)
            NumGenerates++;
        if(StageNum % 4 == 0)
            NumResets++;

        NumFlips++;
        #endregion

        GameTimerSeconds += 10;

        StageNum++;

        // The grid for the coming stage was already spawned above, so weights set here apply to
        // the next build.
        PillarSpawner.UpdateSpawnLogic(CurrentStage, StageNum);
        #endregion

        yield return null;
    }

    #endregion
}
