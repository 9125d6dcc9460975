/*
 * Runs the main scene each frame. It ticks the game managers, moves and zooms the orthographic
 * main camera for the field, pet and pub views, and turns touch or mouse input into scrolls, taps
 * and swipes. Update reads the UI mode from UIController and forwards input to TouchEvent.
 * TouchEvent sets the shared isTouch, isDrag and startPoint state, and Update then applies Move or
 * a snap based on it. Start must call LoadData first, because the pause handler and SaveData do
 * nothing until isLoad is set. Pausing saves a UTC timestamp, and resuming passes the seconds
 * elapsed since then to each manager's Skip.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using Spine.Unity;
using SA.CrossPlatform.Notifications;

public class GameController : MonoBehaviour {
    /// <summary>
    /// Set in Awake so other components can reach the controller. If more than one exists, the last
    /// Awake wins.
    /// </summary>
    public static GameController instance;
    /// <summary>
    /// The camera's resting position in the field view. Move scrolls it vertically, and Update
    /// copies it to the camera once fully zoomed out.
    /// </summary>
    private Vector3 zoomOrigin;
    /// <summary>
    /// The camera target in the pet view, taken from the focused area while keeping the camera's
    /// own z.
    /// </summary>
    private Vector3 zoomFocus;
    [HideInInspector]
    public bool isLoad;
    /// <summary>
    /// World-space anchor of the current drag. The gap between it and the pointer drives Move.
    /// </summary>
    private Vector3 startPoint;
    /// <summary>
    /// Pointer position in screen pixels, not world units.
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// World-space scroll velocity built up by Move. Its x stays zero because Move drops x before
    /// steering.
    /// </summary>
    private Vector3 scrollVec;
    private bool isTouch;
    /// <summary>
    /// Becomes true once the pointer passes the drag threshold and stays true after release, so the
    /// field scroll keeps coasting.
    /// </summary>
    private bool isDrag;
    /// <summary>
    /// Set by Navigate. Update moves toward naviPoint until close, and any new field touch cancels
    /// it.
    /// </summary>
    private bool isNavi;
    private Vector3 naviPoint;

    public SkeletonAnimation heartSpine;

    public Transform pubAreaList;
    /// <summary>
    /// Index of the pub card nearest the centre, clamped to the open areas. TransPub raises that
    /// card on entry.
    /// </summary>
    public int pubAreaIndex;

    [HideInInspector]
    public Transform cameraTransform;

    /// <summary>
    /// Start point of the slide between pet-view focuses. moveDelta is its 0..1 progress, and 1 or
    /// more means no slide is running.
    /// </summary>
    private Vector3 moveOrigin;
    private float moveDelta;

    /// <summary>
    /// Highest zoomOrigin.y allowed, recomputed by CheckScrollLimit.
    /// </summary>
    private float _scrollLimit = 6.4f;
    public float scrollLimit {
        get { return _scrollLimit; }
        set { _scrollLimit = value; }
    }

    /// <summary>
    /// Orthographic size of the full field view. Awake enlarges it on screens taller than 16:9.
    /// </summary>
    private float defaultZoom = 6.4f;

    void Awake ()
    {
        instance = this;
        // Motion below is scaled by Time.deltaTime, so it is not tied to this capped rate.
        Application.targetFrameRate = 30;

        // This is applied before the aspect correction below, so the first size stays 6.4. The
        // field branch of Update then grows the size to the corrected defaultZoom.
        Camera.main.orthographicSize = defaultZoom;

        cameraTransform = Camera.main.GetComponent<Transform>();

        zoomOrigin = cameraTransform.position;
        zoomFocus = zoomOrigin;

        startPoint = lastPosition = Vector3.zero;
        isTouch = isDrag = isNavi = false;

        // Taller screens get a larger size so the visible width matches 16:9. A 1080x2340 screen
        // has a ratio of about 2.167 against 1.778, so defaultZoom becomes 6.4 x 1.219, about 7.8.
        float defaultRatio = 16.0f / 9.0f;
        float ratio = (float)Screen.height / (float)Screen.width;

        if (ratio > defaultRatio) {
            defaultZoom *= ratio / defaultRatio;
        }
    }

    void Start ()
    {
        LoadData();

        // After a load, resuming is simulated so offline time since the last save is applied
        // before the first frame. The scroll limit, check loop and sign-in follow.
        if (isLoad) {
            OnApplicationPause(false);
            CheckScrollLimit();
            StartCoroutine(CheckLoop());
            GameService.SignIn();
        } else {
            // Otherwise the scene with build index 1 is unloaded and the scene with index 0 is
            // loaded.
            SceneManager.UnloadSceneAsync(1);
            SceneManager.LoadScene(0);
        }
    }
    
    void OnApplicationPause (bool pauseStatus)
    {
     	// Before LoadData sets isLoad, pause and resume do nothing, so nothing is saved or
     	// skipped.
     	if (!isLoad) {
            return;
        }   
        
        if (pauseStatus) {
            MasterAudio.PauseEverything();

            Area[] areas = AreaManager.instance.GetList();
            int count = 0;
            int sum = 0;
            for (int i = 0; i < areas.Length; ++i) {
                if (areas[i].IsEmpty()) {
                    break;
                }
                ++count;
                sum += areas[i].cheeze.level;
            }

            // AreaManager sets notifications before the save. Resuming removes every pending one.
            AreaManager.instance.SetNotification();

            // The save writes the initTicks timestamp that the resume branch measures from.
            SaveData();
        } else {
            MasterAudio.UnpauseEverything();

            UM_NotificationCenter.Client.RemoveAllPendingNotifications();

            // Ticks are 100-nanosecond units, so dividing by 1E7 gives seconds: a gap of
            // 36,000,000,000 ticks is 3600 seconds. A missing key defaults to now, giving 0.
            long nowTicks = System.DateTime.UtcNow.Ticks;
            long initTick = SecurePlayerPrefs.GetLong("initTicks", nowTicks);

            double delta = (nowTicks - initTick) / (1E+7);
            // A negative gap means the device clock is now earlier than the saved time, and the
            // app quits instead of skipping.
            if (delta < 0) { //time
                Application.Quit();
            } else {
                // Every manager fast-forwards by the same elapsed seconds. The area and quest
                // checks then run once so their state reflects the skipped time without waiting
                // for CheckLoop.
                AreaManager.instance.Skip((float)delta);
                AdventureManager.instance.Skip((float)delta);
                SeedManager.instance.Skip((float)delta);
                BonusManager.instance.Skip((float)delta);
                AreaManager.instance.CheckLoop();
                QuestManager.instance.CheckLoop();
            }
        }
    }

    /// <summary>
    /// Runs the manager checks and the UI validation every 0.1 seconds until the coroutine stops,
    /// separately from the per-frame Tick calls. One WaitForSeconds is reused for every pass.
    /// </summary>
    private IEnumerator CheckLoop ()
    {
	    WaitForSeconds sec = new WaitForSeconds(0.1f);

	    while (true) {
            yield return sec;

            AreaManager.instance.CheckLoop();
            QuestManager.instance.CheckLoop();
            BonusManager.instance.CheckLoop();

            UIController.instance.Validate();
        }
    }

    void Update ()
    {
        // The ticks run in every UI mode, before the camera and input handling for the current
        // mode.
        AreaManager.instance.Tick();
        AdventureManager.instance.Tick(false);
        SeedManager.instance.Tick();
        QuestManager.instance.Tick();
        BonusManager.instance.Tick();

        AdController.instance.Tick();

        UIController.instance.Tick();

        switch (UIController.instance.uiMode) {
            case UIController.UI_MODE.FIELD:
                {
                    // zoomIn is the pet-view size. The size grows by (defaultZoom - zoomIn) x
                    // zoomSpeed per second, so a full zoom-out takes 1 / zoomSpeed seconds on any
                    // screen.
                    float zoomIn = defaultZoom / Const.zoomScale;
                    float nextSize = Camera.main.orthographicSize + Time.deltaTime * (defaultZoom - zoomIn) * Const.zoomSpeed;
                    if (nextSize < defaultZoom) {
                        Camera.main.orthographicSize = nextSize;

                        // The ratio maps the size onto 0..1: at zoomIn the camera is at zoomFocus,
                        // and at defaultZoom it is at zoomOrigin, so position follows the zoom.
                        float ratio = (nextSize - zoomIn) / (defaultZoom - zoomIn);
                        cameraTransform.position = Vector3.Slerp(zoomFocus, zoomOrigin, ratio);
                    } else {
                        // Once fully zoomed out, this is how scrolling reaches the camera: Move
                        // changes zoomOrigin.y and this branch copies it over on the next frame.
                        if (cameraTransform.position.y != zoomOrigin.y) {
                            Camera.main.orthographicSize = defaultZoom;
                            cameraTransform.position = zoomOrigin;
                        }
                    }

                    // Only the first touch is read. Began is forwarded only when not over UI,
                    // while later phases always are. TouchEvent drops those phases unless a Began
                    // set isTouch, so a touch that starts on UI never scrolls.
                    if (Application.isMobilePlatform) {
                        if (Input.touchCount > 0) {
                            Touch touch = Input.touches[0];

                            if (touch.phase == TouchPhase.Began) {
                                if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
                                    TouchEvent(touch.phase, touch.position);
                                }
                            } else {
                                TouchEvent(touch.phase, touch.position);
                            }
                        }
                    } else {
                        // GetMouseButton is also true on the press frame. A press over UI
                        // therefore falls to the Moved branch, which TouchEvent ignores because
                        // isTouch is false.
                        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
                            TouchEvent(TouchPhase.Began, Input.mousePosition);
                        } else if (Input.GetMouseButton(0)) {
                            TouchEvent(TouchPhase.Moved, Input.mousePosition);
                        } else if (Input.GetMouseButtonUp(0)) {
                            TouchEvent(TouchPhase.Ended, Input.mousePosition);
                        }
                    }

                    // While the pointer is held, Move steers with mass 1 to keep startPoint under
                    // the pointer. After release, mass 10 makes the steering ten times weaker, and
                    // lastPosition is advanced from startPoint's screen point by scrollVec, so the
                    // scroll keeps going rather than stopping at once.
                    if (isDrag) {
                        if (isTouch) {
                            Move(startPoint - Camera.main.ScreenToWorldPoint(new Vector3(lastPosition.x, lastPosition.y, 0f)), 1f);
                        } else {
                            Move(startPoint - Camera.main.ScreenToWorldPoint(new Vector3(lastPosition.x, lastPosition.y, 0f)), 10f);
                            lastPosition = Camera.main.WorldToScreenPoint(startPoint) + scrollVec * Time.deltaTime;
                        }
                    }

                    if (isNavi) {
                        // Each frame moves by half the remaining offset until it is within 0.1
                        // squared units (about 0.32), then navigation ends.
                        if ((naviPoint - zoomOrigin).sqrMagnitude > 0.1) {
                            Move((naviPoint - zoomOrigin) * 0.5f, 1f);
                        } else {
                            isNavi = false;
                        }
                    }
                }
                break;
            case UIController.UI_MODE.PET:
                {
                    // This mirrors the field branch: the size shrinks toward zoomIn. The ratio
                    // runs from 0 at defaultZoom to 1 at zoomIn and is clamped so the Slerp never
                    // passes zoomFocus.
                    float zoomIn = defaultZoom / Const.zoomScale;
                    float nextSize = Camera.main.orthographicSize - Time.deltaTime * (defaultZoom - zoomIn) * Const.zoomSpeed;
                    if (nextSize > zoomIn) {
                        Camera.main.orthographicSize = nextSize;

                        float ratio = 1f - (nextSize - zoomIn) / (defaultZoom - zoomIn);
                        ratio = ratio > 1f ? 1f : ratio;
                        cameraTransform.position = Vector3.Slerp(zoomOrigin, zoomFocus, ratio);

                        // While zooming, moveDelta is held at 1 so the slide below stays idle
                        // until NextArea or PrevArea resets it to 0.
                        moveOrigin = cameraTransform.position;
                        moveDelta = 1f;
                    } else {
                        Camera.main.orthographicSize = zoomIn;

                        // At 5 per second, the slide from moveOrigin to the new zoomFocus takes
                        // about 0.2 seconds.
                        if (moveDelta < 1f) {
                            moveDelta += Time.deltaTime * 5f;
                            cameraTransform.position = Vector3.Slerp(moveOrigin, zoomFocus, moveDelta);
                        } else {
                            cameraTransform.position = zoomFocus;
                        }
                    }

                    if (Application.isMobilePlatform) {
                        if (Input.touchCount > 0) {
                            Touch touch = Input.touches[0];

                            if (touch.phase == TouchPhase.Began) {
                                if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
                                    TouchEvent(touch.phase, touch.position);
                                }
                            } else {
                                TouchEvent(touch.phase, touch.position);
                            }
                        }
                    } else {
                        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
                            TouchEvent(TouchPhase.Began, Input.mousePosition);
                        } else if (Input.GetMouseButton(0)) {
                            TouchEvent(TouchPhase.Moved, Input.mousePosition);
                        } else if (Input.GetMouseButtonUp(0)) {
                            TouchEvent(TouchPhase.Ended, Input.mousePosition);
                        }
                    }
                }
                break;
            case UIController.UI_MODE.PUB:
                {
                    // While sharing, the card row's x is pinned to 0 and input is not read.
                    if (ShareScript.instance.isSharing) {
                        pubAreaList.localPosition = new Vector2(0, pubAreaList.localPosition.y);
                    } else {
                        if (Application.isMobilePlatform) {
                            if (Input.touchCount > 0) {
                                Touch touch = Input.touches[0];

                                if (touch.phase == TouchPhase.Began) {
                                    if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId)) {
                                        TouchEvent(touch.phase, touch.position);
                                    }
                                } else {
                                    TouchEvent(touch.phase, touch.position);
                                }
                            }
                        } else {
                            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
                                TouchEvent(TouchPhase.Began, Input.mousePosition);
                            } else if (Input.GetMouseButton(0)) {
                                TouchEvent(TouchPhase.Moved, Input.mousePosition);
                            } else if (Input.GetMouseButtonUp(0)) {
                                TouchEvent(TouchPhase.Ended, Input.mousePosition);
                            }
                        }

                        // Cards sit 2 units apart (see TransPub), so the nearest index is -x / 2
                        // rounded: x = -4.6 gives 2.3, so index 2. The result is then clamped to
                        // 0..openArea-1.
                        pubAreaIndex = Mathf.RoundToInt(-pubAreaList.localPosition.x / 2f);

                        if (pubAreaIndex < 0) {
                            pubAreaIndex = 0;
                        } else if (pubAreaIndex > AreaManager.instance.openArea - 1) {
                            pubAreaIndex = AreaManager.instance.openArea - 1;
                        }

                        // While dragging, the row follows the pointer's horizontal world movement.
                        // startPoint moves with it, so each frame applies only the new offset.
                        if (isTouch && isDrag) {
                            Vector3 vec = Camera.main.ScreenToWorldPoint(lastPosition);
                            float delta = startPoint.x - vec.x;
                            startPoint = vec;

                            pubAreaList.localPosition -= new Vector3(delta, 0f);
                        } else {
                            // Otherwise the row eases toward the chosen card at x = -2 x index.
                            // From x = -4.6 with index 2, delta is 0.6, and the row moves 0.6 x 10
                            // x deltaTime this frame.
                            float delta = -pubAreaIndex * 2 - pubAreaList.localPosition.x;
                            pubAreaList.localPosition += new Vector3(delta * Time.deltaTime * 10f, 0f);
                        }
                    }
                }
                break;
        }

        // Escape, which is also the Android back key, is ignored while the tutorial touch guard is
        // active. Otherwise the pet view zooms out first, then an open menu or pick panel steps
        // back, and only then the exit ad shows.
        if (!TutorialManager.instance.touchGuard.activeSelf && Input.GetKeyUp(KeyCode.Escape)) {
            // The empty branch makes back do nothing while a popup, tutorial, minigame or share is
            // showing.
            if (PopupManager.instance.isPopup() || TutorialManager.instance.isShow || MinigameController.instance.isPlay() || ShareScript.instance.isSharing) {
            } else {
                if (UIController.instance.uiMode == UIController.UI_MODE.PET) {
                    UIController.instance.ZoomOut();
                } else if (UIController.instance.IsMenu() || AdventureManager.instance.menuAdventure.pickPanel.isActiveAndEnabled) {
                    UIController.instance.menuController.ChangeMenu(-1);
                } else {
                    AdController.instance.ShowExitAd();
                }
            }
        }
    }

    private void TouchEvent(TouchPhase phase, Vector3 position)
    {
        // Input is dropped while a popup or menu is open. In the field and pub views, Began arms
        // isTouch and Moved marks a drag past 0.05 squared world units (about 0.22). Only a field
        // release without a drag counts as a tap.
        if (PopupManager.instance.isPopup() || UIController.instance.IsMenu()) {
            return;
        }
        
        switch (UIController.instance.uiMode) {
            case UIController.UI_MODE.FIELD:
                {
                    if (phase == TouchPhase.Began) {
                        isTouch = true;
                        isDrag = false;
                        // A new touch also cancels navigation and stops any coasting.
                        isNavi = false;
                        scrollVec = Vector3.zero;
                        startPoint = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
                    } else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary) {
                        if (!isTouch) {
                            return;
                        }
                        lastPosition = position;

                        Vector3 vec = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
                        float sqr = (vec - startPoint).sqrMagnitude;
                        if (sqr > 0.05f) {
                            isDrag = true;
                        }
                    } else if (phase == TouchPhase.Canceled || phase == TouchPhase.Ended) {
                        if (!isTouch) {
                            return;
                        }
                        isTouch = false;

                        if (!isDrag) {
                            // A 2D ray from the tap point is tested against the scene, and only
                            // colliders on the "Area" layer are handled.
                            Ray ray = Camera.main.ScreenPointToRay(position);
                            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
                            if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer("Area")) {
                                Area area = hit.collider.GetComponent<Area>();
                                if (area != null) {
                                    // While the adventure pick panel is open, a tap only selects a
                                    // free area for it.
                                    if (AdventureManager.instance.menuAdventure.pickPanel.isActiveAndEnabled) {
                                        if (area.IsFree()) {
                                            AdventureManager.instance.menuAdventure.pickPanel.PickArea(area);
                                        }
                                    } else {
                                        if (area.IsEmpty()) {
                                            if (ShareScript.instance.isSharing) {
                                                return;
                                            }

                                            // An index/3 equal to openHeight is a group not yet
                                            // opened, so nothing happens: with openHeight 2, index
                                            // 6 gives 2 and is ignored. Otherwise an empty area
                                            // opens only if it is first or its predecessor is
                                            // filled, and only while the slot key animation is
                                            // "slot_open".
                                            int index = area.areaIndex;

                                            if (index / 3 == AreaManager.instance.openHeight) {
                                            } else if (index == 0 || !AreaManager.instance.GetArea(index - 1).IsEmpty()) {
                                                if (AreaManager.instance.slotKey.AnimationName != null && AreaManager.instance.slotKey.AnimationName.Equals("slot_open")) {
                                                    PopupManager.instance.popupGetCheeze.ShowOpenArea();
                                                }
                                            }
                                        } else {
                                            // A pending quest delivery for this area is shown
                                            // first, then a bonus delivery. The break leaves the
                                            // switch, so only one popup opens. Without a quest
                                            // flag, the tap zooms in.
                                            if (area.cheeze.status == Cheeze.STATUS_TYPE.FIELD || area.cheeze.status == Cheeze.STATUS_TYPE.CARE) {
                                                if (area.cheeze.haveQuest) {
                                                    QuestData.Deliver deliver = DataManager.instance.quest.deliver;
                                                    if (deliver.isActive && deliver.areaIdx == area.areaIndex) {
                                                        QuestData.Quest quest = DataManager.instance.quest.Get(deliver.type);
                                                        PopupManager.instance.popupQuest.ShowInform(quest);
                                                        break;
                                                    }

                                                    BonusData.Deliver bonusDeliver = DataManager.instance.bonus.deliver;
                                                    if (bonusDeliver.isActive && bonusDeliver.areaIdx == area.areaIndex) {
                                                        BonusData.Bonus bonus = DataManager.instance.bonus.Get(bonusDeliver.type);
                                                        PopupManager.instance.popupBonus.ShowResult(bonus);
                                                        break;
                                                    }
                                                } else {
                                                    ZoomIn(area);
                                                }
                                            } else {
                                                // For any other status, an adventure record for the
                                                // area opens the adventure menu. Without one, the
                                                // status is reset to FIELD and its animation
                                                // refreshed.
                                                if (ShareScript.instance.isSharing) {
                                                    return;
                                                }

                                                AdventureData data = AdventureManager.instance.FindArea(area);
                                                if (data != null) {
                                                    UIController.instance.menuController.ChangeMenu((int)UIController.MENU_LIST.ADVENTURE);
                                                } else {
                                                    area.cheeze.status = Cheeze.STATUS_TYPE.FIELD;
                                                    area.cheeze.SetAnimation();
                                                }                                                
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;
            case UIController.UI_MODE.PET:
                {
                    if (phase == TouchPhase.Began) {
                        lastPosition = position;

                        Vector3 vec = Camera.main.ScreenToWorldPoint(lastPosition);
                        // A tap counts as on the cheeze when it is within 0.6 units of a point 0.5
                        // above the cheeze. The quest or bonus popup comes first, then adventure
                        // handling, then the heart reaction at the tap point with z set to 0.
                        float distance = Vector2.Distance(vec, UIController.instance.focusArea.cheeze.localTransform.position + new Vector3(0f, 0.5f));
                        if (distance < 0.6f && UIController.instance.focusArea.cheeze.haveQuest) {
                            int index = UIController.instance.focusArea.areaIndex;

                            QuestData.Deliver deliver = DataManager.instance.quest.deliver;
                            if (deliver.isActive && deliver.areaIdx == index) {
                                QuestData.Quest quest = DataManager.instance.quest.Get(deliver.type);
                                PopupManager.instance.popupQuest.ShowInform(quest);
                                break;
                            }

                            BonusData.Deliver bonusDeliver = DataManager.instance.bonus.deliver;
                            if (bonusDeliver.isActive && bonusDeliver.areaIdx == index) {
                                BonusData.Bonus bonus = DataManager.instance.bonus.Get(bonusDeliver.type);
                                PopupManager.instance.popupBonus.ShowResult(bonus);
                                break;
                            }
                        } else if (distance < 0.6f && UIController.instance.focusArea.cheeze.status == Cheeze.STATUS_TYPE.ADVENTURE) {
                            AdventureData data = AdventureManager.instance.FindArea(UIController.instance.focusArea);
                            if (data != null) {
                                UIController.instance.ZoomOut();
                                UIController.instance.menuController.ChangeMenu((int)UIController.MENU_LIST.ADVENTURE);
                            } else {
                                UIController.instance.focusArea.cheeze.status = Cheeze.STATUS_TYPE.FIELD;
                                UIController.instance.focusArea.cheeze.SetAnimation();
                            }
                        } else if (distance < 0.6f && UIController.instance.focusArea.cheeze.status == Cheeze.STATUS_TYPE.FIELD) {
                            MasterAudio.PlaySoundAndForget("reaction");

                            vec.z = 0f;
                            heartSpine.transform.position = vec;

                            heartSpine.state.ClearTracks();
                            heartSpine.state.SetAnimation(0, "heart_fill", false);

                            UIController.instance.focusArea.Touch();
                        }
                    } else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary) {
                    } else if (phase == TouchPhase.Canceled || phase == TouchPhase.Ended) {
                    }
                }
                break;
            case UIController.UI_MODE.PUB:
                {
                    // The pub view only tracks touch and drag state here, and Update moves the
                    // row.
                    if (phase == TouchPhase.Began) {
                        isTouch = true;
                        isDrag = false;
                        scrollVec = Vector3.zero;
                        startPoint = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
                    } else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary) {
                        if (!isTouch) {
                            return;
                        }
                        lastPosition = position;

                        Vector3 vec = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
                        float sqr = (vec - startPoint).sqrMagnitude;
                        if (sqr > 0.05f) {
                            isDrag = true;
                        }
                    } else if (phase == TouchPhase.Canceled || phase == TouchPhase.Ended) {
                        if (!isTouch) {
                            return;
                        }
                        isTouch = false;
                    }
                }
                break;
        }        
    }

    /// <summary>
    /// Only sets the focus and switches to PET. The pet branch of Update then animates the camera
    /// from zoomOrigin toward zoomFocus.
    /// </summary>
    public void ZoomIn(Area area)
    {
        MasterAudio.PlaySoundAndForget("petmode_inout");

        zoomFocus = new Vector3(area.transform.position.x, area.transform.position.y, cameraTransform.position.z);
        UIController.instance.focusArea = area;
        UIController.instance.SetUIMode(UIController.UI_MODE.PET);
    }

    public void NextArea()
    {
        // The old focus is kept so its cheeze animation can be refreshed after the focus moves.
        Area old = UIController.instance.focusArea;

        if (AreaManager.instance.GetArea(UIController.instance.focusArea.areaIndex + 1).IsEmpty()) {
            return;
        }

        Area area = UIController.instance.focusArea;
        area = AreaManager.instance.GetArea(area.areaIndex + 1);
        if (area.IsEmpty()) {
            return;
        }

        MasterAudio.PlaySoundAndForget("petmode_inout");

        // Setting moveDelta to 0 starts a slide from the current camera position to the new focus,
        // instead of a jump.
        moveDelta = 0;
        moveOrigin = cameraTransform.position;

        UIController.instance.focusArea = area;
        zoomFocus = new Vector3(area.transform.position.x, area.transform.position.y, cameraTransform.position.z);
        UIController.instance.SetUIMode(UIController.UI_MODE.PET);

        old.cheeze.SetAnimation();
    }

    public void PrevArea()
    {
        Area old = UIController.instance.focusArea;

        // Index 0 has no previous area, so the focus stays.
        if (UIController.instance.focusArea.areaIndex == 0) {
            return;
        }

        Area area = UIController.instance.focusArea;
        area = AreaManager.instance.GetArea(area.areaIndex - 1);
        if (area.IsEmpty()) {
            return;
        }

        MasterAudio.PlaySoundAndForget("petmode_inout");

        moveDelta = 0;
        moveOrigin = cameraTransform.position;

        UIController.instance.focusArea = area;
        zoomFocus = new Vector3(area.transform.position.x, area.transform.position.y, cameraTransform.position.z);
        UIController.instance.SetUIMode(UIController.UI_MODE.PET);

        old.cheeze.SetAnimation();
    }

    void Move(Vector3 vec, float mass)
    {
        // This is a steering step: the desired velocity is vec x 20 with x dropped, and the change
        // is clamped to 20 and divided by mass. From rest with vec.y = 0.5, the desired velocity
        // is 10; mass 1 gives scrollVec.y = 10, while mass 10 gives 1.
        float speed = 20f;
        float bottom = defaultZoom - 3.2f;
        float top = scrollLimit;

        vec.x = 0;
        Vector3 velocity = vec * speed;
        Vector3 steering = velocity - scrollVec;
        steering = Vector2.ClampMagnitude(steering, speed);
        scrollVec += steering / mass;

        // If the next step would cross a limit while moving outward, the velocity is zeroed and
        // zoomOrigin pinned. startPoint is re-anchored under the pointer so a continuing drag
        // doesn't keep pushing past the edge.
        if (zoomOrigin.y + scrollVec.y * Time.deltaTime < bottom && scrollVec.y < 0f) {
            scrollVec.y = 0f;
            zoomOrigin.y = bottom;
            startPoint = Camera.main.ScreenToWorldPoint(new Vector3(lastPosition.x, lastPosition.y, 0f));
        } else if (zoomOrigin.y + scrollVec.y * Time.deltaTime > top && scrollVec.y > 0f) {
            scrollVec.y = 0f;
            zoomOrigin.y = top;
            startPoint = Camera.main.ScreenToWorldPoint(new Vector3(lastPosition.x, lastPosition.y, 0f));
        }

        zoomOrigin += scrollVec * Time.deltaTime;
    }

    public void LineOpen ()
    {
        // When openArea equals openHeight x 3, every opened slot is filled, so OpenLine is
        // offered. Otherwise the popup shows how many remain: openHeight 4 with openArea 10 gives
        // 2.
        if (AreaManager.instance.openHeight * 3 == AreaManager.instance.openArea) {
            PopupManager.instance.popupLineOpen.ShowOpen(AreaManager.instance.OpenLine);
        } else {
            PopupManager.instance.popupLineOpen.ShowMore((AreaManager.instance.openHeight * 3) - AreaManager.instance.openArea);
        }
    }

    public void Navigate (Vector2 position)
    {
        // Only sets the target, and Update performs the movement.
        isNavi = true;
        // The clamp limits match Move, whose bottom is defaultZoom minus 3.2.
        float bottom = defaultZoom - 3.2f;
        float top = scrollLimit;
        if (position.y < bottom) {
            position.y = bottom;
        }
        if (position.y > top) {
            position.y = top;
        }

        // x is zeroed because Move scrolls vertically only.
        position.x = 0f;

        naviPoint = position;
    }

    public void TransPub()
    {
        UIController.instance.SetUIMode(UIController.UI_MODE.PUB);
        UIController.instance.pubArea.area = null;

        // The camera jumps to a fixed pub position, leaving the field's zoomOrigin untouched for
        // TransMain.
        cameraTransform.position = new Vector3(10f, 6.4f, cameraTransform.position.z);

        Area[] area = AreaManager.instance.GetList();
        for (int i = 0; i < area.Length; ++i) {
            if (!area[i].IsEmpty()) {
                // Each filled area's cheeze is reparented into the row at x = i x 2, the spacing
                // that Update's index maths assumes. The card at pubAreaIndex is raised by 0.25.
                area[i].cheeze.transform.SetParent(pubAreaList);
                area[i].cheeze.transform.localPosition = new Vector2(i * 2, i == pubAreaIndex ? 0.25f : 0f);
                area[i].cheeze.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                area[i].cheeze.GetComponent<Renderer>().sortingOrder = 1;
                area[i].cheeze.SetAnimation();
            }
        }

        // Touch state is cleared so a drag in progress doesn't carry into the new view.
        startPoint = lastPosition = Vector3.zero;
        isTouch = isDrag = isNavi = false;

        TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.PUB_INTRO);
    }

    public void TransMain()
    {
        UIController.instance.SetUIMode(UIController.UI_MODE.FIELD);

        // The camera returns to the field position that was saved before the pub view.
        cameraTransform.position = zoomOrigin;

        Area[] area = AreaManager.instance.GetList();
        for (int i = 0; i < area.Length; ++i) {
            if (!area[i].IsEmpty()) {
                // Each filled area reloads and resets its cheeze, and the cheeze renderer goes
                // back to the "Cheeze" sorting layer.
                area[i].LoadData();
                area[i].SetCheeze();
                area[i].cheeze.GetComponent<Renderer>().sortingLayerName = "Cheeze";
                area[i].cheeze.GetComponent<Renderer>().sortingOrder = 1;
            }
        }

        startPoint = lastPosition = Vector3.zero;
        isTouch = isDrag = isNavi = false;
    }

    public void CheckScrollLimit ()
    {
        const float areaWidth = 320;
        // Box height is measured in units of 320. A 960-tall box gives 3, so openHeight 5 yields
        // 6.4 + 3.2 x 3 = 16.0 at the default zoom.
        float height = UIController.instance.areaBox.rect.height / areaWidth;
        int line = AreaManager.instance.openHeight;
        scrollLimit = defaultZoom + 3.2f * ((float)line - height + 1);
    }

#region SAVE_DATA

    public void SaveData()
    {
        if (!isLoad) {
            return;
        }        

        // The time is read before saving, and it becomes the initTicks that resume measures
        // offline time from.
        System.DateTime now = System.DateTime.UtcNow;

        DataManager.instance.Save();

        SecurePlayerPrefs.SetLong("initTicks", now.Ticks);
        SecurePlayerPrefs.Save();

        CloudSave();
    }

    public void LoadData()
    {
        if (isLoad) {
            return;
        }

        SeedManager seedManager = SeedManager.instance;
        CheezeManager cheezeManager = CheezeManager.instance;
        AreaManager areaManager = AreaManager.instance;
        AdventureManager adventureManager = AdventureManager.instance;
        QuestManager questManager = QuestManager.instance;
        BonusManager bonusManager = BonusManager.instance;

        // isLoad is set before SaveData, which would otherwise return early. On a first run with
        // no initTicks, one is written at once, so the first resume measures from now.
        isLoad = true;

        if (!SecurePlayerPrefs.HasKey("initTicks")) {
            SaveData();
        }

        // The pub tutorial is offered once 9 or more areas are open.
        if (isLoad && AreaManager.instance.openArea >= 9) {
            TutorialManager.instance.ViewTutorial(TutorialManager.TYPE.PUB_OPEN);
        }
    }

    public void CloudSave()
    {
        if (!CloudManager.instance.isLoaded) {
            return;
        }

        // The first call only records the time. Later calls back up once at least 5 minutes have
        // passed since the stored time.
        if (!PlayerPrefs.HasKey("CloudSave")) {
            PlayerPrefs.SetString("CloudSave", System.DateTime.UtcNow.Ticks.ToString());
            return;
        }

        long oldTicks = 0;
        // An unparsable stored value leaves oldTicks at 0, making the gap huge, so a backup runs.
        long.TryParse(PlayerPrefs.GetString("CloudSave"), out oldTicks);
        long delta = (System.DateTime.UtcNow.Ticks - oldTicks) / System.TimeSpan.TicksPerMinute;

        if (delta >= 5 && CloudManager.instance.isLoaded) {
            CloudManager.instance.Backup();
        }
    }

    /// <summary>
    /// Makes a GUID on the first call and keeps it under "ID". Later calls return the stored value.
    /// </summary>
    public static string GetUniqueID()
    {
        string key = "ID";
        string id = System.Guid.NewGuid().ToString();
        if (PlayerPrefs.HasKey(key)) {
            id = PlayerPrefs.GetString(key);
        } else {
            PlayerPrefs.SetString(key, id);
            PlayerPrefs.Save();
        }
        return id;
    }
#endregion
}
