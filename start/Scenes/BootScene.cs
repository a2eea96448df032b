// The first scene: the persistent managers and the whole UI, wired as the scene held them.
using System;
using System.Collections.Generic;
using FPS;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Start.Scenes.Ui;

namespace Start.Scenes
{
    /// <summary>
    /// Builds the managers and the UI canvas in code, handing each panel to UIManager's fields or
    /// to the buttons that open it.
    /// </summary>
    public static class BootScene
    {
        /// <summary>
        /// Order matters where one builder needs another's result: Persistent supplies the
        /// GameMaster that the Quit buttons call, and InGameMenu comes before Scoreboard, whose
        /// Leave button calls the in-game menu.
        /// </summary>
        public static void Build()
        {
            GameMaster gm = Persistent();
            // The 1920 by 1080 root carries the UIManager tag and component; every panel below is
            // built as its child.
            GameObject ui = Node("UI", null, 1920, 1080);
            ui.tag = "UIManager";
            ui.AddComponent<Canvas>();
            UIManager mgr = ui.AddComponent<UIManager>();
            Transform root = ui.transform;
            // Without an EventSystem the canvas buttons would get no pointer input.
            Obj("EventSystem", root).AddComponent<EventSystem>();

            LoginPanel(root, gm);
            // The main menu's buttons are added after Browser and CreateGame return, because two
            // of them capture those panels.
            UISubManager menu = Add<UISubManager>("MainMenu", root);
            UIServerBrowser browser = Browser(root);
            UICreateGameMenu create = CreateGame(root);
            mgr._uiOptions = Options(root);
            // Browse and Create game hide the main menu before showing their panel; Options is
            // drawn over the menu, and its Back hides only the options, so the menu stays beneath.
            Btn("Browse", menu.transform, "Browse games", () => { menu.Draw(false); browser.Draw(true); });
            Btn("CreateGame", menu.transform, "Create game", () => { menu.Draw(false); create.Draw(true); });
            Btn("Options", menu.transform, "Options", () => mgr._uiOptions.Draw(true));
            // Quit calls GameMaster directly, the same handler as the login panel's Quit.
            Btn("Quit", menu.transform, "Quit", gm.QuitApplication);
            // Set last, but the Back buttons of the browser and create panels read
            // UIManager.inst._mainMenu only when clicked, not while building.
            mgr._mainMenu = menu;

            // The info box has a CanvasGroup next to UIInfoBox, and its text reaches the private
            // txt field through Wire.Set.
            GameObject box = Node("InfoBox", root);
            box.AddComponent<CanvasGroup>();
            mgr._infoBox = box.AddComponent<UIInfoBox>();
            Wire.Set(mgr._infoBox, "txt", Txt("Text", box.transform));

            // The ChooseClass panel goes into _ChooseLoadout; _Loadout is the weapon list made
            // below.
            mgr._respwan = Respawn(root);
            mgr._ChooseTeam = ChooseTeam(root);
            mgr._ChooseLoadout = ChooseClass(root);
            // The weapon list spawns UI/WeaponButton copies into a 300 by 400 Weapons rect; the
            // in-game Loadout button draws it together with the slots panel.
            mgr._Loadout = Add<LoadOut>("Loadout", root);
            mgr._Loadout.weaponButtonPrefab = Prefab("UI/WeaponButton");
            mgr._Loadout.weaponButtonParent = Rect("Weapons", mgr._Loadout.transform, 300, 400);
            mgr._LoadoutSlots = LoadoutSlots(root);
            mgr._uiSquadOverview = Squads(root);
            mgr._Hud = Hud(root);
            // Built before Scoreboard, which hooks its Leave button to this menu's leave handler.
            UIIngameMenu ingame = InGameMenu(root, mgr);
            mgr._inGameMenu = ingame;
            mgr._Scoreboard = Scoreboard(root, ingame);
            UIPersonalInfo info = Add<UIPersonalInfo>("PersonalInfo", root);
            // Messages from UI/PersonalInfoMsg go into a 400 by 200 rect under the panel; both
            // fields are set through Wire.Set.
            Wire.Set(info, "_uiPersonalinfoPrefab", Prefab("UI/PersonalInfoMsg"), "_msgParent", Rect("Messages", info.transform, 400, 200));
        }

        /// <summary>
        /// VFX, SFX, input, user, internet and character managers become children of GameMaster,
        /// while NetworkManager, UserDataManger and InfoManager are separate roots.
        /// </summary>
        static GameMaster Persistent()
        {
            GameObject go = Obj("GameMaster", null);
            // GameMaster, VFXController, SFXController, CharacterManager and InfoManager each get
            // a PhotonView, added just before the component on the same object.
            go.AddComponent<PhotonView>();
            GameMaster gm = go.AddComponent<GameMaster>();
            Transform t = go.transform;

            GameObject vfxGo = Obj("VFXController", t);
            vfxGo.AddComponent<PhotonView>();
            VFXController vfx = vfxGo.AddComponent<VFXController>();
            // The index struct names positions in this array, dirt 0, blood 1, metall 2, wood 3,
            // concrete 4, explosion 5, so reordering the prefabs means changing the indexes to
            // match.
            vfx.effects = new[] { Prefab("VFX/Dirt"), Prefab("VFX/Blood"), Prefab("VFX/Metal"), Prefab("VFX/Wood"), Prefab("VFX/Concrete"), Prefab("VFX/Explosion") };
            vfx.indexes = new VFXController.EffectIndexes { dirt = 0, blood = 1, metall = 2, wood = 3, concrete = 4, explosion = 5 };
            List<GameObject> impacts = new List<GameObject>();
            // One impact prefab per surface tag, named VFX/Impact plus the tag, in SurfaceTags
            // order; this list and the bullet hole prefab reach private fields through Wire.Set.
            foreach (string tag in UiPrefabs.SurfaceTags)
                impacts.Add(Prefab("VFX/Impact" + tag));
            Wire.Set(vfx, "_impactEffetcts", impacts, "_bulletHoles._bulletHole1Prefab", Prefab("VFX/BulletHole"));

            GameObject sfxGo = Obj("SFXController", t);
            sfxGo.AddComponent<PhotonView>();
            SFXController sfx = sfxGo.AddComponent<SFXController>();
            sfx.soundObjPrefab = Prefab("SFX/SoundObject");
            // Two clips, Shot then Explosion, each made from a name and a number.
            sfx.GameSounds = new[] { UiPrefabs.Clip("Shot", 0.5f), UiPrefabs.Clip("Explosion", 2f) };

            Obj("InputCustom", t).AddComponent<InputCustom>();
            Obj("UserManager", t).AddComponent<UserManager>();
            Obj("InternetCalls", t).AddComponent<InternetCalls>();
            GameObject chars = Obj("CharacterManager", t);
            chars.AddComponent<PhotonView>();
            chars.AddComponent<CharacterManager>();

            Obj("NetworkManager", null).AddComponent<NetworkManager>();
            Obj("UserDataManger", null).AddComponent<UserDataManger>();
            GameObject infoGo = Obj("InfoManager", null);
            infoGo.AddComponent<PhotonView>();
            infoGo.AddComponent<InfoManager>();
            return gm;
        }

        /// <summary>
        /// Login and Register both have fields named UserName and Password, so console paths must
        /// say which: UI/Login/UserName or UI/Login/Register/UserName.
        /// </summary>
        static void LoginPanel(Transform root, GameMaster gm)
        {
            Login login = Add<Login>("Login", root);
            Transform t = login.transform;
            InputField user = Field("UserName", t), pass = Field("Password", t);
            login.acceptButton = Btn("Accept", t, "Login", login.OnLoginButton);
            login.quitButton = Btn("Quit", t, "Quit", gm.QuitApplication);
            Transform reg = Node("Register", t).transform;
            InputField regUser = Field("UserName", reg), regPass = Field("Password", reg), regName = Field("PlayerName", reg);
            // The Register Accept button is not stored; only its click handler links it to Login.
            Btn("Accept", reg, "Register", login.OnRegisterButton);
            // The five fields land in Login's nested private data by dotted name; the player name
            // field exists only for registration.
            Wire.Set(login, "_loginData.inputFieldUserName", user, "_loginData.inputFieldPass", pass,
                "_registerData.inputFieldUserName", regUser, "_registerData.inputFieldPass", regPass,
                "_registerData.inputFieldPlayerName", regName);
        }

        static UIServerBrowser Browser(Transform root)
        {
            // Rows from UI/ServerInfo go into a 600 by 400 Rows rect; Back hides the browser and
            // shows the main menu found through UIManager.inst.
            UIServerBrowser browser = Add<UIServerBrowser>("ServerBrowser", root);
            Transform t = browser.transform;
            browser.ServerInfoPrefab = Prefab("UI/ServerInfo");
            browser.serverInfoParent = Rect("Rows", t, 600, 400);
            Btn("Join", t, "Join", browser.OnButtonJoinGame);
            Btn("Back", t, "Back", () => { browser.Draw(false); UIManager.inst._mainMenu.Draw(true); });
            return browser;
        }

        static UICreateGameMenu CreateGame(Transform root)
        {
            UICreateGameMenu create = Add<UICreateGameMenu>("CreateGame", root);
            Transform t = create.transform;
            create.gameNameInputField = Field("GameName", t);
            create.maxPlayerInputField = Field("MaxPlayers", t);
            Transform maps = Node("Maps", t).transform;
            // The one map entry is named after Levels._test, loads that scene and shows the same
            // string as its label; a child image named Highlight is its highlightImage.
            GameObject map = Node(Levels._test, maps);
            map.AddComponent<Image>();
            MapButton mapButton = map.AddComponent<MapButton>();
            mapButton.highlightImage = Img("Highlight", map.transform);
            mapButton._sceneToLoad = Levels._test;
            Txt("Text", map.transform, Levels._test);
            Transform modes = Node("Modes", t).transform;
            // One button per GamemodeType value, in Enum.GetValues order; index is a new local
            // each pass, so each callback passes its own mode's int to SetGameMode.
            foreach (GamemodeType mode in Enum.GetValues(typeof(GamemodeType)))
            {
                int index = (int)mode;
                Btn(mode.ToString(), modes, mode.ToString(), () => create.SetGameMode(index));
            }
            Btn("Create", t, "Create", create.OnCreateButton);
            // Back runs the panel's own OnBackButton first, then shows the main menu.
            Btn("Back", t, "Back", () => { create.OnBackButton(); UIManager.inst._mainMenu.Draw(true); });
            return create;
        }

        static UIOptions Options(Transform root)
        {
            UIOptions options = Add<UIOptions>("Options", root);
            Transform t = options.transform;
            foreach (string name in new[] { "Sensitivity", "Volume" })
            {
                Transform row = Node(name, t).transform;
                // The Volume row feeds volumeOptSlider and the Sensitivity row
                // mouseSensivityOptSlider, each getting a Slider and a Value text.
                string field = name == "Volume" ? "volumeOptSlider" : "mouseSensivityOptSlider";
                Wire.Set(options, field + ".slider", Add<Slider>("Slider", row), field + ".valueTxt", Txt("Value", row));
            }
            // Input and Sound are the two tab pages; each tab button shows its page and hides the
            // other, so after any tab click one page is shown.
            RectTransform input = Rect("Input", t, 400, 400), sound = Rect("Sound", t, 400, 400);
            UIOptionsKey keys = input.gameObject.AddComponent<UIOptionsKey>();
            keys._keySettingPrefab = Prefab("UI/KeySetting");
            // Key rows come from UI/KeySetting and go into a 400 by 300 Keys rect inside the Input
            // page.
            keys._KeySettingParent = Rect("Keys", input, 400, 300);
            Wire.Set(options, "_optionSettings.OptionInput", input, "_optionSettings.OptionSound", sound);
            Btn("InputTab", t, "Input", () => { input.gameObject.SetActive(true); sound.gameObject.SetActive(false); });
            Btn("SoundTab", t, "Sound", () => { sound.gameObject.SetActive(true); input.gameObject.SetActive(false); });
            // Back only hides the options, since they are drawn on top of the panel that opened
            // them.
            Btn("Back", t, "Back", () => options.Draw(false));
            return options;
        }

        static UISubManager Respawn(Transform root)
        {
            // A plain panel holding team deathmatch respawn, objective respawn and the countdown;
            // the first two are tagged with the game mode they belong to.
            UISubManager panel = Add<UISubManager>("Respawn", root);
            Transform t = panel.transform;
            UIRespwanTDM tdm = Add<UIRespwanTDM>("TeamDeathmatch", t);
            tdm.gameModeBelonging = GamemodeType.TeamDeathmatch;
            tdm.respwanTime = Txt("Time", tdm.transform);
            tdm.respwanButton = Btn("Respawn", tdm.transform, "Respawn", tdm.OnRespwanButtonClicked);
            UIRespwanOBJ obj = Add<UIRespwanOBJ>("Objective", t);
            obj.gameModeBelonging = GamemodeType.Objective;
            obj.RespwanButtonPref = Prefab("UI/RespawnButton");
            // Objective respawn buttons are spawned from UI/RespawnButton into a 300 by 300 rect.
            obj.parentRespwanButtons = Rect("Buttons", obj.transform, 300, 300);
            UIRespwanTimer timer = Add<UIRespwanTimer>("Timer", t);
            timer.timeLeftText = Txt("TimeLeft", timer.transform);
            // The description starts as Respawn in, and the time left has its own text.
            timer.descriptionText = Txt("Description", timer.transform, "Respawn in");
            return panel;
        }

        static UIChooseTeam ChooseTeam(Transform root)
        {
            UIChooseTeam team = Add<UIChooseTeam>("ChooseTeam", root);
            Transform t = team.transform;
            // Each side's button is followed by a text for that side's player count.
            Btn("Allies", t, "Allies", team.OnAlliesButton);
            team.alliesPlayerText = Txt("AlliesPlayers", t);
            Btn("Axis", t, "Axis", team.OnAxisButton);
            team.axisPlayerText = Txt("AxisPlayers", t);
            return team;
        }

        static UIChooseClass ChooseClass(Transform root)
        {
            UIChooseClass choose = Add<UIChooseClass>("ChooseClass", root);
            List<UIChooseClass.ButtonOptions> buttons = new List<UIChooseClass.ButtonOptions>();
            // One button per Class, in enum order Rifleman, Assault, Support, Recon, Command, with
            // no click handler here; each entry pairs the button, its class and its label text.
            foreach (Class c in Enum.GetValues(typeof(Class)))
            {
                Button b = Btn(c.ToString(), choose.transform, c.ToString(), null);
                buttons.Add(new UIChooseClass.ButtonOptions { _button = b, _class = c, _txtComp = b.GetComponentInChildren<Text>() });
            }
            // The buttons field is private and an array, hence ToArray and Wire.Set.
            Wire.Set(choose, "buttons", buttons.ToArray());
            return choose;
        }

        static LoadOutSlots LoadoutSlots(Transform root)
        {
            LoadOutSlots slots = Add<LoadOutSlots>("LoadoutSlots", root);
            List<UILoadOutSlot> list = new List<UILoadOutSlot>();
            // Four slots, Main, Secondary, Extra and Extra2, each a button labeled EMPTY with no
            // handler, carrying a UILoadOutSlot that holds its slot type.
            foreach (SlotType type in Enum.GetValues(typeof(SlotType)))
            {
                UILoadOutSlot slot = Btn(type.ToString(), slots.transform, "EMPTY", null).gameObject.AddComponent<UILoadOutSlot>();
                slot.slotType = type;
                list.Add(slot);
            }
            slots.uiLoadOutSlots = list.ToArray();
            return slots;
        }

        static UISquadsOverview Squads(Transform root)
        {
            UISquadsOverview squads = Add<UISquadsOverview>("Squads", root);
            // Rifle squad, id 1: Command, Assault and two Riflemen; support squad, id 2: Command,
            // Support, Recon and a Rifleman.
            SquadColumn(squads.transform, "RifleSquad", 1, SquadType.RifleSquad, Class.Command, Class.Assault, Class.Rifleman, Class.Rifleman);
            SquadColumn(squads.transform, "SupportSquad", 2, SquadType.SupportSquad, Class.Command, Class.Support, Class.Recon, Class.Rifleman);
            return squads;
        }

        static void SquadColumn(Transform parent, string name, int id, SquadType type, params Class[] classes)
        {
            UISquad squad = Add<UISquad>(name, parent);
            squad._idX = id;
            squad._squadType = type;
            List<UISquad.SquadButton> buttons = new List<UISquad.SquadButton>();
            // Each class becomes an image named Slot0, Slot1 and so on, with a child button
            // labeled EMPTY, and is paired with its class in _buttons in the same order.
            for (int i = 0; i < classes.Length; i++)
            {
                Image slot = Img("Slot" + i, squad.transform);
                buttons.Add(new UISquad.SquadButton { _button = Btn("Button", slot.transform, "EMPTY", null), _class = classes[i] });
            }
            squad._buttons = buttons.ToArray();
        }

        static UIIngameMenu InGameMenu(Transform root, UIManager mgr)
        {
            UIIngameMenu menu = Add<UIIngameMenu>("InGameMenu", root);
            Transform t = menu.transform;
            // Suicide and Respawn are also stored in private fields through Wire.Set below;
            // Respawn swaps this menu for the respawn panel.
            Button suicide = Btn("Suicide", t, "Suicide", menu.OnSuicideButton);
            Button respawn = Btn("Respawn", t, "Respawn", () => { menu.Draw(false); mgr._respwan.Draw(true); });
            Btn("Leave", t, "Leave game", menu.OnLeaveGameButoon);
            // Team, Class, Loadout and Squad go into _DisabledColorAlive; each opens its panel
            // over this menu without hiding it.
            menu._DisabledColorAlive.Add(Btn("Team", t, "Team", () => mgr._ChooseTeam.Draw(true)));
            menu._DisabledColorAlive.Add(Btn("Class", t, "Class", () => mgr._ChooseLoadout.Draw(true)));
            menu._DisabledColorAlive.Add(Btn("Loadout", t, "Loadout", () => { mgr._Loadout.Draw(true); mgr._LoadoutSlots.Draw(true); }));
            menu._DisabledColorAlive.Add(Btn("Squad", t, "Squad", () => mgr._uiSquadOverview.Draw(true)));
            // The Master rect is listed in _MasterClientRects and holds the add and remove bot
            // buttons, which get no click handler here.
            RectTransform master = Rect("Master", t);
            menu._MasterClientRects.Add(master);
            menu._masterClientButtons = new UIIngameMenu.MasterClientButtons
            {
                _AddbotButton = Btn("AddBot", master, "Add bot", null),
                _RemoveBotButton = Btn("RemoveBot", master, "Remove bot", null)
            };
            // Stats holds xp, class and side texts, set into actStats by dotted name.
            Transform stats = Node("Stats", t).transform;
            Wire.Set(menu, "_suicideButton", suicide, "_respwanButton", respawn, "actStats.xpText", Txt("Xp", stats),
                "actStats.classText", Txt("Class", stats), "actStats.sideTxt", Txt("Side", stats));
            return menu;
        }

        static HUD_UI Hud(Transform root)
        {
            // The feed is made first so that its Start, which hides it, runs before the HUD's hides the whole HUD.
            UIKillfeed feed = Add<UIKillfeed>("Killfeed", null);
            HUD_UI hud = Add<HUD_UI>("Hud", root);
            Transform t = hud.transform;
            // The feed is moved under the HUD only once the HUD exists; it is sized 400 by 150 and
            // fills from UI/KillfeedMessage.
            feed.transform.SetParent(t);
            hud.quickInfoPrefab = Prefab("UI/QuickInfo");
            // Starting texts: ammo -, health 100, fire mode Semi; the time starts empty.
            hud.ammoText = Txt("Ammo", t, "-");
            hud.healthText = Txt("Health", t, "100");
            hud.timeText = Txt("Time", t);
            hud.fireModeTxt = Txt("FireMode", t, "Semi");
            hud.hitIndicatorImage = Img("HitIndicator", t);
            Wire.Set(hud, "_teamMember3dHud.HudOverlayTextPrefab", Prefab("UI/OverlayText"), "_teamMember3dHud._overlaysParent", Rect("Overlays", t, 1920, 1080));

            feed.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 150);
            feed.uiKillfeedMessagePrefab = Prefab("UI/KillfeedMessage");

            // Objective HUD, tagged for the Objective mode: a 300 by 60 capturing box with status
            // and bar, red and blue point bars with scores starting at 0, a 1920 by 1080 rect for
            // 3D symbols and a 200-wide area icon column.
            UIhudObj obj = Add<UIhudObj>("Objective", t);
            Transform o = obj.transform;
            obj.gameModeBelonging = GamemodeType.Objective;
            obj.CapturingParent = Rect("Capturing", o, 300, 60);
            obj.captureStatus = Txt("Status", obj.CapturingParent);
            obj.captureValueTr = Bar("Bar", obj.CapturingParent);
            obj.redPointValueTr = Bar("RedPoints", o);
            obj.bluePointValueTr = Bar("BluePoints", o);
            obj.redPointsTextComp = Txt("RedScore", o, "0");
            obj.bluePointsTextComp = Txt("BlueScore", o, "0");
            obj.ThreeDHudParent = Rect("ThreeDHud", o, 1920, 1080);
            obj.threeDhudSymbolPrefab = Prefab("UI/ThreeDHudSymbol");
            Wire.Set(obj, "_areaOverview._areaIconPrefab", Prefab("UI/AreaIcon"), "_areaOverview._areaIconsParent", Rect("Areas", o, 200, 0));

            // Chat input, scrollbar and a 300-wide message rect filled from UI/ChatMessage.
            HUDChat chat = Add<HUDChat>("Chat", t);
            chat._ChatInputField = Field("Input", chat.transform);
            chat._scrollBar = Add<Scrollbar>("Scrollbar", chat.transform);
            chat._ChatMsgPrefab = Prefab("UI/ChatMessage");
            chat._chatMsgParent = Rect("Messages", chat.transform, 300, 0);
            return hud;
        }

        /// <summary>
        /// Returns the inner Value image's rect, not the frame: it starts 0 wide inside a 200 by 20
        /// frame, and the fields given a bar hold this inner rect.
        /// </summary>
        static RectTransform Bar(string name, Transform parent)
        {
            RectTransform frame = Rect(name, parent, 200, 20);
            Image value = Img("Value", frame);
            value.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 20);
            return value.GetComponent<RectTransform>();
        }

        static UIScoreBoard Scoreboard(Transform root, UIIngameMenu ingame)
        {
            UIScoreBoard board = Add<UIScoreBoard>("Scoreboard", root);
            Transform t = board.transform;
            board.axis = Rect("Axis", t, 400, 400);
            board.allies = Rect("Allies", t, 400, 400);
            board.scoreEntryPrefab = Prefab("UI/ScoreEntry");
            // Leave calls the in-game menu's leave handler; the scoreboard keeps the button's
            // GameObject, not the Button.
            board.leaveGameButton = Btn("Leave", t, "Leave game", ingame.OnLeaveGameButoon).gameObject;
            GameObject winner = Node("Winner", t);
            // The winner node and its text go into private _winnerinfo, while the restart timer
            // struct is set directly.
            Wire.Set(board, "_winnerinfo.parent", winner, "_winnerinfo.winnerTxt", Txt("Text", winner.transform));
            board._roundRestartTimer._parent = Rect("RestartTimer", t);
            board._roundRestartTimer._txt = Txt("Text", board._roundRestartTimer._parent);
            return board;
        }
    }
}
