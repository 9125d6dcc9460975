// The scene and the prefabs, as the game's scene file and prefab assets would hold them: the root objects
// with their components and the references the scripts read. Plain wiring is done by Fill (below): every
// unassigned serialized field gets the scene's one instance of its type, a new child object named after
// the field, or a blank asset; the tables say what the code expects beyond that.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// Builds the scene in Unity's load order. Every root is made switched off, each registered
/// component's serialized fields are wired by Fill and After, and the roots are switched on at the
/// end. The singles map is shared by all of these steps, and the prefab factories read it later.
/// </summary>
public static class Scene
{
    // Array/List lengths, as the code indexes them.
    static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
    {
        ["AreaManager.lineLock"] = 2,
        ["MenuController.menuBtn"] = 4,
        ["PetModeCare.careButtons"] = 4, ["PetModeCare.carePointer"] = 4, ["PetModeStatus.items"] = 4,
        ["PopupAdBonus.boxButton"] = 3, ["PopupAdBonus.boxText"] = 3, ["PopupAdBonus.rewardCount"] = 5,
        ["MenuShop.iapTitle"] = 6, ["MenuShop.iapBonus"] = 6, ["MenuShop.iapText"] = 6, ["MenuShop.shopPanels"] = 3,
        ["PopupTicketShop.items"] = 5, ["CostumePanel.items"] = 5,
        ["MenuAdventurePick.chzIcon"] = 3,
        ["MenuAdventureIng.advIcons"] = 9, ["MenuAdventureIng.buffText"] = 3, ["MenuAdventureIng.background"] = 2,
        ["MenuAdventureIng.ingPosition"] = 3, ["MenuAdventureIng.endPosition"] = 3, ["MenuAdventureIng.chzSpine"] = 3,
        ["MenuAdventureIng.feverChzEffect"] = 4, ["MenuAdventureIng.fxSeed"] = 10, ["MenuAdventureIng.chzSeed"] = 4,
        ["MenuAdventureResult.background"] = 2, ["MenuAdventureResult.chzPosition"] = 3, ["MenuAdventureResult.chzSpine"] = 3,
        ["MenuAdventureResult.item"] = 9, ["MenuAdventureResult.bonusText"] = 2, ["MenuAdventureResult.boxGroup"] = 3,
        ["MenuAdventureResult.boxLine"] = 3,
        ["Minigame_01.itemImage"] = 8, ["Minigame_01.itemSprite"] = 4, ["Minigame_01.btnAnimator"] = 4,
        ["Minigame_02.itemSprite"] = 3, ["Minigame_02.itemArray"] = 5, ["Minigame_02.arrowArray"] = 5, ["Minigame_02.effectArray"] = 5,
    };

    // Objects that start hidden ("Class.*": every field of the class).
    static readonly HashSet<string> hidden = new HashSet<string>
    {
        "PopupManager.*", "AdController.popupExit", "MenuAdventure.*",
        "MinigameController.minigamePanel", "TutorialManager.touchGuard", "TutorialManager.tutorialPanel",
        "Navigation.questButton", "Navigation.rewardButton", "Navigation.careButton", "Navigation.pubButton",
        "MenuCollection.detailPanel", "MenuCollection.artifactContentPanel", "MenuCollection.shareShot",
        "PopupGetCheeze.shareShot", "ShareScript.shareShot", "PopupGem.aosPanel", "MenuShopPanel.seedText",
        "MenuAdventureIng.buffText", "MenuAdventureIng.helperSpine",
        "Area.talkGroup", "Area.advGroup", "PubArea.talkGroup", "Cheeze.notify", "Cheeze.interact",
        "Minigame_02.itemArray", "Minigame_02.arrowArray", "Minigame_02.effect",
    };

    // Objects placed under the object of another field of the same component.
    static readonly Dictionary<string, string> parents = new Dictionary<string, string>
    {
        ["Area.heartSlider"] = "heartGroup", ["Area.talkText"] = "talkGroup", ["Area.talkInput"] = "talkGroup",
        ["Area.talkTail"] = "talkGroup", ["Area.advPick"] = "advGroup", ["Area.advItem"] = "advGroup", ["Area.advProduct"] = "advGroup",
        ["PubArea.talkText"] = "talkGroup", ["PubArea.talkTail"] = "talkGroup",
        ["TutorialManager.tutorialText"] = "tutorialPanel",
        ["MinigameController.playPanel"] = "minigamePanel", ["MinigameController.readyPanel"] = "minigamePanel",
        ["MinigameController.pausePanel"] = "minigamePanel", ["MinigameController.clearPanel"] = "minigamePanel",
        ["MinigameController.playScoreSlider"] = "playPanel", ["MinigameController.playTimeText"] = "playPanel",
        ["MinigameController.playTipText"] = "playPanel", ["MinigameController.readyCountText"] = "readyPanel",
        ["MinigameController.clearCanvas"] = "clearPanel", ["MinigameController.clearRewardText"] = "clearCanvas",
        ["MinigameController.clearDescText"] = "clearCanvas", ["MinigameController.clearTwiceBtn"] = "clearCanvas",
        ["MenuCollection.detailTitle"] = "detailPanel", ["MenuCollection.detailView"] = "detailPanel",
        ["MenuCollection.detailDesc"] = "detailPanel",
        ["PopupGetCheeze.titleText"] = "bigPanel", ["PopupGetCheeze.beforePanel"] = "bigPanel", ["PopupGetCheeze.afterPanel"] = "bigPanel",
        ["PopupGetCheeze.cheezeView"] = "bigPanel", ["PopupGetCheeze.bigCostText"] = "beforePanel",
        ["PopupGetCheeze.bigBeforeDescText"] = "beforePanel", ["PopupGetCheeze.bigAfterDescText"] = "afterPanel",
        ["PopupGetCheeze.bigPButton"] = "afterPanel", ["PopupGetCheeze.inputPanel"] = "smallPanel",
        ["PopupGetCheeze.informPanel"] = "smallPanel", ["PopupGetCheeze.smallPText"] = "smallPanel",
        ["PopupGetCheeze.smallNText"] = "smallPanel", ["PopupGetCheeze.inputField"] = "inputPanel",
        ["PopupGetCheeze.smallInputDescText"] = "inputPanel", ["PopupGetCheeze.smallInformDescText"] = "informPanel",
        ["PopupGem.descText_iOS"] = "iosPanel", ["PopupGem.costText_iOS"] = "iosPanel", ["PopupGem.gemIcon_iOS"] = "iosPanel",
        ["PopupGem.positiveText_iOS"] = "iosPanel", ["PopupGem.negativeText_iOS"] = "iosPanel",
        ["PopupGem.descText_AOS"] = "aosPanel", ["PopupGem.costText_AOS"] = "aosPanel", ["PopupGem.gemIcon_AOS"] = "aosPanel",
        ["PopupGem.positiveText_AOS"] = "aosPanel", ["PopupGem.negativeText_AOS"] = "aosPanel",
        ["PopupAdBonus.boxButton"] = "choicePanel", ["PopupAdBonus.boxText"] = "choicePanel",
        ["PopupAdBonus.gemText"] = "rewardPanel", ["PopupAdBonus.bonusDesc"] = "rewardPanel", ["PopupAdBonus.adbonusTitle"] = "rewardPanel",
        ["PopupAdBonus.adbonusDesc"] = "rewardPanel", ["PopupAdBonus.rewardCount"] = "rewardPanel",
        ["PopupAdBonus.oneBtnPanel"] = "rewardPanel", ["PopupAdBonus.twoBtnPanel"] = "rewardPanel",
        ["Minigame_01.itemImage"] = "itemGroup", ["Minigame_02.itemArray"] = "itemGroup", ["Minigame_02.arrowArray"] = "itemGroup", ["Minigame_02.effectArray"] = "itemGroup",
    };

    // Objects whose parent (1) or grandparent (2) the code switches on and off.
    static readonly Dictionary<string, int> wraps = new Dictionary<string, int>
    {
        ["PopupCoin.costText"] = 1, ["PopupGem.costText_iOS"] = 1, ["PopupLineOpen.costText"] = 1, ["MenuShopPanel.seedText"] = 1,
        ["MenuAdventureIng.buffText"] = 1, ["MenuAdventurePick.chzIcon"] = 2, ["MenuAdventureResult.bonusText"] = 2,
    };

    // Fields set by the code at run time, not by the scene.
    static readonly HashSet<string> skip = new HashSet<string>
    {
        "Area.cheeze", "PubArea.area", "Cheeze.spine", "MinigameController.minigame",
    };

    /// <summary>
    /// Maps an exact component type to the scene's one instance of it. Make hands that instance to
    /// any field of exactly that type, so a field typed Camera gets the UI camera registered below,
    /// not the main camera.
    /// </summary>
    static readonly Dictionary<Type, Component> single = new Dictionary<Type, Component>();

    public static void Build()
    {
        // This only registers factory lambdas. They run when the game instantiates a prefab, so
        // they see whatever the latest Build left in single.
        RegisterPrefabs();
        RegisterSheets();
        // Clearing after each rebuild keeps new fields from being handed components of a scene
        // built earlier.
        single.Clear();

        // With orthographic size 6.4 (half the view height) and y at 6.4, the field camera sees
        // world y from 0 to 12.8.
        var cam = Root("Main Camera", new Vector3(0f, 6.4f, -10f), rect: false);
        var mainCamera = cam.AddComponent<Camera>();
        mainCamera.orthographicSize = 6.4f;
        // The tag is what Camera.main looks for.
        cam.tag = "MainCamera";
        // The UI canvas sits away from the field, seen by its own camera: a screen pixel is a canvas unit.
        var uiCam = Root("UI Camera", new Vector3(100f, 0f, -10f), rect: false);
        var uiCamera = uiCam.AddComponent<Camera>();
        uiCamera.orthographicSize = 6.4f;
        // The canvas below is 1280 units tall at scale 0.01, which is 12.8 world units. That
        // equals twice this camera's size of 6.4, so one canvas unit spans one pixel of a
        // 1280-pixel-tall screen.
        single[typeof(Camera)] = uiCamera;

        var gc = Single<GameController>(Root("GameController"));
        // The path is GameController/pub/pubAreaList, all plain Transforms. The game later fills
        // the innermost object.
        gc.pubAreaList = Obj("pubAreaList", Obj("pub", gc.transform, rect: false).transform, rect: false).transform;
        // This moves the whole pub group to x 10, off the field camera's area.
        gc.pubAreaList.parent.localPosition = new Vector3(10f, 5.4f);
        // These are kept in an array so they can be switched on after GameController and before
        // the canvas.
        var managers = new Component[] { Single<AreaManager>(Root("AreaManager")), Single<CheezeManager>(Root("CheezeManager")),
            Single<SeedManager>(Root("SeedManager")), Single<QuestManager>(Root("QuestManager")),
            Single<BonusManager>(Root("BonusManager")), Single<AdventureManager>(Root("AdventureManager")) };

        var canvas = Root("Canvas", new Vector3(100f, 0f, 0f), rect: true);
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
        // The UIController sits on the canvas object itself, so its Fill children hang directly
        // under the canvas.
        var ui = Single<UIController>(canvas);
        ui.fieldUI = Obj("fieldUI", canvas.transform);
        // The pet and pub screens start off and the field screen starts on.
        ui.petUI = Obj("petUI", canvas.transform, false);
        ui.pubUI = Obj("pubUI", canvas.transform, false);
        Single<Basket>(Obj("Basket", ui.fieldUI.transform)).gameObject.AddComponent<CanvasGroup>();
        Single<Navigation>(Obj("Navigation", ui.fieldUI.transform));
        var menu = Single<MenuController>(Obj("Menu", ui.fieldUI.transform));
        // This assigns the RectTransform directly. Fill would do the same for any component's
        // unset rtTransform field.
        menu.rtTransform = (RectTransform)menu.transform;
        menu.page = Obj("page", menu.transform, false);
        // The order fixes each menu's index in ui.menus. The second slot is a bare object with no
        // component, and all four pages start switched off.
        ui.menus = new[] {
            Single<MenuUpgrade>(Obj("MenuUpgrade", menu.page.transform, false)).gameObject,
            Obj("adventure", menu.page.transform, false),
            Single<MenuCollection>(Obj("MenuCollection", menu.page.transform, false)).gameObject,
            Single<MenuShop>(Obj("MenuShop", menu.page.transform, false)).gameObject };
        Single<PetModeCare>(Obj("PetModeCare", ui.petUI.transform));
        Single<PetModeLvUp>(Obj("PetModeLvUp", ui.petUI.transform, false));
        Single<PetModeStatus>(Obj("PetModeStatus", ui.petUI.transform, false));
        Single<PetModeStack>(Obj("PetModeStack", ui.petUI.transform));
        Single<PubArea>(Obj("PubArea", ui.pubUI.transform));
        Single<CostumePanel>(Obj("CostumePanel", ui.pubUI.transform, false));
        Single<MinigamePanel>(Obj("MinigamePanel", ui.pubUI.transform));
        Single<MenuAdventure>(Obj("MenuAdventure", canvas.transform));
        // Because of the "PopupManager.*" entry in hidden, every popup Fill makes for this
        // component starts switched off.
        var popups = Single<PopupManager>(Obj("PopupManager", canvas.transform));
        // Assigned here so that Fill, which skips fields already set, leaves it alone.
        popups.popupOption = Single<MenuOption>(Obj("popupOption", popups.transform, false)).gameObject;
        // This second MenuShop is not registered through Single, so single[MenuShop] keeps
        // pointing to the menu's page.
        var gemShop = Obj("popupGemShop", popups.transform, false).AddComponent<MenuShop>();
        popups.popupGemShop = gemShop.gameObject;
        // The empty list keeps the field non-null. Fill(gemShop) below exempts shopPanels, so the
        // list stays empty.
        gemShop.shopPanels = new List<MenuShopPanel>();
        Single<MinigameController>(Obj("MinigameController", canvas.transform));
        Single<TutorialManager>(Obj("TutorialManager", canvas.transform));
        var roots = new Component[] { Single<AdController>(Root("AdController")), Single<ShareScript>(Root("ShareScript")),
            Single<CloudManager>(Root("CloudManager")) };

        // Every registered MonoBehaviour is wired, and the Camera entry is passed over. Components
        // created inside Fill are wired through Add as they are made.
        foreach (var c in single.Values.ToArray())
            if (c is MonoBehaviour) { Fill(c); After(c); }
        // titleText and shopPanels are exempt, so the gem shop keeps a null title and the empty
        // panel list.
        Fill(gemShop, "titleText", "shopPanels");

        // Unity wires the scene before Awake: the roots are switched on last, camera first.
        cam.SetActive(true);
        // With everything wired, the roots come on: cameras, then GameController, the managers,
        // the canvas and the remaining roots.
        uiCam.SetActive(true);
        gc.gameObject.SetActive(true);
        foreach (var m in managers) m.gameObject.SetActive(true);
        canvas.SetActive(true);
        foreach (var r in roots) r.gameObject.SetActive(true);
    }

    static T Single<T>(GameObject go) where T : Component
    {
        // If the component already exists it is reused. A later Single of the same type replaces
        // the registration.
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        single[typeof(T)] = c;
        return c;
    }

    static GameObject Root(string name, Vector3 position = default, bool rect = false)
    {
        // Roots always start switched off. Build activates them once wiring is done.
        var go = Obj(name, null, false, rect);
        go.transform.position = position;
        return go;
    }

    static GameObject Obj(string name, Transform parent, bool active = true, bool rect = true)
    {
        // The RectTransform has to be requested at creation so that UI children lay out in canvas
        // units.
        var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(active);
        // worldPositionStays false keeps the new object's local values as they are. A null parent
        // makes it a root.
        go.transform.SetParent(parent, false);
        return go;
    }

    // A component on a new child object, with what it needs beside it.
    static Component Add(Type type, string name, Transform parent, bool active = true)
    {
        // The object gets a RectTransform when it is a root, when its parent is a RectTransform,
        // or when a RectTransform was asked for. Children of plain Transforms stay plain.
        var go = Obj(name, parent, active, parent == null || parent is RectTransform || type == typeof(RectTransform));
        // A Selectable gets an Image beside it for its graphic and an Animator for its
        // transitions.
        if (typeof(Selectable).IsAssignableFrom(type)) { go.AddComponent<Image>(); go.AddComponent<Animator>(); }
        if (type == typeof(SkeletonAnimation) || type == typeof(ParticleSystem)) go.AddComponent<MeshRenderer>();
        // For a Transform-typed field, the new object's own transform is returned instead of
        // adding a second one.
        var c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
        // Assets are looked up by object name. For an array element, a field chzSpine gives
        // element 0 the name chzSpine0, which loads chzSpine0_SkeletonData. A missing asset leaves
        // the field null.
        if (c is SkeletonRenderer sr) sr.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(name + "_SkeletonData");
        if (c is Image img) img.sprite = Resources.Load<Sprite>("ui/" + name);
        if (c is SkeletonGraphic sg) sg.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(name + "_SkeletonData");
        // Only the game's own components are wired in turn, and this recursion builds the whole
        // tree. UI and Spine components are not filled.
        if (c is MonoBehaviour && c.GetType().Assembly == typeof(GameController).Assembly) { Fill(c); After(c); }
        return c;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component => (T)Add(typeof(T), name, parent, active);

    // Every unassigned serialized field: the scene's instance, a new child named after the field, or a blank asset.
    static void Fill(Component owner, params string[] except)
    {
        // Maps a field name to the object made for it in this call. The parents table can only
        // place a field under one made earlier in the same call, and arrays, preset fields and
        // values taken from single are not recorded here.
        var made = new Dictionary<string, Transform>();
        var type = owner.GetType();
        var fields = new List<FieldInfo>();
        // This walks from the concrete type up to MonoBehaviour so inherited fields are included.
        // DeclaredOnly keeps each field from being listed twice, and the loop only stops if the
        // owner derives from MonoBehaviour.
        for (var t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(HideInInspector)) && !f.IsDefined(typeof(NonSerializedAttribute))));
        foreach (var f in fields)
        {
            // The key uses the concrete class name, so Area and PubArea fields are listed
            // separately in the tables even if they are declared in a shared base.
            string key = type.Name + "." + f.Name;
            if (skip.Contains(key) || except.Contains(f.Name)) continue;
            var ft = f.FieldType;
            object value = f.GetValue(owner);
            if (f.Name == "rtTransform" && value == null && owner.transform is RectTransform rt) { f.SetValue(owner, rt); continue; }
            bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
            if (ft.IsArray || list)
            {
                var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                // Collections that already hold elements are kept, and non-Unity element types are
                // skipped. Null and empty collections are filled.
                if ((value is ICollection col && col.Count > 0) || !Makeable(et)) continue;
                // Without a table entry the field stays as it is, with a warning on stderr.
                if (!lengths.TryGetValue(key, out int n)) { Console.Error.WriteLine("scene: no length for " + key); continue; }
                var items = Array.CreateInstance(et, n);
                // Every element shares the field's key. hidden, parents and wraps therefore apply
                // to each element, named field0 to field(n-1).
                for (int i = 0; i < n; i++) items.SetValue(Make(owner, key, f.Name + i, et, made), i);
                // A List is built with its IEnumerable constructor from the filled array.
                f.SetValue(owner, ft.IsArray ? items : Activator.CreateInstance(ft, items));
            }
            else if (Makeable(ft) && (value == null || (value is UnityEngine.Object o && !o)))
            {
                var v = Make(owner, key, f.Name, ft, made);
                // Make returns null when an asset is missing, and the field is then left unset.
                if (v != null) f.SetValue(owner, v);
                if (v is Component c) made[f.Name] = c.transform;
                else if (v is GameObject g) made[f.Name] = g.transform;
            }
        }
    }

    /// <summary>
    /// Only concrete UnityEngine.Object types can be made. Fields of abstract types are never
    /// filled.
    /// </summary>
    static bool Makeable(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract;

    static object Make(Component owner, string key, string name, Type type, Dictionary<string, Transform> made)
    {
        // The exact-type lookup comes first, so a scene single is never duplicated.
        if (single.TryGetValue(type, out var s)) return s;
        if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            return Resources.Load(owner.GetType().Name + "/" + name, type);
        // Either the exact key or the class wildcard "Class.*" hides the object.
        bool hide = hidden.Contains(key) || hidden.Contains(owner.GetType().Name + ".*");
        // The parent falls back to the owner's own transform when the named field was not made
        // earlier in this call.
        var parent = parents.TryGetValue(key, out var p) && made.TryGetValue(p, out var pt) ? pt : owner.transform;
        wraps.TryGetValue(key, out int depth);
        // Depth 1 inserts "<name>Group". Depth 2 inserts "<name>Group" and then "<name>Frame"
        // inside it. hide is cleared after the first wrapper, so a hidden wrapped field gets an
        // inactive outer group with active objects inside. For example, MenuShopPanel.seedText
        // becomes an inactive seedTextGroup holding an active seedText.
        for (int i = 0; i < depth; i++, hide = false)
            parent = Obj(name + (i == 0 ? "Group" : "Frame"), parent, !hide).transform;
        if (type == typeof(GameObject)) return Obj(name, parent, !hide);
        return Add(type, name, parent, !hide);
    }

    // What Fill cannot guess: child objects the code reaches by index, sizes the code measures.
    static void After(Component c)
    {
        // This dispatches on the runtime type, so only the listed classes get extra wiring.
        switch (c)
        {
            case UIController ui:
                // 720 by 640 is the canvas's full width and half its height.
                ui.areaBox.sizeDelta = new Vector2(720, 640);
                break;
            case MenuCollection book:
                // The book's detail panel is the popup PopupManager counts (nothing else uses popupBookDetail).
                ((PopupManager)single[typeof(PopupManager)]).popupBookDetail = book.detailPanel;
                break;
            case AreaManager am:
                // One particle child goes under slotKey, and one under each of the two lineLock
                // entries.
                Add<ParticleSystem>("particle", am.slotKey.transform);
                foreach (var a in am.lineLock) Add<ParticleSystem>("particle", a.transform);
                break;
            case Area area:
                // The names double as sprite names: Add<Image> loads "ui/nametag" and so on for
                // each child.
                foreach (var n in new[] { "nametag", "house", "deco", "floor" }) Add<Image>(n, area.advItem);
                break;
            case FxSeed fx:
                // The text is moved into its group with its local values kept.
                fx.text.transform.SetParent(fx.textGroup.transform, false);
                break;
            case MenuAdventureIng ing:
                // The party's skeletons start idling (the start animation set in the scene).
                foreach (var sp in ing.chzSpine) { sp._animationName = "idle_01"; sp.loop = true; }
                // Five damage labels start at alpha 0. Their CanvasGroups also make the screen
                // dump skip them until the game raises the alpha.
                for (int i = 0; i < 5; i++)
                {
                    var t = Add<Text>("tapDmg" + i, ing.tapDmgTransform);
                    t.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
                }
                break;
            case MenuAdventureResult res:
                // Each of the nine result items gets an icon child and a text child.
                foreach (var it in res.item) { Add<Image>("icon", it); Add<Text>("desc", it); }
                for (int i = 0; i < res.boxGroup.Length; i++)
                {
                    // boxLine and boxGroup both have length 3. Each line moves into its group, and
                    // each group gets three buttons, box0 to box2.
                    res.boxLine[i].SetParent(res.boxGroup[i].transform, false);
                    for (int j = 0; j < 3; j++) Add<Button>("box" + j, res.boxGroup[i].transform);
                }
                break;
            case Minigame_01 m1:
                foreach (var img in m1.itemImage)
                {
                    // Every item image gets an Animator, a shadow child and an effect text child.
                    img.gameObject.AddComponent<Animator>();
                    Obj("shadow", img.transform);
                    Add<Text>("effectText", img.transform);
                }
                break;
            case Minigame_02 m2:
                // The item area matches the full canvas, 720 by 1280.
                m2.itemGroup.sizeDelta = new Vector2(720, 1280);
                m2.chz.transform.localPosition = new Vector3(0f, -450f, 1f);
                foreach (var it in m2.itemArray)
                {
                    it.sizeDelta = new Vector2(100, 100);
                    it.gameObject.AddComponent<Image>();
                    it.gameObject.AddComponent<Rigidbody2D>();
                    // Each falling item is a 100-unit physics box, with a collider the size of its
                    // rect.
                    it.gameObject.AddComponent<BoxCollider2D>().size = it.sizeDelta;
                }
                foreach (var e in m2.effectArray) e.gameObject.AddComponent<Animator>();
                // The floor the items fall on reports its collisions to the game.
                var floor = Add<BoxCollider2D>("floor", m2.itemGroup);
                // Centred at y -540 and 40 tall, the floor spans -560 to -520, inside the item
                // area's lower edge at -640. Its 100000 width catches items at any x.
                floor.size = new Vector2(100000, 40);
                floor.transform.localPosition = new Vector3(0f, -540f);
                // CollisionRepoter passes the floor's collisions on to the Minigame_02 object.
                floor.gameObject.AddComponent<CollisionRepoter>().receivedObject = m2.gameObject;
                break;
        }
    }

    // A prefab instance: built switched off, wired, then switched on (Awake sees the references).
    static GameObject Prefab<T>(string name, bool rect, Vector2 size = default) where T : Component
    {
        // The prefab is built switched off with no parent, so Awake waits until On is called.
        var go = Obj(name, null, false, rect);
        if (rect) ((RectTransform)go.transform).sizeDelta = size;
        // The renderer and skeleton are added before Cheeze itself, and Cheeze.spine is left for
        // the game to set at run time.
        if (typeof(T) == typeof(Cheeze)) { go.AddComponent<MeshRenderer>(); go.AddComponent<SkeletonAnimation>(); }
        var c = go.AddComponent<T>();
        Fill(c);
        After(c);
        return go;
    }

    /// <summary>
    /// Switching on last lets Awake run after Fill and After have set the references.
    /// </summary>
    static GameObject On(GameObject go) { go.SetActive(true); return go; }

    static void RegisterPrefabs()
    {
        Engine.RegisterPrefab("Area", () =>
        {
            var go = Prefab<Area>("Area", false);
            // The Area layer and the 2.4 by 3.2 world-unit collider give each plot a shape that
            // physics queries can hit.
            go.layer = LayerMask.NameToLayer("Area");
            go.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 3.2f);
            return On(go);
        });
        Engine.RegisterPrefab("Cheeze", () => On(Prefab<Cheeze>("Cheeze", false)));
        Engine.RegisterPrefab("SeedPrefab", () =>
        {
            var go = Prefab<Seed>("SeedPrefab", true, new Vector2(100, 100));
            // The prefab's flight: 0.6 s, rising above the basket (a zero delay would land it on its first frame).
            go.GetComponent<Seed>().delay = 0.6f;
            // height sets how far above the basket the seed climbs during the flight.
            go.GetComponent<Seed>().height = 3f;
            Add<Image>("image", go.transform);
            // The count label goes under the seed's textGroup, which Fill made as a child.
            Add<Text>("text", go.GetComponent<Seed>().textGroup.transform);
            return On(go);
        });
        // Each UI prefab is given the rect size the layout code measures. The two minigames take
        // the full 720 by 1280 canvas.
        Engine.RegisterPrefab("MenuUpgradePanel", () => On(Prefab<MenuUpgradePanel>("MenuUpgradePanel", true, new Vector2(600, 160))));
        Engine.RegisterPrefab("MenuCollectionChz", () => On(Prefab<MenuCollectionChz>("MenuCollectionChz", true, new Vector2(154, 154))));
        Engine.RegisterPrefab("MenuCollectionArtifact", () => On(Prefab<MenuCollectionArtifact>("MenuCollectionArtifact", true, new Vector2(680, 120))));
        Engine.RegisterPrefab("minigame/Minigame_01", () => On(Prefab<Minigame_01>("Minigame_01", true, new Vector2(720, 1280))));
        Engine.RegisterPrefab("minigame/Minigame_02", () => On(Prefab<Minigame_02>("Minigame_02", true, new Vector2(720, 1280))));
    }

    // The sprite sheets, with the sprite names src/ looks up.
    static void RegisterSheets()
    {
        // For t from 1 to 3, each sheet holds five names. t = 2 gives
        // "chz_default/default_item_002" holding default_house_002, default_chouse_002 and so on.
        for (int t = 1; t <= 3; t++)
            Engine.RegisterSheet($"chz_default/default_item_{t:D3}", new[] { "house", "chouse", "house_linelock", "nametag", "floor" }
                .Select(k => $"default_{k}_{t:D3}").ToArray());
        // Item icons: unique items in each creature's sheet, the others in the shared sheet of their number.
        var items = Google2u.ItemData.Instance.rowNames;
        // A row name ends in a separator and a three-digit number. "X_002" is split into the name
        // "X" and the number 2 for ItemManager.IsUnique.
        var unique = items.Where(r => ItemManager.instance.IsUnique(r.Substring(0, r.Length - 4), int.Parse(r.Substring(r.Length - 3)))).ToArray();
        for (int t = 2; t <= 4; t++)
            Engine.RegisterSheet($"chz_default/item_{t:D3}/share_item_{t:D3}", items.Except(unique).Where(r => r.EndsWith($"{t:D3}")).ToArray());
        for (int i = 1; i <= Const.CheezeMax; i++)
            Engine.RegisterSheet($"chz_{i:D3}/chz_{i:D3}_item", unique.Select(r => $"chz_{i:D3}_{r}").ToArray());
        // There is one seed sprite per index from 0 to CheezeMax, which makes CheezeMax + 1 names.
        Engine.RegisterSheet("layout/obj_clicker", Enumerable.Range(0, Const.CheezeMax + 1).Select(i => $"seed_{i:D3}").ToArray());
        // Each artifact index adds a large and a small icon. Index 3 gives icon_artifact_03_l and
        // icon_artifact_03_s.
        int artifacts = Enum.GetValues(typeof(Enums.Artifact)).Length;
        Engine.RegisterSheet("ui/uietc_0", new[] { "icon_artifact_default", "icon_seed_adven", "icon_gem_adven" }
            .Concat(Enumerable.Range(0, artifacts).SelectMany(i => new[] { $"icon_artifact_{i:D2}_l", $"icon_artifact_{i:D2}_s" }))
            .Concat(new[] { "nametag", "house", "floor", "deco" }.Select(k => $"icon_item_{k}_n")).ToArray());
    }
}
