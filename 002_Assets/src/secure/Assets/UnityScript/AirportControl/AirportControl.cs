/*
 * Runs one airport session: it seeds parked aircraft at the gates, spawns arriving flights on a
 * timer, steps every aircraft's status each frame, and turns touches into camera moves, gate
 * purchases and clearances. The aircraft scripts live in acfData. showList maps rows of the
 * on-screen flight list to indexes in acfData, and calcList rebuilds it whenever aircraft are
 * added or removed. Start wires the window callbacks, and the first Update does the one-time setup
 * (level timing, list callbacks, gateFill). Later frames run input, weather, per-aircraft status
 * events, spawning and level pass or fail. A crash or level failure leads to the try-again window,
 * then exitGame, a two-second countdown and an asynchronous scene load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AirportControl : MonoBehaviour
{
  public AchievementData[] achievementData;

  public UnityEngine.Camera mainCamera;

  public UnityEngine.Camera windowCamera;

  public SceneData Liveries;

  public GameObject[] mainMeshes;

  public DayControl weather;

  public GameObject binocularMask;

  public GateTable[] gateTable;

  public GateList gates;

  public RoadControl roadControl;

  public GateWindow gateVars;

  public GateBuyWindow gateBuy;

  public RainVars rainVars;

  public UnityEngine.Animator rainAnimator;

  public PurchaseWindow wndPurchase;

  public PauseWindow wndPause;

  public MoreGatesWindow wndNeeded;

  public LevelPass wndLevel;

  public TryAgainWindow wndTry;

  public VoiceControl wndVoice;

  public FadeControl fadeControl;

  public TitleBar titleBar;

  public VerticalList3D listVars;

  public LoadingBar loadingBar;

  public MenuLabel camLabel;

  public AudioSource cashSnd;

  public AudioSource coinsSnd;

  public AudioSource dangerSnd;

  public AudioSource crashSnd;

  public CameraData[] camData;

  public MenuCam menuVars;

  public GameObject[] controlKeys;

  public MenuButton pauseButton;

  public ControlButton[] controlKeysScript;

  public Monitor2Engine towerMonitor2;

  public Monitor3Engine towerMonitor3;

  public FadeText msgCrash;

  public FadeText msgMissed;

  public FadeText msgDanger;

  public FadeText msgNose;

  /// <summary>
  /// When set, an aircraft reaching status 14 is always credited, even if another listed aircraft
  /// is still in status 0 on the ground.
  /// </summary>
  public bool noDanger;

  /// <summary>
  /// Wind shown on the tower monitor: windHeading eases toward windDir at 5 degrees per second, and
  /// windTime counts down to the next random change.
  /// </summary>
  private float windSpeed;

  private float windHeading;

  private float windDir;

  private float windTime;

  private InputData inputData;

  /// <summary>
  /// Every live aircraft script. Indexes into this list are what flightIndex, showList and the list
  /// callbacks refer to, so removals must go through calcList, which keeps flightIndex consistent.
  /// </summary>
  private List<AircraftControl> acfData;

  /// <summary>
  /// Pairs of (aircraft type, livery) indexes into Liveries.aircraftData that may be spawned, built
  /// by gateFill.
  /// </summary>
  private List<LiveryList> liveryList;

  /// <summary>
  /// Row-to-aircraft map for the on-screen list; row r shows acfData[showList[r]]. Built
  /// newest-first by calcList.
  /// </summary>
  private List<int> showList;

  private bool isInit;

  private AsyncOperation async;

  /// <summary>
  /// oldCash starts at -1 so the first frame always refreshes the title bar but never plays the
  /// coin sound.
  /// </summary>
  private float currentCash;

  private float oldCash;

  private float touchX;

  private float touchY;

  /// <summary>
  /// 0 while a drag on empty space is rotating the camera, -1 otherwise.
  /// </summary>
  private float touchFinger;

  /// <summary>
  /// Gate pad hit on touch-down, opened as a purchase window on touch-up; -1 when none.
  /// </summary>
  private float padSelected;

  /// <summary>
  /// Index of the control key pressed on touch-down, 99 for the pause button, -1 for none; acted on
  /// at touch-up.
  /// </summary>
  private float controlSelected;

  private float tchX;

  private float tchY;

  /// <summary>
  /// Touch area in top-left screen coordinates: the left 75% of the width and top 85% of the
  /// height, set in Start.
  /// </summary>
  private float tchW;

  private float tchH;

  private SmoothLookAt camLook;

  private SmoothFollow camFollow;

  /// <summary>
  /// Active runway, 0 or 1, chosen once per session. It is passed to every aircraft start and picks
  /// the wind sector.
  /// </summary>
  private int runway;

  /// <summary>
  /// Base gap in seconds between spawned arrivals. Each arrival multiplies it by 0.95, with a floor
  /// of 50.
  /// </summary>
  private float minTime;

  /// <summary>
  /// Arrival income multiplier from the number of purchased liveries, clamped to 1..5 in
  /// readAircraftSelected.
  /// </summary>
  private float incomeFactor;

  /// <summary>
  /// Copy of flightIndex taken each unpaused frame; menuClick acts only when the selection still
  /// matches it.
  /// </summary>
  private int clickIndex;

  /// <summary>
  /// acfData index of the selected aircraft, or -1. calcList shifts it down when earlier aircraft
  /// are removed.
  /// </summary>
  private int flightIndex;

  private bool flightFocus;

  private int cameraIndex;

  /// <summary>
  /// 0 means a free camera at a fixed position, 1 means looking at the selected aircraft from a
  /// fixed position, and 2 means chasing the selected aircraft.
  /// </summary>
  private int cameraType;

  private bool cameraZoom;

  private bool refreshList;

  /// <summary>
  /// Countdown to the next arrival. calcStart spawns only once it is negative.
  /// </summary>
  private float lastFlightTime;

  /// <summary>
  /// Upper limit on acfData.Count, set from graphicQuality on the first frame (8, 16 or 25).
  /// </summary>
  private int maxAircrafts;

  /// <summary>
  /// Latched from the previous frame: true when any aircraft has exitLocked, which denies short
  /// landings to all.
  /// </summary>
  private bool noShort;

  /// <summary>
  /// Latched from the previous frame: true when any aircraft is on the runway or is in status 10
  /// and cleared to align, so arrivals go around.
  /// </summary>
  private bool forceMissed;

  private int gateBuyIndex;

  /// <summary>
  /// Number of unlocked gates. checkGates compares it to the level's requirement.
  /// </summary>
  private int gateCount;

  /// <summary>
  /// Gates the current level demands when gateCount falls short, else 0. While it is non-zero, the
  /// more-gates window stays open.
  /// </summary>
  private int gateNeeded;

  /// <summary>
  /// crashAction starts a crashTime countdown in crashTimer. When it runs out, crashWindow is set,
  /// which freezes input and the simulation and shows the try-again window.
  /// </summary>
  private bool crashAction;

  private float crashTime;

  private float crashTimer;

  private bool crashWindow;

  /// <summary>
  /// 0 returns to the main menu and 1 reloads this airport; read when exitCount runs out.
  /// </summary>
  private int exitMode;

  /// <summary>
  /// Seconds until the next scene loads after exitGame; -1 when no exit is pending.
  /// </summary>
  private float exitCount;

  /// <summary>
  /// From level 4 up, currentAbort counts down. When it reaches 0 every aircraft may abort, and an
  /// aircraft's abort message restarts the countdown from abortTime.
  /// </summary>
  private float abortTime;

  private float currentAbort;

  /// <summary>
  /// Seconds of accelerated time left before setSpeedUp is reported; reset to 10 by the speed key.
  /// </summary>
  private float timeAccel;

  /// <summary>
  /// Last raining state seen, so the end of rain is handled only once.
  /// </summary>
  private bool rainControl;

  private bool crashed;

  private bool noseCrash;

  public AirportControl()
  {
    // Field defaults live in the constructor. The -1 values mean "none selected" and are tested as
    // such throughout.
    inputData = new InputData(true, true);
    acfData = new List<AircraftControl>();
    liveryList = new List<LiveryList>();
    showList = new List<int>();
    oldCash = -1;
    touchFinger = -1;
    padSelected = -1;
    controlSelected = -1;
    minTime = 1;
    incomeFactor = 1;
    clickIndex = -1;
    flightIndex = -1;
    maxAircrafts = 25;
    crashTime = 6f;
    exitCount = -1;
    abortTime = 1200;
    currentAbort = 250;
    timeAccel = 10;
  }
  /// <summary>
  /// Wires the window callbacks: the fade finishing calls exitGame, the try-again window sets a
  /// reload, and the loading bar polls progress. If the game was not started through the normal
  /// flow, it sends the player to the intro scene instead.
  /// </summary>
  public virtual void Start()
  {
    Time.timeScale = 1;
    MainVars.GamePaused = false;
    if (MainVars.started)
    {
      QualitySettings.SetQualityLevel(2);
      QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
      // Locks the frame rate at 24 and keeps the screen awake for the whole session.
      Application.targetFrameRate = 24;
      Resources.UnloadUnusedAssets();
      AudioListener.volume = 1;
      AudioListener.pause = MainVars.masterVolume == 0;
      fadeControl.setFunction(new ActionCallable(exitGame));
      wndTry.setFunction(new ActionCallable(reloadGame));
      loadingBar.setFunction(new ActionCallable(dataLoad));
      gateVars.setFunction(new IndexActionCallable(gateAssign));
      gateBuy.setFunction(new ActionCallable(gateBuyStore));
      tchX = 0;
      tchY = 0;
      tchW = Screen.width * 0.75f;
      tchH = Screen.height * 0.85f;
    }
    else
      Application.LoadLevel("intro_message");
  }

  /// <summary>
  /// Per-frame driver. Setup and input run even while paused; the simulation block runs only when
  /// not paused and no crash window is up. The simulation loop reads flags latched on the previous
  /// pass (noShort, forceMissed), so aircraft react one frame late to each other's runway state.
  /// </summary>
  public virtual void Update()
  {
    if (MainVars.started)
    {
      bool crashing_ = crashed || noseCrash;
      // One-time setup on the first frame, deferred from Start so that other components are ready
      // before gateFill spawns aircraft.
      if (!isInit)
      {
        isInit = true;
        // Integer Range(0, 100) gives 0..99, so runway 1 is picked for draws 51..99.
        if (UnityEngine.Random.Range(0, 100) > 50) runway = 1;
        // Level L gives 200 - 5L seconds, floored at 50. For example, level 4 gives 180 and any
        // level from 30 up gives 50.
        minTime = 200 - MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel * 5;
        if (minTime < 50) minTime = 50;
        menuVars.SetProcess(new IndexActionCallable(menuClick));
        camLook = (SmoothLookAt)mainCamera.transform.GetComponent("SmoothLookAt");
        camFollow = (SmoothFollow)mainCamera.gameObject.transform.GetComponent("SmoothFollow");
        listVars.SetProcess(new IndexActionCallable(aircraftClick), new IndexActionCallable(aircraftItem), null);
        int qual_ = MainVars.graphicQuality;
        if (qual_ == 0)
          maxAircrafts = 8;
        else if (qual_ == 1)
          maxAircrafts = 16;
        else if (qual_ == 2)
          maxAircrafts = 25;
        exitCount = -1;
        MainVars.AirportData[MainVars.CurrentAirport].Clear(achievementData);
        weather.startWeather();
        titleBar.setValues();
        gateFill();
      }
      // Exit countdown started by exitGame. When it ends, the target scene loads asynchronously
      // and the loading bar, whose callback is dataLoad, shows its progress.
      if (exitCount >= 0)
      {
        exitCount -= Time.deltaTime;
        if (exitCount <= 0)
        {
          exitCount = -1;
          if (exitMode == 0)
            async = Application.LoadLevelAsync("main_menu");
          else
            async = Application.LoadLevelAsync("Airport" + MainVars.CurrentAirport.ToString("00"));
          loadingBar.Open();
        }
      }
      // The title bar refreshes only when cash changes, and the coin sound plays only for an
      // increase after the first reading.
      currentCash = MainVars.getCash();
      if (currentCash != oldCash)
      {
        if (coinsSnd != null && oldCash < currentCash && oldCash >= 0)
          coinsSnd.Play();
        titleBar.setValues();
        oldCash = currentCash;
      }
      // Input is ignored during a crash sequence or while the try-again window is up.
      if (!crashing_ && !crashWindow) controlCheck();
      if (!MainVars.GamePaused && !crashWindow)
      {
        bool danger_ = false;
        bool exitLock_ = false;
        bool showLand_ = true;
        bool forceMissed_ = false;
        bool isAbort_ = false;
        bool trafficDelay_ = false;
        // From level 4 up, counts down the abort interval. Once it hits 0, isAbort_ lets every
        // aircraft abort this frame.
        if (!crashing_ && MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel > 3)
        {
          currentAbort -= Time.deltaTime;
          if (currentAbort <= 0)
          {
            isAbort_ = true;
            currentAbort = 0;
          }
        }
        // While a crash plays out, the countdown leads to the try-again window with exitMode 0,
        // and aborts are suppressed.
        if (crashAction && !crashWindow)
        {
          crashTimer -= Time.deltaTime;
          if (crashTimer < 0)
          {
            crashWindow = true;
            exitMode = 0;
            wndTry.WindowOpen();
            crashTimer = 0;
          }
          isAbort_ = false;
        }
        // Keeps the more-gates window in step with gateNeeded, opening or closing it only on
        // change.
        if (gateNeeded > 0 && !wndNeeded.isOpened())
          wndNeeded.WindowOpen(gateNeeded);
        else if (gateNeeded == 0 && wndNeeded.isOpened()) wndNeeded.WindowClose();
        clickIndex = flightIndex;
        rainCheck();
        windCheck();
        for (int i = 0; i < acfData.Count; i++)
        {
          if (acfData[i].listShow)
          {
            int listIndex_ = getIndex(i);
            // The list timer is pushed only when serviceTime has moved more than 1 from the value
            // last shown, which throttles list updates.
            if (listIndex_ >= 0 && !(Mathf.Abs(acfData[i].serviceTime - acfData[i].serviceTimeShow) <= 1))
            {
              listVars.setTimer(listIndex_, (int)acfData[i].aircraftStatus, acfData[i].serviceTime, acfData[i].serviceMaxTime);
              acfData[i].serviceTimeShow = acfData[i].serviceTime;
            }
            acfData[i].setEnvironment(weather.lightStatus(), weather.smokeColor());
            // Leaves chase mode for the look-at camera when the followed aircraft can no longer be
            // viewed.
            if (flightIndex == i && cameraType == 2 && !acfData[i].canView) setCamLook(flightIndex);
            if (flightIndex == i && !acfData[i].canGate && gateVars.isOpened()) gateVars.WindowClose();
            if (acfData[i].exitLocked) exitLock_ = true;
            if (!acfData[i].permitNewAircraft) showLand_ = false;
            // && binds tighter than ||, so this is onRunway, or status 10 with clearance to align.
            if (acfData[i].onRunway || acfData[i].aircraftStatus == 10 && acfData[i].canAlign)
              forceMissed_ = true;
            acfData[i].timeLocked = rainVars.isDanger;
            acfData[i].canShortLand = !noShort;
            acfData[i].forceMissed = forceMissed;
            acfData[i].canAbort = isAbort_;
            // An aircraft may ask to be shown. The camera jumps to it unless the list is
            // refreshing, a crash is under way or it is already selected.
            if (acfData[i].forcedToView && !listVars.refreshing && !crashing_ && i != flightIndex)
            {
              setCamLook(i);
              acfData[i].forcedToView = false;
              setIndexPosition();
            }
            if (listIndex_ >= 0 && !listVars.refreshing)
            {
              bool alert_ = acfData[i].getAlert();
              if (alert_ != acfData[i].isAlert) listVars.setAlert(listIndex_, alert_);
              acfData[i].isAlert = alert_;
              if (acfData[i].isDelayed != acfData[i].isDelayedShow)
              {
                acfData[i].isDelayedShow = acfData[i].isDelayed;
                listVars.setFlightStatus(listIndex_, acfData[i].isDelayed);
              }
            }
            if (acfData[i].isDelayed) trafficDelay_ = true;
            // Brakes whenever traffic is detected ahead, and for every aircraft once any crash has
            // happened.
            acfData[i].setBrakes(trafficDetection(i) || crashed || noseCrash);
            // Plays the abort radio call once and restarts the abort countdown from abortTime
            // (1200).
            if (acfData[i].abortMsg)
            {
              wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 12);
              acfData[i].abortMsg = false;
              currentAbort = abortTime;
            }
            // newStatus marks a status change since the last frame. It is cleared first and then
            // dispatched by status value, mostly to a pilot voice message.
            if (acfData[i].newStatus)
            {
              acfData[i].newStatus = false;
              float stat_ = acfData[i].aircraftStatus;
              if (listIndex_ >= 0 && !listVars.refreshing) listVars.setFlightFlag(listIndex_, (int)acfData[i].aircraftStatus, acfData[i].canLand, acfData[i].gateName);
              if (stat_ == 0)
              {
              }
              else if (stat_ == 1)
              {
                wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 1);
                // A missed approach (status 1) counts against the level only outside a crash
                // sequence.
                if (!crashing_)
                {
                  MainVars.AirportData[MainVars.CurrentAirport].AddMissed();
                  titleBar.setValues();
                }
              }
              else if (stat_ == 2)
                wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 11);
              else if (stat_ == 3)
                wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 14);
              else if (stat_ == 4)
                wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 2);
              else if (stat_ == 5)
              {
              }
              else if (stat_ == 6)
              {
                // Unlike the shared update above, this timer push runs even while the list is
                // refreshing and without a row check, so a row index of -1 can be passed.
                listVars.setTimer(listIndex_, (int)acfData[i].aircraftStatus, acfData[i].serviceTime, acfData[i].serviceMaxTime);
                wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 3);
              }
              else if (stat_ == 7)
              {
              }
              else if (stat_ == 8)
                wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 4);
              else if (stat_ == 9)
              {
              }
              else if (stat_ == 10)
                wndVoice.playMessage(acfData[i].pilotVoice, acfData[i].companyCode, acfData[i].flightCode, 5);
              else if (stat_ == 11)
              {
              }
              else if (stat_ == 12)
              {
              }
              else if (stat_ == 13)
              {
              }
              else if (stat_ == 14)
              {
                if (!crashing_)
                {
                  // Status 14 credits the flight. If noDanger is off and any listed aircraft is
                  // still in status 0 and not on flight, it instead raises the danger alert,
                  // resets the no-missed streak and focuses the camera on this aircraft.
                  bool showDanger_ = false;
                  if (!noDanger)
                  {
                    for (int j = 0; j < acfData.Count; j++)
                    {
                      if (acfData[j].aircraftStatus == 0 && !acfData[j].onFlight && acfData[j].listShow)
                      {
                        showDanger_ = true;
                        break;
                      }
                    }
                  }
                  if (showDanger_)
                  {
                    if (dangerSnd != null)
                      dangerSnd.Play();
                    msgDanger.msgStart(4);
                    MainVars.AirportData[MainVars.CurrentAirport].resetNoMissed();
                    setCamLook(i);
                  }
                  else
                  {
                    // The second argument is true only when the level's gate requirement is met.
                    MainVars.AirportData[MainVars.CurrentAirport].AddAircraft(acfData[i].cycleValue, gateNeeded == 0);
                    checkGates();
                    titleBar.setValues();
                  }
                }
              }
              else if (stat_ == 15)
                danger_ = true;
              else if (stat_ == 16)
              {
                // Status 16 is a crash. Only the first one plays the sound and message, focuses
                // the camera and starts the try-again countdown.
                if (acfData[i].crashed) crashed = true;
                if (acfData[i].noseCrash) noseCrash = true;
                if (!crashAction)
                {
                  if (crashSnd != null)
                    crashSnd.Play();
                  if (crashed)
                    msgCrash.msgStart(0);
                  else if (noseCrash)
                    msgNose.msgStart(0);
                  setCamLook(i);
                  setIndexPosition();
                  crashAction = true;
                  crashTimer = crashTime;
                }
              }
            }
          }
        }
        // Latch this frame's findings for every aircraft to read on the next frame.
        noShort = exitLock_;
        forceMissed = forceMissed_;
        lastFlightTime -= Time.deltaTime;
        if (trafficDelay_) MainVars.AirportData[MainVars.CurrentAirport].setDelay();
        // Time.deltaTime is scaled, so at 3x speed the 10-second allowance runs out after about
        // 3.3 real seconds. setSpeedUp is then reported once, because timeAccel stays at 0 until
        // the speed key is pressed again.
        if (timeAccel > 0 && Time.timeScale > 1)
        {
          timeAccel -= Time.deltaTime;
          if (timeAccel < 0)
          {
            timeAccel = 0;
            MainVars.AirportData[MainVars.CurrentAirport].setSpeedUp();
          }
        }
        if (danger_) refreshList = true;
        // A new arrival is tried only below the aircraft limit, while every aircraft permits one,
        // and outside a crash.
        if (acfData.Count < maxAircrafts)
          if (showLand_ && !crashing_) calcStart();
        if (refreshList && !listVars.refreshing && !crashing_) calcList();
        // A level-up closes windows and plays the level animation once, because LevelAdd is
        // cleared here.
        if (MainVars.AirportData[MainVars.CurrentAirport].LevelAdd && !crashed && !noseCrash)
        {
          MainVars.AirportData[MainVars.CurrentAirport].LevelAdd = false;
          closeWindows();
          wndLevel.startAnimation(MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel);
        }
        // A level failure is handled like a crash: sound, missed message and the try-again
        // countdown.
        if (MainVars.AirportData[MainVars.CurrentAirport].LevelFail && !crashing_)
        {
          closeWindows();
          if (crashSnd != null)
            crashSnd.Play();
          crashed = true;
          crashAction = true;
          crashTimer = crashTime;
          msgMissed.msgStart(0);
        }
        menuCheck();
      }
    }
  }

  /// <summary>
  /// Returns to the free camera at the current preset position. It does nothing if the camera is
  /// already free and nothing is focused.
  /// </summary>
  private void setCamNull()
  {
    if ((cameraType > 0) || flightFocus)
    {
      camLabel.setText(camData[cameraIndex].getTitle());
      closeWindows();
      cameraType = 0;
      if (camFollow.target != null)
        camFollow.target = null;
      if (camLook.target != null)
        camLook.target = null;
      mainCamera.transform.position = camData[cameraIndex].camPosition;
      flightFocus = false;
    }
  }

  /// <summary>
  /// Looks at aircraft tIndex from the current preset position and resets time to normal speed. A
  /// negative index clears the target but still marks the view as focused, and an index past the
  /// end is ignored.
  /// </summary>
  private void setCamLook(int tIndex)
  {
    if (tIndex < acfData.Count)
    {
      Time.timeScale = 1;
      camLabel.setText(camData[cameraIndex].getTitle());
      closeWindows();
      cameraType = 1;
      cameraZoom = false;
      flightIndex = tIndex;
      mainCamera.transform.position = camData[cameraIndex].camPosition;
      if (camFollow.target != null)
        camFollow.target = null;
      if (tIndex >= 0)
        camLook.target = acfData[tIndex].mainObject.transform;
      else
        camLook.target = null;
      flightFocus = true;
    }
  }

  /// <summary>
  /// Chases aircraft tIndex using its own distance and height. The camera is first placed 10 units
  /// above the aircraft so that the follow script starts close by.
  /// </summary>
  private void setCamFollow(int tIndex)
  {
    if ((tIndex >= 0) && (tIndex < acfData.Count))
    {
      Time.timeScale = 1;
      camLabel.setText(acfData[tIndex].flightCode);
      Vector3 tmp_ = acfData[tIndex].mainObject.transform.position;
      tmp_.y = tmp_.y + 10;
      closeWindows();
      cameraType = 2;
      cameraZoom = false;
      flightIndex = tIndex;
      if (camLook.target != null)
        camLook.target = null;
      mainCamera.transform.position = tmp_;
      camFollow.distance = acfData[tIndex].camDistance;
      camFollow.height = acfData[tIndex].camHeight;
      camFollow.target = acfData[tIndex].mainObject.transform;
      flightFocus = true;
    }
  }

  private void closeWindows()
  {
    gateVars.WindowClose();
    gateBuy.WindowClose();
    wndPurchase.WindowClose();
  }

  /// <summary>
  /// Buys the gate chosen in gateBuyIndex. If cash is short, the purchase window opens with the
  /// amount missing, for example price 500 and cash 320 gives 180. Otherwise a successful
  /// buyProduct unlocks the gate.
  /// </summary>
  private void gateBuyStore()
  {
    float tmpPrice_ = MainVars.getPrice(gates.gateList[gateBuyIndex].storeName);
    if (tmpPrice_ > currentCash)
      wndPurchase.WindowOpen(tmpPrice_ - currentCash);
    else if (MainVars.buyProduct(gates.gateList[gateBuyIndex].storeName))
    {
      if (cashSnd != null)
        cashSnd.Play();
      gateUnlock(gateBuyIndex);
    }
  }

  /// <summary>
  /// Callback from the gate window, applied to whichever aircraft is selected when the gate is
  /// chosen.
  /// </summary>
  private void gateAssign(int gateNum)
  {
    if (flightIndex >= 0)
    {
      wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 9);
      acfData[flightIndex].setGate(gateNum, true);
    }
  }

  /// <summary>
  /// Rebuilds the seven clearance options for the selected aircraft: land, gate, pushback, taxi,
  /// align, takeoff and hold/continue. menuList marks which are available and keysEna which are
  /// enabled. Camera keys depend on the view mode, and the binocular mask tracks cameraZoom, with a
  /// field of view of 10 when zoomed and 50 otherwise.
  /// </summary>
  private void menuCheck()
  {
    bool[] menuList = new bool[7];
    bool[] keysEna = new bool[7];
    bool hasRadar_ = false;

    if ((showList.Count > 0) && (flightIndex >= 0) && (flightIndex < acfData.Count))
    {
      menuList[0] = !acfData[flightIndex].canLand && (acfData[flightIndex].aircraftStatus == 0);
      menuList[1] = acfData[flightIndex].canGate;
      menuList[2] = !acfData[flightIndex].canPushback && (acfData[flightIndex].aircraftStatus == 6);
      menuList[3] = !acfData[flightIndex].canTaxi && (acfData[flightIndex].aircraftStatus == 8);
      menuList[4] = !acfData[flightIndex].canAlign && (acfData[flightIndex].aircraftStatus == 10);
      menuList[5] = !acfData[flightIndex].canTakeoff && ((acfData[flightIndex].aircraftStatus >= 10) && (acfData[flightIndex].aircraftStatus <= 12));
      // Hold is offered in any status except 7 and 8 when canWait is set; keysEna[6] then shows
      // whether the aircraft is currently holding.
      menuList[6] = acfData[flightIndex].canWait && ((acfData[flightIndex].aircraftStatus != 7) && (acfData[flightIndex].aircraftStatus != 8));
      keysEna[0] = true;
      keysEna[1] = acfData[flightIndex].currentGate < 0;
      keysEna[2] = true;
      keysEna[3] = true;
      keysEna[4] = true;
      keysEna[5] = true;
      keysEna[6] = acfData[flightIndex].isWaiting;
    }
    else
    {
      menuList[0] = false;
      menuList[1] = false;
      menuList[2] = false;
      menuList[3] = false;
      menuList[4] = false;
      menuList[5] = false;
      menuList[6] = false;
      keysEna[0] = false;
      keysEna[1] = false;
      keysEna[2] = false;
      keysEna[3] = false;
      keysEna[4] = false;
      keysEna[5] = false;
      keysEna[6] = false;
    }
    menuVars.SetMenu(menuList, keysEna, rainVars.isDanger);
    // The radar/chase key needs a selected aircraft that canView.
    if ((flightIndex >= 0) && acfData[flightIndex].canView) hasRadar_ = true;
    controlKeysScript[1].setEnabled((cameraType < 2));
    controlKeysScript[2].setEnabled((cameraType < 2));
    controlKeysScript[3].setEnabled((cameraType < 2) && hasRadar_);
    controlKeysScript[4].setEnabled((cameraIndex > 0) || (cameraType == 2));
    controlKeysScript[1].setChecked(cameraZoom);
    controlKeysScript[2].setChecked(Time.timeScale > 1);
    if ((binocularMask.activeSelf) && !cameraZoom)
    {
      binocularMask.SetActive(false);
      mainCamera.fieldOfView = 50;
    }
    else if (!binocularMask.activeSelf && cameraZoom)
    {
      binocularMask.SetActive(true);
      mainCamera.fieldOfView = 10;
    }
  }

  /// <summary>
  /// Applies a clearance chosen from the menu to the selected aircraft. Pushback, align and takeoff
  /// are refused while rain is dangerous.
  /// </summary>
  private void menuClick(int index)
  {
    if ((flightIndex == clickIndex) && (flightIndex < acfData.Count))
    {
      int option_ = index;
      if (option_ == 0)
      {
        wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 9);
        acfData[flightIndex].canLand = true;
        listVars.setFlightFlag(getIndex(flightIndex), (int)acfData[flightIndex].aircraftStatus, acfData[flightIndex].canLand, acfData[flightIndex].gateName);
      }
      else if (option_ == 1)
      {
        // Gate codes passed to the window: 3 usable, 1 wrong size, 2 full, 0 locked. Locked
        // overrides full. Gate type 0 takes landing types 0 and 1, type 1 takes 1 and 2, and type
        // 2 takes 3 only.
        for (int i = 0; i < gates.gateList.Length; i++)
        {
          int gateType_ = 3;
          if (gates.gateList[i].gateType == 0)
          {
            if ((acfData[flightIndex].landingType != 0) && (acfData[flightIndex].landingType != 1))
              gateType_ = 1;
          }
          else if (gates.gateList[i].gateType == 1)
          {
            if ((acfData[flightIndex].landingType != 1) && (acfData[flightIndex].landingType != 2))
              gateType_ = 1;
          }
          else if (gates.gateList[i].gateType == 2)
          {
            if (acfData[flightIndex].landingType != 3)
              gateType_ = 1;
          }
          if (gates.gateList[i].gateFull())
            gateType_ = 2;
          if (gates.gateList[i].gateLocked())
            gateType_ = 0;
          gateVars.setGate(i, gateType_);
        }
        gateVars.WindowOpen(MainVars.correctString("GATE TO", "PORTÃO PARA", "PARKING PARA") + " " + acfData[flightIndex].flightCode);
      }
      else if (option_ == 2)
      {
        if (!rainVars.isDanger)
        {
          wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 10);
          acfData[flightIndex].canPushback = true;
        }
      }
      else if (option_ == 3)
      {
        wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 9);
        // The taxi clearance message plays even when no gate is assigned, but the clearance is
        // granted only with a gate.
        if (acfData[flightIndex].currentGate >= 0)
          acfData[flightIndex].canTaxi = true;
      }
      else if (option_ == 4)
      {
        if (!rainVars.isDanger)
        {
          wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 13);
          acfData[flightIndex].canTakeoff = false;
          acfData[flightIndex].canAlign = true;
        }
      }
      else if (option_ == 5)
      {
        if (!rainVars.isDanger)
        {
          wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 6);
          acfData[flightIndex].canTakeoff = true;
          acfData[flightIndex].canAlign = true;
        }
      }
      else if (option_ == 6)
        if (acfData[flightIndex].isWaiting)
        {
          wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 8);
          if ((acfData[flightIndex].aircraftStatus == 3) && !acfData[flightIndex].canCross)
            acfData[flightIndex].canCross = true;
          acfData[flightIndex].isWaiting = false;
        }
        else
        {
          wndVoice.playMessage(acfData[flightIndex].pilotVoice, acfData[flightIndex].companyCode, acfData[flightIndex].flightCode, 7);
          acfData[flightIndex].isWaiting = true;
        }
    }
  }

  /// <summary>
  /// Linear search from an acfData index to its list row; -1 when the aircraft is not listed.
  /// </summary>
  private int getIndex(int acfID)
  {
    int index_ = -1;
    for (int i = 0; i < showList.Count; i++)
    {
      if (showList[i] == acfID)
      {
        index_ = i;
        break;
      }
    }
    return index_;
  }

  /// <summary>
  /// Saves the level and destroys aircraft, list rows, monitor data, gates and road traffic. It
  /// then starts the two-second countdown that Update turns into a scene load chosen by exitMode.
  /// </summary>
  public virtual void exitGame()
  {
    MainVars.AirportData[MainVars.CurrentAirport].SaveLevel();
    for (int i = 0; i < acfData.Count; i++)
      acfData[i].killAll();
    listVars.Clear();
    if (towerMonitor3 != null)
      towerMonitor3.dataClear();
    if (gates != null)
      gates.killAll();
    if (roadControl != null)
      roadControl.killAll = true;
    exitCount = 2;
  }

  public virtual void reloadGame() { exitMode = 1; }

  public virtual void dataLoad()
  {
    loadingBar.setValue(async.progress);
  }

  /// <summary>
  /// Removes finished aircraft (status 15) from the back so that indexes still to be visited stay
  /// valid. When the selected aircraft is removed, the camera goes free; when an aircraft before it
  /// is removed, flightIndex shifts down by one. It then rebuilds showList newest-first and refills
  /// the list view only when the row order actually changed.
  /// </summary>
  private void calcList()
  {
    bool changeMade_ = false;
    List<int> oldList_ = new List<int>();
    for (int i = 0; i < showList.Count; i++)
      oldList_.Add(showList[i]);
    showList.Clear();
    for (int i = acfData.Count - 1; i >= 0; i--)
    {
      if (acfData[i].aircraftStatus == 15)
      {
        if (flightIndex == i)
        {
          flightIndex = -1;
          setCamNull();
        }
        else if (flightIndex > i)
          flightIndex--;
        acfData[i].killAll();
        acfData.RemoveAt(i);
      }
    }
    for (int i = acfData.Count - 1; i >= 0; i--)
      if ((acfData[i].listShow) && (acfData[i].aircraftStatus != 15))
        showList.Add(i);
    // The lists differ if their lengths differ or any row maps to a different aircraft.
    changeMade_ = !(oldList_.Count == showList.Count);
    if (!changeMade_)
      for (int i = 0; i < showList.Count; i++)
        if (showList[i] != oldList_[i])
        {
          changeMade_ = true;
          break;
        }
    if (changeMade_)
    {
      if (towerMonitor3 != null)
        towerMonitor3.dataClear();
      listVars.ListFill(showList.Count, false);
    }
    refreshList = false;
  }

  private void setIndexPosition()
  {
    int index_ = getIndex(flightIndex);
    if (index_ >= 0)
      listVars.setPosition(index_);
  }

  /// <summary>
  /// List-view callback that fills row index from the aircraft it maps to, and mirrors the row to
  /// the tower monitor when one exists.
  /// </summary>
  private void aircraftItem(int index)
  {
    listVars.setName(index, acfData[showList[index]].flightCode);
    listVars.setModel(index, acfData[showList[index]].AircraftName);
    listVars.setCompany(index, acfData[showList[index]].livery.Icon);
    listVars.setFlightFlag(index, (int)acfData[showList[index]].aircraftStatus, acfData[showList[index]].canLand, acfData[showList[index]].gateName);
    listVars.setFlightStatus(index, acfData[showList[index]].isDelayed);
    listVars.setAlert(index, acfData[showList[index]].getAlert());
    listVars.setIndex(index, flightIndex == showList[index]);
    listVars.setTimer(index, (int)acfData[showList[index]].aircraftStatus, acfData[showList[index]].serviceTime, acfData[showList[index]].serviceMaxTime);
    if (towerMonitor3 != null)
      towerMonitor3.dataAdd(acfData[showList[index]].flightCode, acfData[showList[index]].flightCode, acfData[showList[index]].livery.Icon, (int)acfData[showList[index]].aircraftStatus, acfData[showList[index]].canLand, acfData[showList[index]].gateName, acfData[showList[index]].isDelayed);
  }

  /// <summary>
  /// List-view callback for a tapped row; ignored during a crash.
  /// </summary>
  private void aircraftClick(int index)
  {
    if (index < showList.Count)
      if (!crashed && !noseCrash)
      {
        if (showList[index] < acfData.Count)
        {
          setCamLook(showList[index]);
          listVars.setPosition(index);
        }
      }
  }

  /// <summary>
  /// Spawns one arrival when the spawn timer has run out and a gate of a matching size is still
  /// unclaimed.
  /// </summary>
  private void calcStart()
  {
    if (lastFlightTime < 0)
    {
      List<int> tmpNeed_ = new List<int>();
      int shortGate_ = 0;
      int mediumGate_ = 0;
      int longGate_ = 0;
      // Counts free, unlocked gates of each size.
      for (int i = 0; i < gates.gateList.Length; i++)
        if (!gates.gateList[i].gateLocked() && gates.gateList[i].gateFree())
        {
          int gateType_ = gates.gateList[i].gateType;
          if (gateType_ == 0)
            shortGate_++;
          else if (gateType_ == 1)
            mediumGate_++;
          else if (gateType_ == 2)
            longGate_++;
        }
      // Arrivals still without a gate (status 0, 2, 3 or 4) reserve a gate of their size. Landing
      // type 1 fits short and medium gates, so it reserves one of each where available.
      for (int i = 0; i < acfData.Count; i++)
        if ((acfData[i].aircraftStatus == 0) || (acfData[i].aircraftStatus == 2) || (acfData[i].aircraftStatus == 3) || (acfData[i].aircraftStatus == 4))
          if (acfData[i].currentGate < 0)
          {
            int landingType_ = acfData[i].landingType;
            if (landingType_ == 0)
            {
              if (shortGate_ > 0) shortGate_--;
            }
            else if (landingType_ == 1)
            {
              if (shortGate_ > 0) shortGate_--;
              if (mediumGate_ > 0) mediumGate_--;
            }
            else if (landingType_ == 2)
            {
              if (mediumGate_ > 0) mediumGate_--;
            }
            else if (landingType_ == 3)
              if (longGate_ > 0) longGate_--;
          }
      // Only liveries whose size still has a free gate are candidates. For example, with 0 short,
      // 1 medium and 0 long free, only landing types 1 and 2 qualify.
      if ((shortGate_ > 0) || (mediumGate_ > 0) || (longGate_ > 0))
      {
        for (int i = 0; i < liveryList.Count; i++)
        {
          int landingType_ = Liveries.aircraftData[liveryList[i].aircraft].landingType;
          if (landingType_ == 0)
          {
            if (shortGate_ > 0) tmpNeed_.Add(i);
          }
          else if (landingType_ == 1)
          {
            if ((shortGate_ > 0) || (mediumGate_ > 0)) tmpNeed_.Add(i);
          }
          else if (landingType_ == 2)
          {
            if (mediumGate_ > 0) tmpNeed_.Add(i);
          }
          else if (landingType_ == 3)
            if (longGate_ > 0) tmpNeed_.Add(i);
        }
        if (tmpNeed_.Count > 0)
        {
          int tmpI = UnityEngine.Random.Range(0, tmpNeed_.Count);
          if (tmpI > tmpNeed_.Count - 1) tmpI = tmpNeed_.Count - 1;
          int liveryIndex_ = tmpNeed_[tmpI];
          float tmpIncome_ = Liveries.aircraftData[liveryList[liveryIndex_].aircraft].incomeLand * incomeFactor;
          GameObject tmpObj_ = (GameObject)Instantiate(mainMeshes[Liveries.aircraftData[liveryList[liveryIndex_].aircraft].meshIndex]);
          tmpObj_.SetActive(true);
          AircraftControl tmpScript_ = (AircraftControl)tmpObj_.GetComponent("AircraftControl");
          tmpScript_.create(Liveries.aircraftData[liveryList[liveryIndex_].aircraft].liveries[liveryList[liveryIndex_].livery], Liveries.aircraftData[liveryList[liveryIndex_].aircraft].landingType, tmpIncome_, getFlight(Liveries.aircraftData[liveryList[liveryIndex_].aircraft].liveries[liveryList[liveryIndex_].livery]), Liveries.aircraftData[liveryList[liveryIndex_].aircraft].camDistance, Liveries.aircraftData[liveryList[liveryIndex_].aircraft].camHeight, Liveries.aircraftData[liveryList[liveryIndex_].aircraft].lightMap, Liveries.aircraftData[liveryList[liveryIndex_].aircraft].landingMap);
          acfData.Add(tmpScript_);
          tmpScript_.pilotVoice = wndVoice.getVoice();
          tmpScript_.companyCode = Liveries.aircraftData[liveryList[liveryIndex_].aircraft].liveries[liveryList[liveryIndex_].livery].CompanyCode;
          tmpScript_.flightStart(runway);
          // Each arrival shortens the base gap by 5%, with a floor of 50. The next arrival comes
          // after minTime to 1.5 times minTime; for example, 180 becomes 171, giving a wait of 171
          // to 256.5 seconds.
          minTime = minTime * 0.95f;
          if (minTime < 50) minTime = 50;
          lastFlightTime = UnityEngine.Random.Range(minTime, minTime * 1.5f);
          wndVoice.playMessage(tmpScript_.pilotVoice, tmpScript_.companyCode, tmpScript_.flightCode, 0);
          refreshList = true;
        }
      }
    }
  }

  /// <summary>
  /// Builds the spawnable livery list and parks an aircraft at each gate at session start. Free
  /// liveries (productID ending in "_0") are used only when fewer than two purchased, selected
  /// liveries exist. Unlocked gates get staggered departure times in shuffled order; locked gates
  /// get a parked aircraft only at graphicQuality 2, and it never departs. It ends by checking the
  /// gate requirement and building the list.
  /// </summary>
  private void gateFill()
  {
    int startGates_ = 0;
    List<int> shortLiveries_ = new List<int>();
    List<int> mediumLiveries_ = new List<int>();
    List<int> longLiveries_ = new List<int>();
    List<int> freeShort_ = new List<int>();
    List<int> freeMedium_ = new List<int>();
    List<int> freeLong_ = new List<int>();
    List<LiveryList> freeList_ = new List<LiveryList>();
    readAircraftSelected();
    freeShort_.Clear();
    freeMedium_.Clear();
    freeLong_.Clear();
    shortLiveries_.Clear();
    mediumLiveries_.Clear();
    longLiveries_.Clear();
    liveryList.Clear();
    freeList_.Clear();
    gateCount = 0;
    for (int i = 0; i < Liveries.aircraftData.Count; i++)
    {
      for (int j = 0; j < Liveries.aircraftData[i].liveries.Count; j++)
        if (Liveries.aircraftData[i].liveries[j].productID.Substring(Liveries.aircraftData[i].liveries[j].productID.Length - 2).CompareTo("_0") == 0)
        {
          freeList_.Add(new LiveryList(i, j));
          int landingType_ = Liveries.aircraftData[i].landingType;
          if (landingType_ == 0)
            freeShort_.Add(freeList_.Count - 1);
          else if (landingType_ == 1)
          {
            freeShort_.Add(freeList_.Count - 1);
            freeMedium_.Add(freeList_.Count - 1);
          }
          else if (landingType_ == 2)
            freeMedium_.Add(freeList_.Count - 1);
          else if (landingType_ == 3)
            freeLong_.Add(freeList_.Count - 1);
        }
        else if ((Liveries.aircraftData[i].liveries[j].Selected) && (MainVars.isOwn(Liveries.aircraftData[i].liveries[j].productID)))
        {
          liveryList.Add(new LiveryList(i, j));
          int landingType_ = Liveries.aircraftData[i].landingType;
          if (landingType_ == 0)
            shortLiveries_.Add(liveryList.Count - 1);
          else if (landingType_ == 1)
          {
            shortLiveries_.Add(liveryList.Count - 1);
            mediumLiveries_.Add(liveryList.Count - 1);
          }
          else if (landingType_ == 2)
            mediumLiveries_.Add(liveryList.Count - 1);
          else if (landingType_ == 3)
            longLiveries_.Add(liveryList.Count - 1);
        }
    }
    // The free liveries are appended after the purchased ones, so their bucket indexes are offset
    // by the count already present.
    if (liveryList.Count < 2)
    {
      int tmp = liveryList.Count;
      for (int i = 0; i < freeList_.Count; i++) liveryList.Add(freeList_[i]);
      for (int i = 0; i < freeShort_.Count; i++) shortLiveries_.Add(freeShort_[i] + tmp);
      for (int i = 0; i < freeMedium_.Count; i++) mediumLiveries_.Add(freeMedium_[i] + tmp);
      for (int i = 0; i < freeLong_.Count; i++) longLiveries_.Add(freeLong_[i] + tmp);
    }
    List<float> startTime_ = new List<float>();
    List<float> orderTime_ = new List<float>();
    List<int> showList_ = new List<int>();
    // Two slots below the aircraft limit are kept free for arrivals.
    int flightsLeft_ = maxAircrafts - 2;
    // Integer Range(15, 20) gives 15..19 seconds before the first departure.
    float tmpTime_ = UnityEngine.Random.Range(15, 20);
    for (int i = 0; i < gates.gateList.Length; i++)
    {
      int liveryIndex_ = -1;
      int gateType_ = gates.gateList[i].gateType;
      if (gateType_ == 0)
      {
        if (shortLiveries_.Count > 0)
          liveryIndex_ = shortLiveries_[UnityEngine.Random.Range(0, shortLiveries_.Count)];
      }
      else if (gateType_ == 1)
      {
        if (mediumLiveries_.Count > 0)
          liveryIndex_ = mediumLiveries_[UnityEngine.Random.Range(0, mediumLiveries_.Count)];
      }
      else if (gateType_ == 2)
        if (longLiveries_.Count > 0)
          liveryIndex_ = longLiveries_[UnityEngine.Random.Range(0, longLiveries_.Count)];
      if ((liveryIndex_ >= 0) && (flightsLeft_ > 0))
      {
        if (liveryIndex_ > liveryList.Count - 1) liveryIndex_ = liveryList.Count - 1;
        float tmpIncome_ = Liveries.aircraftData[liveryList[liveryIndex_].aircraft].incomeLand * incomeFactor;
        if ((!gates.gateList[i].gateLocked()) || (gates.gateList[i].gateLocked() && (MainVars.graphicQuality == 2)))
        {
          GameObject tmpObj_ = (GameObject)Instantiate(mainMeshes[Liveries.aircraftData[liveryList[liveryIndex_].aircraft].meshIndex]);
          tmpObj_.SetActive(true);
          AircraftControl tmpScript_ = (AircraftControl)tmpObj_.GetComponent("AircraftControl");
          tmpScript_.create(Liveries.aircraftData[liveryList[liveryIndex_].aircraft].liveries[liveryList[liveryIndex_].livery], Liveries.aircraftData[liveryList[liveryIndex_].aircraft].landingType, tmpIncome_, getFlight(Liveries.aircraftData[liveryList[liveryIndex_].aircraft].liveries[liveryList[liveryIndex_].livery]), Liveries.aircraftData[liveryList[liveryIndex_].aircraft].camDistance, Liveries.aircraftData[liveryList[liveryIndex_].aircraft].camHeight, Liveries.aircraftData[liveryList[liveryIndex_].aircraft].lightMap, Liveries.aircraftData[liveryList[liveryIndex_].aircraft].landingMap);
          acfData.Add(tmpScript_);
          tmpScript_.pilotVoice = wndVoice.getVoice();
          tmpScript_.companyCode = Liveries.aircraftData[liveryList[liveryIndex_].aircraft].liveries[liveryList[liveryIndex_].livery].CompanyCode;
          // The camera starts looking at the aircraft parked at gate 0.
          if (i == 0) setCamLook(acfData.Count - 1);
          showList_.Add(acfData.Count - 1);
          if (!gates.gateList[i].gateLocked())
          {
            startGates_++;
            startTime_.Add(tmpTime_);
            // Each departure is 0.7 to 1.3 times minTime after the previous one.
            tmpTime_ = tmpTime_ + UnityEngine.Random.Range(minTime * 0.7f, minTime * 1.3f);
          }
          flightsLeft_ = flightsLeft_ - 1;
        }
        else
          showList_.Add(-1);
      }
      else
        showList_.Add(-1);
    }
    // Draws the times out in random order, so departures are not in gate order.
    for (int i = 0; i < startGates_; i++)
    {
      int tmpI = 0;
      if (startTime_.Count > 1)
        tmpI = UnityEngine.Random.Range(0, startTime_.Count);
      orderTime_.Add(startTime_[tmpI]);
      startTime_.RemoveAt(tmpI);
    }
    gateCount = startGates_;
    int checkStart_ = 0;
    // showList_ has one entry per gate, -1 where nothing was parked. Unlocked gates consume the
    // shuffled times in order, and locked gates pass false with time 0.
    for (int i = 0; i < gates.gateList.Length; i++)
      if (showList_[i] >= 0)
        if (!gates.gateList[i].gateLocked())
        {
          acfData[showList_[i]].darkStart(runway, i, orderTime_[checkStart_], true);
          checkStart_++;
        }
        else if (showList_[i] >= 0)
          acfData[showList_[i]].darkStart(runway, i, 0, false);
    checkGates();
    calcList();
  }

  /// <summary>
  /// Unlocks a bought gate and updates the gate requirement. If an aircraft is already parked
  /// there, it is restarted with a departure time of minTime to 1.5 times minTime, and the list is
  /// rebuilt.
  /// </summary>
  private void gateUnlock(int gateIndex)
  {
    gates.gateList[gateIndex].gateUnlock();
    gateCount++;
    checkGates();
    if (gates.gateList[gateIndex].gateFull())
    {
      for (int i = 0; i < acfData.Count; i++)
        if (acfData[i].currentGate == gateIndex)
        {
          float tmp_ = UnityEngine.Random.Range(minTime, minTime * 1.5f);
          acfData[i].darkStart(runway, gateIndex, tmp_, true);
        }
      calcList();
    }
  }

  /// <summary>
  /// gateTable is read in order until the first entry above the current level, and the last entry
  /// passed sets the requirement. For example, with levels 1, 3, 6 needing 2, 4 and 6 gates, level
  /// 4 needs 4; with gateCount 3, gateNeeded becomes 4.
  /// </summary>
  private void checkGates()
  {
    int totalNeed_ = 0;
    if (!object.ReferenceEquals(gateTable, null))
      for (int i = 0; i < gateTable.Length; i++)
      {
        if (gateTable[i].Level > MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel)
          break;
        totalNeed_ = gateTable[i].Gates;
      }
    if (totalNeed_ > gateCount) gateNeeded = totalNeed_;
    else
      gateNeeded = 0;
  }

  /// <summary>
  /// Builds a flight code from the livery's ICAO prefix and four digits, retrying until no live
  /// aircraft has the same code. Integer Range(1, 9) yields digits 1 to 8.
  /// </summary>
  private string getFlight(AircraftLiveries livery)
  {
    string ret_ = string.Empty;
    while (ret_.Length == 0)
    {
      ret_ = livery.ICAO + UnityEngine.Random.Range(1, 9).ToString("0") + UnityEngine.Random.Range(1, 9).ToString("0") + UnityEngine.Random.Range(1, 9).ToString("0") + UnityEngine.Random.Range(1, 9).ToString("0");
      for (int i = 0; i < acfData.Count; i++)
        if (acfData[i].flightCode == ret_)
        {
          ret_ = string.Empty;
          break;
        }
    }
    return ret_;
  }

  /// <summary>
  /// Reads the saved selection of purchased liveries for this airport and sets each livery's
  /// Selected flag. Only entries that MainVars still reports as owned count. With no saved entries,
  /// only free liveries are selected. With entries, free liveries stay selected only when fewer
  /// than two entries exist.
  /// </summary>
  private void readAircraftSelected()
  {
    string fileName_ = "1A20B0C8D1EF0" + (MainVars.CurrentAirport + 1).ToString("00");
    List<string> purchaseImport_ = new List<string>();
    float setOverNum_ = 0;
    purchaseImport_.Clear();
    if (MainVars.checkFile(fileName_))
    {
      BinaryFile inFile_ = new BinaryFile(fileName_);
      string tmpString_ = string.Empty;
      if (inFile_.fileOk())
      {
        int numPurchased_ = inFile_.readWord();
        for (int i = 0; i < numPurchased_; i++)
        {
          tmpString_ = inFile_.readEncryptString();
          if (MainVars.isOwn(tmpString_)) purchaseImport_.Add(tmpString_);
        }
      }
      inFile_.Close();
    }
    for (int n = 0; n < Liveries.aircraftData.Count; n++)
      for (int m = 0; m < Liveries.aircraftData[n].liveries.Count; m++)
        if (purchaseImport_.Count > 0)
        {
          Liveries.aircraftData[n].liveries[m].Selected = false;
          if (Liveries.aircraftData[n].liveries[m].productID.Substring(Liveries.aircraftData[n].liveries[m].productID.Length - 2).CompareTo("_0") == 0)
          {
            if (purchaseImport_.Count < 2)
              Liveries.aircraftData[n].liveries[m].Selected = true;
          }
          else
            for (int i = 0; i < purchaseImport_.Count; i++)
              if (purchaseImport_[i].CompareTo(Liveries.aircraftData[n].liveries[m].productID) == 0)
              {
                Liveries.aircraftData[n].liveries[m].Selected = true;
                setOverNum_ = setOverNum_ + 1;
                break;
              }
        }
        else if (Liveries.aircraftData[n].liveries[m].productID.Substring(Liveries.aircraftData[n].liveries[m].productID.Length - 2).CompareTo("_0") == 0)
          Liveries.aircraftData[n].liveries[m].Selected = true;
        else
          Liveries.aircraftData[n].liveries[m].Selected = false;
    // Income scales with matched purchased liveries: n matches give (n + 2) / 5, clamped to 1..5.
    // For example, 8 matches give 2, and 3 or fewer give 1.
    incomeFactor = (setOverNum_ + 2) / 5;
    if (incomeFactor < 1) incomeFactor = 1;
    if (incomeFactor > 5) incomeFactor = 5;
  }

  /// <summary>
  /// Decides whether aircraft colIndex must brake. It checks only slow aircraft (speed below 3)
  /// that are not holding and are in status 0 on the ground or in status 2, 9, 11 or 13. It looks
  /// for another slow, live aircraft whose stop sensors lie within the larger of the two sensor
  /// radii and inside this aircraft's sensor cone. Stopping on the other's front sensor when both
  /// are facing each other is treated as a nose crash for both.
  /// </summary>
  public virtual bool trafficDetection(int colIndex)
  {
    bool ret_ = false;
    int stat_ = (int)acfData[colIndex].aircraftStatus;
    if ((stat_ < 15) && !acfData[colIndex].isWaiting)
    {
      int gate_ = acfData[colIndex].currentGate;
      bool flight_ = acfData[colIndex].onFlight;
      // && binds tighter than ||: (status 0 and not on flight) or status 2, 9, 11 or 13.
      if ((stat_ == 0) && (!flight_) || ((stat_ == 2) || (stat_ == 9) || (stat_ == 11) || (stat_ == 13)))
      {
        if (acfData[colIndex].currentSpeed < 3)
        {
          Vector3 sensorDirection_ = acfData[colIndex].stopSensors[0].transform.forward;
          Vector3 sensorPosition_ = acfData[colIndex].stopSensors[0].transform.position;
          float sensorAngle_ = acfData[colIndex].sensorAngle;
          for (int i = 0; i < acfData.Count; i++)
          {
            int stat2_ = (int)acfData[i].aircraftStatus;
            if ((stat2_ < 15) && (i != colIndex) && acfData[i].currentSpeed < 3)
            {
              float radAux_ = acfData[colIndex].sensorRadius;
              int gate2_ = acfData[i].currentGate;
              float tmpRadius_ = acfData[i].sensorRadius;
              if (tmpRadius_ > radAux_) radAux_ = tmpRadius_;
              // Given the filter above, this aircraft is never in status 3 or 4 here, so the test
              // reduces to two cases. Either this aircraft is in status 2 and the other is in 2, 3
              // or 4, or the other is in status 2 with a gate or in any status from 7 to 13.
              if (((stat_ == 2) && ((stat2_ == 2) || (stat2_ == 3) || (stat2_ == 4))) || (!(((stat_ != 2) || (gate_ < 0)) && ((stat_ == 3) || (stat_ == 4))) && (((stat2_ == 2) && (gate2_ >= 0)) || ((stat2_ >= 7) && (stat2_ <= 13)))))
              {
                // Sensors are scanned from last to first, so the front sensor (index 0) is reached
                // last and only if no rear sensor blocks first.
                for (int j = acfData[i].stopSensors.Length - 1; j >= 0; j--)
                {
                  Vector3 bPos_ = acfData[i].stopSensors[j].transform.position;
                  if (!(Vector3.Distance(sensorPosition_, bPos_) >= radAux_))
                  {
                    float bAngle_ = Mathf.Abs(Vector3.Angle(sensorDirection_, bPos_ - sensorPosition_));
                    if (bAngle_ < sensorAngle_)
                    {
                      ret_ = true;
                      // Contact on the other aircraft's front sensor while this sensor also lies
                      // in that aircraft's cone means the two are nose to nose.
                      if (j == 0)
                      {
                        Vector3 bDirection_ = acfData[i].stopSensors[0].transform.forward;
                        float bAngle2_ = Mathf.Abs(Vector3.Angle(bDirection_, sensorPosition_ - bPos_));
                        float bDist_ = Vector3.Distance(bPos_, sensorPosition_);
                        if (bDist_ < radAux_ && bAngle2_ < acfData[i].sensorAngle)
                        {
                          acfData[colIndex].setNoseCrash();
                          acfData[i].setNoseCrash();
                        }
                      }
                    }
                  }
                  if (ret_) break;
                }
              }
            }
            if (ret_) break;
          }
        }
      }
    }
    return ret_;
  }

  /// <summary>
  /// Every 50 to 99 seconds it picks a new wind speed of 5 to 15 and a target direction of 250 to
  /// 289 degrees for runway 1 or 70 to 119 otherwise. The shown heading moves 5 degrees per second
  /// toward the target, in whichever direction lowers the numeric difference, and wraps into
  /// 0..359.
  /// </summary>
  private void windCheck()
  {
    windTime -= Time.deltaTime;
    if (windTime < 0)
    {
      windTime = UnityEngine.Random.Range(50, 100);
      windSpeed = UnityEngine.Random.Range(5, 16);
      if (runway == 1)
        windDir = UnityEngine.Random.Range(250, 290);
      else
        windDir = UnityEngine.Random.Range(70, 120);
    }
    if (windHeading < windDir) windHeading += 5 * Time.deltaTime;
    if (windHeading > windDir) windHeading -= 5 * Time.deltaTime;
    if (windHeading < 0) windHeading += 360;
    if (windHeading >= 360) windHeading -= 360;
    if (towerMonitor2 != null)
      towerMonitor2.setWind(windHeading, windSpeed, runway);
  }

  /// <summary>
  /// From level 2 up, each dry frame makes one random draw in 0..149999, and four fixed values
  /// start light, medium, storm or continuous rain; storm needs level 5. Airport 3 always shows
  /// snow instead. rainControl latches the raining state, so the stop path runs once when rain
  /// ends.
  /// </summary>
  private void rainCheck()
  {
    if (MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel >= 2)
      if (!rainVars.isRaining && !rainControl)
      {
        int aC_ = UnityEngine.Random.Range(0, 150000);
        switch (aC_)
        {
          case 2225:
            if (towerMonitor2 != null)
              towerMonitor2.precipitation(1);
            weather.startRain();
            if (MainVars.CurrentAirport == 3)
              rainAnimator.SetTrigger("Snow");
            else
              rainAnimator.SetTrigger("Light");
            break;
          case 4780:
            if (towerMonitor2 != null)
              towerMonitor2.precipitation(1);
            weather.startRain();
            if (MainVars.CurrentAirport == 3)
              rainAnimator.SetTrigger("Snow");
            else
              rainAnimator.SetTrigger("Medium");
            break;
          case 6366:
            if (MainVars.AirportData[MainVars.CurrentAirport].CurrentLevel >= 5)
            {
              if (towerMonitor2 != null)
                towerMonitor2.precipitation(2);
              weather.startRain();
              rainAnimator.SetTrigger("Storm");
            }
            break;
          case 8774:
            if (towerMonitor2 != null)
              towerMonitor2.precipitation(1);
            weather.startRain();
            if (MainVars.CurrentAirport == 3)
              rainAnimator.SetTrigger("Snow");
            else
              rainAnimator.SetTrigger("Continuous");
            break;
        }
      }
      else if (rainVars.isRaining && !rainControl)
        rainControl = rainVars.isRaining;
      else if (!rainVars.isRaining && rainControl)
      {
        rainControl = rainVars.isRaining;
        weather.stopRain();
        if (towerMonitor2 != null)
          towerMonitor2.precipitation(0);
      }
  }

  /// <summary>
  /// Turns touch or mouse input into actions. On button-down, it raycasts through the window camera
  /// for control keys and the pause button, then through the main camera for gate pads and
  /// aircraft; if nothing is hit, it starts a camera drag. On button-up, it opens the gate purchase
  /// or runs the pressed key. While dragging, it rotates the camera. Locked windows or pause cancel
  /// any pending press.
  /// </summary>
  private void controlCheck()
  {
    if (MainVars.WindowLocked || MainVars.GamePaused)
    {
      touchFinger = -1;
      padSelected = -1;
      controlSelected = -1;
    }
    else
    {
      bool flight_ = false;
      Vector3 camAngles_ = default(Vector3);
      Vector3 posit_ = inputData.getPosition();
      float ispX_ = posit_.x;
      // Flips Y so that screen coordinates run from the top, matching the tchX/tchY touch area.
      float ispY_ = Screen.height - posit_.y;
      float moveX_ = ispX_ - touchX;
      float moveY_ = ispY_ - touchY;
      if (inputData.getButtonDown())
      {
        if (ispX_ >= tchX && ispX_ < tchX + tchW && ispY_ >= tchY && ispY_ < tchY + tchH)
        {
          Ray touchCam_ = mainCamera.ScreenPointToRay(posit_);
          Ray menuCam_ = windowCamera.ScreenPointToRay(posit_);
          RaycastHit targetHit_ = default(RaycastHit);
          if (Physics.Raycast(menuCam_.origin, menuCam_.direction, out targetHit_, 1000))
          {
            for (int i = 0; i < controlKeysScript.Length; i++)
              if (targetHit_.transform.name == controlKeys[i].name)
                if (controlKeysScript[i].getState() > 0)
                  if (controlKeysScript[i].canSelect)
                  {
                    controlKeysScript[i].setPressed();
                    controlSelected = i;
                    touchFinger = -1;
                    break;
                  }
            // The pause button is checked only when no control key took the press.
            if (controlSelected < 0)
              if (targetHit_.transform.name == pauseButton.name)
                if (pauseButton.getState() == 0)
                {
                  pauseButton.setState(1);
                  controlSelected = 99;
                  touchFinger = -1;
                }
          }
          if (Physics.Raycast(touchCam_.origin, touchCam_.direction, out targetHit_, 1000))
          {
            if (controlSelected < 0)
              for (int i = 0; i < gates.gateList.Length; i++)
                if (targetHit_.transform.name == "Pad" + i.ToString("0"))
                {
                  padSelected = i;
                  touchFinger = -1;
                  break;
                }
            // Tapping an aircraft that is not already focused selects it, chasing it if chase mode
            // is active and it can be viewed.
            if (controlSelected < 0 && padSelected < 0)
              for (int i = 0; i < showList.Count; i++)
                if (targetHit_.transform.name == acfData[showList[i]].flightCode)
                  if (showList[i] < acfData.Count)
                    if ((showList[i] != flightIndex) || (!flightFocus))
                    {
                      if ((cameraType == 2) && acfData[showList[i]].canView) setCamFollow(showList[i]);
                      else
                        setCamLook(showList[i]);
                      setIndexPosition();
                      flight_ = true;
                    }
          }
          if (controlSelected < 0 && padSelected < 0 && !flight_)
          {
            touchX = ispX_;
            touchY = ispY_;
            moveX_ = 0;
            moveY_ = 0;
            touchFinger = 0;
          }
        }
      }
      else if (inputData.getButtonUp())
      {
        touchFinger = -1;
        if (padSelected >= 0)
        {
          gateBuyIndex = (int)padSelected;
          gateBuy.WindowOpen(gates.gateList[gateBuyIndex].storeName, gates.gateList[gateBuyIndex].gateName);
        }
        switch ((int)controlSelected)
        {
          // Cycles the preset camera position, wrapping to 0, while not chasing; setCamLook is
          // called in every case, which also leaves chase mode.
          case 0:
            cameraZoom = false;
            if (cameraType < 2)
            {
              cameraIndex++;
              if (cameraIndex >= camData.Length) cameraIndex = 0;
              setCamLook(flightIndex);
            }
            setCamLook(flightIndex);
            break;
          case 1:
            Time.timeScale = 1;
            cameraZoom = !cameraZoom;
            break;
          case 2:
            cameraZoom = false;
            timeAccel = 10;
            // Toggles between 1x and 3x speed. Acceleration is refused while a voice message is
            // playing.
            if (Time.timeScale > 1)
              Time.timeScale = 1;
            else if (!wndVoice.isTalking)
              Time.timeScale = 3;
            break;
          case 3:
            cameraZoom = false;
            if (flightIndex >= 0)
              setCamFollow(flightIndex);
            break;
          case 4:
            cameraZoom = false;
            cameraIndex = 0;
            if (flightIndex >= 0)
              setCamLook(flightIndex);
            else
              setCamNull();
            break;
          case 99:
            exitMode = 0;
            closeWindows();
            wndPause.WindowOpen();
            break;
        }
        for (int i = 0; i < controlKeysScript.Length; i++)
          controlKeysScript[i].setUnpressed();
        pauseButton.setState(0);
        padSelected = -1;
        controlSelected = -1;
      }
      else if (touchFinger >= 0)
      {
        // The touch anchor moves every frame, so moveX_ and moveY_ are per-frame deltas.
        touchX = ispX_;
        touchY = ispY_;
        camAngles_ = mainCamera.transform.localEulerAngles;
        if (cameraType == 1)
          setCamNull();
        if (cameraType < 2)
          if (cameraZoom)
          {
            // A drag across the whole touch area turns the camera 80 degrees, or 15 when zoomed.
            // For example, a quarter-width drag turns 20 degrees, or 3.75 zoomed. Chase mode
            // reverses the direction.
            camAngles_.x = camAngles_.x - moveY_ * 15 / tchH;
            camAngles_.y = camAngles_.y - moveX_ * 15 / tchW;
          }
          else
          {
            camAngles_.x = camAngles_.x - moveY_ * 80 / tchH;
            camAngles_.y = camAngles_.y - moveX_ * 80 / tchW;
          }
        else
        {
          camAngles_.x = camAngles_.x + moveY_ * 80 / tchH;
          camAngles_.y = camAngles_.y + moveX_ * 80 / tchW;
        }
        if (camAngles_.x < 0) camAngles_.x = camAngles_.x + 360;
        if (camAngles_.y < 0) camAngles_.y = camAngles_.y + 360;
        if (camAngles_.x >= 360) camAngles_.x = camAngles_.x - 360;
        if (camAngles_.y >= 360) camAngles_.y = camAngles_.y - 360;
        // Pitch is limited to 345..360 and 0..70 degrees, that is from 15 degrees up to 70 degrees
        // down.
        if (camAngles_.x <= 180 && camAngles_.x > 70) camAngles_.x = 70;
        if (camAngles_.x > 180 && camAngles_.x < 345) camAngles_.x = 345;
        mainCamera.transform.localEulerAngles = camAngles_;
      }
    }
  }
}
