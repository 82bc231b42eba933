// The build list: each scene holds only what its scripts look up, as blank placeholders.
using System;
using CompleteProject;
using SocialConnector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.B;
using Tools = UnityEditor.Events.UnityEventTools;

namespace Host
{
    public static class Scenes
    {
        public static readonly string[] Levels = { "1_1", "1_2", "1_3", "1_4", "1_5", "1_6", "18_1" };

        public static void Register()
        {
            Add("Title", Title);
            Add("Home", Home);
            Add("Cleared", Cleared);
            foreach (string level in Levels) Add(level, () => Level(level));
            Add("UserStage", UserStage);
            Add("Editor", Editor);
            Add("Cleared_Editor", ClearedEditor);
            Add("Test", Test);
        }

        static void Add(string name, Action build) { Engine.AddScene(name, () => { Made.Clear(); Game.Say("scene: " + name); build(); }); }

        static Transform Canvas()
        {
            GameObject cam = Go("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            cam.GetComponent<Camera>().orthographicSize = 35;
            RectTransform c = (RectTransform)Tr("Canvas");
            c.sizeDelta = new Vector2(1242, 2208);
            return c;
        }

        static SpriteSlicer2DDemoManager Demo(int cuts = 3)
        {
            SpriteSlicer2DDemoManager dm = Go("SpriteSlicer2DDemoManager").AddComponent<SpriteSlicer2DDemoManager>();
            dm.possibleCount = cuts;
            dm.inputSupporter = Prefabs.InputSupporter;
            return dm;
        }

        // A static cuttable part: no body, so it holds until the slicer gives its halves falling bodies.
        static GameObject Cuttable(string name, float x, float y, float w, float h)
        {
            GameObject go = Go(name).At(x, y, w, h);
            Spr(go);
            go.AddComponent<BoxCollider2D>();
            return go;
        }

        static GameObject BallObj(string name, float x, float y, bool dynamic)
        {
            GameObject go = Go(name).At(x, y, 3, 3);
            Spr(go);
            go.AddComponent<CircleCollider2D>();
            go.AddComponent<Rigidbody2D>().isKinematic = !dynamic;
            return go;
        }

        static void Review() { Go("ReviewManager").AddComponent<ReviewManager>().Set("_androidID", "com.examplestudio.game"); }

        static SocialC Social() { return Wire(Go("SocialC").AddComponent<SocialC>()); }

        static void Title()
        {
            Transform c = Canvas();
            WaitAndAnim hand = Go("Hand", c, typeof(Hand)).AddComponent<WaitAndAnim>().Set("waitTime", 2f);
            Go("HandImage", hand.transform).Off();
            Wire(Demo(99)).IsStartScene = true;
            Cuttable("StartPart", 0, 0, 30, 3);
            StartSceneManager ssm = Go("StartSceneManager").AddComponent<StartSceneManager>();
            ssm.Set("cutStartUnder", Spr(Go("CutStartUnder").At(0, -15, 30, 20)).gameObject)
               .Set("position1", Go("position1").At(0, -15)).Set("position2", Go("position2").At(0, -60));
            Go("TitleManager", null, typeof(TitleManager));
            // On the first screen, so a new player is marked announced and a first launch is checked for ad-free.
            AnnounceUpdate au = Go("AnnounceUpdate").AddComponent<AnnounceUpdate>();
            Wire(au, c, "announcePanel");
            Btn(((GameObject)au.Get("announcePanel")).transform, "CloseAnnounce", au.CloseAnnouncePanel);
            Go("AdEnabledChecker", null, typeof(AdEnabledChecker));
            Btn(c, "TitleShare", Social()._shareForTitle);
        }

        static void Level(string name)
        {
            Transform c = Canvas();
            Wire(Demo()).Set("isFirstScene", name == "1_1");
            BallObj("Ball_A", 0, 12, true).AddComponent<Ball>();
            // The rod ends left of Ball_B, so only Ball_A can reach it: its pieces fall clear.
            Cuttable("Rod", -4.5f, 10, 11, 1);
            // Ball_B rests on a stand: cutting the stand drops it into UnderEdge.
            BallObj("Ball_B", 2.8f, -10, true);
            Cuttable("Stand", 2.8f, -12, 4, 1);
            Go("UnderEdge", null, typeof(BoxCollider2D), typeof(UnderEdge)).At(0, -40, 100, 2).GetComponent<BoxCollider2D>().isTrigger = true;
            Btn(c, "HomeButton", Go("ButtonScript").AddComponent<ButtonScript>().Home);
            Txt(c, "StageIndex").gameObject.AddComponent<StageIndex>();
            Btn(c, "Share", Social()._share);
        }

        static Cleared ClearedCore(Transform c)
        {
            Wire(Demo()).isClearedScene = true;
            Cleared cl = Go("Cleared").AddComponent<Cleared>();
            GameObject sc = Go("scSho", c);
            cl.Set("scSho", sc).Set("scShoImage", Go("scShoImage", sc.transform).AddComponent<Image>());
            // The line from cutStartCube to cutEndCube crosses the whole screenshot (about 39 x 70 at the origin).
            cl.Set("cutStartCube", Go("cutStartCube").At(-30, -45)).Set("cutEndCube", Go("cutEndCube").At(30, 45));
            cl.Set("testT", Go("testT").At(-20, 40)).Set("testU", Go("testU").At(20, -40));
            Wire(cl, c, "rateMe");
            Close(((GameObject)cl.Get("rateMe")).transform);
            Txt(c, "CutRemain").gameObject.AddComponent<CutRemain>();
            Txt(c, "StageIndex").gameObject.AddComponent<StageIndex>();
            // The recording share (test play in the editor records too; its stage is tagged empty there).
            EveryPlayShare ev = Go("EveryPlayShare", c).AddComponent<EveryPlayShare>();
            Tools.AddPersistentListener(ev.gameObject.AddComponent<Button>().onClick, ev.Share);
            return cl;
        }

        static void Cleared()
        {
            Transform c = Canvas();
            Cleared cl = ClearedCore(c);
            Btn(c, "Next", cl.ReverseAndLoadScene, 0).gameObject.AddComponent<NextButton>();
            Btn(c, "Retry", cl.ReverseAndLoadScene, 1).gameObject.AddComponent<PointerEnterScriptWithBack>().Set("originalScale", Vector3.one);
            Btn(c, "Home", cl.ReverseAndLoadScene, 2);
            Btn(c, "Share", Social()._shareForCleared);
            Review();
        }

        static void Home()
        {
            Transform c = Canvas();
            UserStageManager usm = Usm();
            HomeSceneManager hsm = Go("HomeSceneManager").AddComponent<HomeSceneManager>();
            Transform levels = Tr("Levels", c);
            // The page scroller's content is the stage overview: child 0 the top page, 1..18 the areas.
            PageScrollRect psr = Go("PSR", levels).AddComponent<PageScrollRect>();
            psr.vertical = false;
            GameObject ts = Go("TitleSetting", psr.transform);
            GridLayoutGroup grid = ts.AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(1000, 1600);
            grid.spacing = new Vector2(100, 0);
            psr.content = (RectTransform)ts.transform;
            Go("Top", ts.transform);
            for (int i = 1; i <= 18; i++)
            {
                Transform pages = Tr("Pages", Tr("Area" + i, ts.transform));
                for (int j = 0; j < 2; j++)
                {
                    Transform page = Tr("Page" + (j + 1), pages);
                    for (int k = 0; k < 3; k++)
                    {
                        string level = i + "_" + (3 * j + k + 1);
                        if (Array.IndexOf(Levels, level) >= 0) Btn(page, level, usm.MoveSceneWithoutAnim, level); else Btn(page, level);
                    }
                }
            }
            TitleSetting title = ts.AddComponent<TitleSetting>();
            Wire(title, levels);
            Btn(((GameObject)title.Get("rateMe")).transform, "RateMe", title.RateMe);
            Transform rows = Tr("LevelButtons", c);
            for (int i = 1; i <= 19; i++)
            {
                Button b = Btn(i == 1 || i == 11 ? Tr("Row" + (i / 10 + 1), rows) : rows.GetChild(rows.childCount - 1), i.ToString());
                Tools.AddObjectPersistentListener(b.onClick, hsm.MoveTargetPageForButton, b.gameObject);
            }
            hsm.ButtonSprites = new[] { NamedSprite("normal"), NamedSprite("selected"), NamedSprite("first") };
            hsm.Set("levels", levels.gameObject).Set("canvasRect", c).Set("PSR", psr).Set("LevelButtonsParent", rows.gameObject);
            Wire(hsm, c);

            PlayerSetting ps = Go("PlayerSetting").AddComponent<PlayerSetting>();
            Button bgm = Btn(c, "BGM", ps.BGMButton), se = Btn(c, "SE", ps.SEButton);
            // Both are tinted gold (sound on) in the scene; PlayerSetting whitens a muted one.
            bgm.image().color = se.image().color = new Color32(0xFD, 0xCD, 0x43, 0xFF);
            ps.Set("bgm", bgm.gameObject).Set("se", se.gameObject);
            DebugManager dbg = Go("DebugManager").AddComponent<DebugManager>();
            Btn(c, "PrefDel", dbg.PrefDel);
            Btn(c, "PrefSet", dbg.PrefSet);
            Btn(c, "PrefSet2", dbg.PrefSet2);
            OpenStore os = Go("OpenStore").AddComponent<OpenStore>();
            Btn(c, "Mail", os.OpenMailer);
            Btn(c, "ReviewStore", os.ReviewStore);
            Btn(c, "OtherApp", os.OtherApp);
            Btn(c, "DevTwitter", os.DevTwitter);
            TextLocalizer tl = Txt(c, "HomeTitle", "Home title").gameObject.AddComponent<TextLocalizer>();
            tl.English = "Choose a stage";
            tl.Japanese = "ステージを選んでね";
            Wire(tl);
            Review();
            Btn(c, "UserStage", usm.MoveSceneWithoutAnim, "UserStage").gameObject.AddComponent<PointerEnterScript>();
        }

        // The persistent UserStageManager (its canvas is its own child, hidden until UserStage shows it); reused if one lives.
        static UserStageManager Usm()
        {
            UserStageManager old = UserStageManager.Instance;
            if (old) return old;
            UserStageManager u = Go("UserStageManager").AddComponent<UserStageManager>();
            Transform cv = Tr("canvas_UserStage", u.transform);
            PageScrollRect psr = Go("StagePSR", cv).AddComponent<PageScrollRect>();
            psr.vertical = false;
            GameObject content = Go("StageContent", psr.transform, typeof(GridLayoutGroup));
            content.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1100, 1600);
            psr.content = (RectTransform)content.transform;
            int n = 0;
            for (int g = 1; g <= 2; g++)
            {
                NestedScrollRect vp = Go("Viewport", Tr("Group" + g, content.transform)).AddComponent<NestedScrollRect>();
                vp.horizontal = false;
                vp.content = (RectTransform)Tr("Panel", vp.transform);
                for (int k = 0; k < 6; k++)
                {
                    Button card = Btn(vp.content, "Card" + ++n);
                    StageInfoScript sis = card.gameObject.AddComponent<StageInfoScript>();
                    Tools.AddPersistentListener(card.onClick, sis.LoadStage);
                    // The plus is inside the empty-slot overlay, so it shows only on an empty slot.
                    GameObject noData = Go("noData", card.transform);
                    sis.Set("noData", noData).Set("plusImage", Go("plusImage", noData.transform));
                    Wire(sis, null, "publishedObj", "inEditObj");
                    ((RectTransform)sis.Get("copyPanelTra")).sizeDelta = new Vector2(400, 700);
                }
            }
            string[] cats = { "My", "Rank", "New", "Search", "Favo" };
            UnityAction[] acts = { u.GetMyStageList, u.GetStageList_Rank, u.GetStageList_New, null, u.GetStageList_Favo };
            Image[] catImages = new Image[5];
            GameObject[] marks = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                Button b = Btn(cv, "Cat_" + cats[i], acts[i]);
                catImages[i] = b.GetComponent<Image>();
                marks[i] = Go("Mark", b.transform);
                if (i > 0) marks[i].SetActive(false);
            }
            string[] ranks = { "Day", "Week", "Month", "All" };
            GameObject[] rankButtons = new GameObject[4];
            Text[] searchRanks = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                rankButtons[i] = Btn(cv, "Rank_" + ranks[i], u.ChangeRankType, i).gameObject;
                searchRanks[i] = Txt(Btn(cv, "SearchRank_" + ranks[i], u.ChangeRankType_Search, i).transform, "Label", ranks[i]);
            }
            Image[] levels = new Image[6];
            for (int i = 0; i < 6; i++) levels[i] = Btn(cv, "SearchLevel" + i, u.ChangeLevelIndex_Search, i).image();
            u.Set("CategoryButtons", catImages).Set("SelectedMarks", marks).Set("RankCategoryButtons", rankButtons)
             .Set("IsPlayRankButtons", new[] { Btn(cv, "Rank_ByFavo", u.ChangeIsPlayRank, false).gameObject, Btn(cv, "Rank_ByPlay", u.ChangeIsPlayRank, true).gameObject })
             .Set("RankTypeButtons_Search", searchRanks).Set("LevelButtons_Search", levels)
             .Set("IsPlayRankButton_Search", new[] { Btn(cv, "SearchByFavo", u.ChangeIsPlayRankButton_Search, false).image(), Btn(cv, "SearchByPlay", u.ChangeIsPlayRankButton_Search, true).image() })
             .Set("searchInputField", Field(cv, "SearchID", u.InputSearchID)).Set("searchInputField_Name", Field(cv, "SearchName", u.InputSearchName))
             .Set("myNameInputField", Field(cv, "MyName", u.ChangeMyName))
             .Set("stageContentTra", content.transform).Set("canvas_UserStage", cv.gameObject).Set("PSR", psr).Set("selectedColor", new Color(1f, 0.8f, 0.26f));
            Btn(cv, "Search", u.GetStageList_Search);
            Btn(cv, "SearchByName", u.GetStageList_SearchByName);
            Btn(cv, "SearchByRank", u.GetStageList_Search_Rank);
            Btn(cv, "Back", u.BackToHome);
            Btn(cv, "Reload", u.ReloadMyStage);
            // The panels sit on their own canvas, so they also show in the Editor, where canvas_UserStage is hidden.
            Transform panels = Tr("canvas_Panels", u.transform);
            foreach (string panel in new[] { "loadingPanel", "errorPanel", "updatePanel" }) u.Set(panel, Go(panel, panels).Off());
            Wire(u, cv);
            // As the scene starts: band 0 chosen.
            ((Text)u.Get("levelPercentText")).text = "70%~100%";
            Btn(((GameObject)u.Get("errorPanel")).transform, "ErrorOK", u.ErrorOK);
            Close(((GameObject)u.Get("updatePanel")).transform);
            cv.gameObject.SetActive(false);
            return u;
        }

        static Image image(this Button b) { return b.GetComponent<Image>(); }

        static void UserStage()
        {
            Transform c = Canvas();
            Usm();
            Go("UserStageScript", null, typeof(UserStageScript));
            Go("CopyManager").AddComponent<CopyManager>().Set("shapeSprites", Prefabs.ShapeSprites);
            Many(Go("PageMarks", c, typeof(PageMarkManager)).transform, "Mark", 2, typeof(Image));
        }

        static void Editor()
        {
            Transform c = Canvas();
            Usm();
            SpriteSlicer2DDemoManager dm = Wire(Demo(10)).Set("inEditor", true);
            StageEdditorManager sem = Go("StageEdditorManager").AddComponent<StageEdditorManager>();
            Transform world = Tr("InGameObjects");
            sem.Set("inGameObjectsTra", world).Set("physicsObjectsTra", Tr("PhysicsObjects", world)).Set("axesTra", Tr("Axes", world)).Set("ballsTra", Tr("Balls", world))
               .Set("Balls", Prefabs.Balls).Set("Axes", Prefabs.Axes).Set("Rods", Prefabs.Rods).Set("Rods_Cant", Prefabs.RodsCant)
               .Set("Cubes", Prefabs.Cubes).Set("Specials", Prefabs.Specials).Set("DemoManagerObj", dm.gameObject);

            // Edit-time UI: the parts menu below, title, start, layer and cuts above, the weight panel.
            Transform edit = Tr("InEditUI", c), under = Tr("UnderMenu", edit), top = Tr("TopMenu", edit);
            int[][] shapes = { new[] { -1, -2 }, new[] { 0, 1 }, new[] { 10, 11, 20 }, new[] { 30 }, new[] { 40 } };
            GameObject[] cats = new GameObject[5];
            Image[] catButtons = new Image[5];
            for (int i = 0; i < 5; i++)
            {
                catButtons[i] = Btn(under, "Category" + i, sem.ChangeCategory, i).image();
                cats[i] = Go("Parts" + i, under);
                foreach (int s in shapes[i]) Btn(cats[i].transform, "Part" + s, new UnityAction<int>(sem.InstantiateObj), s);
                if (i > 0) cats[i].SetActive(false);
            }
            WeightManager wm = Go("WeightUI", edit).AddComponent<WeightManager>();
            Slider slider = Go("WeightSlider", wm.transform).AddComponent<Slider>();
            slider.maxValue = 10;
            slider.minValue = 1;
            Tools.AddPersistentListener(slider.onValueChanged, wm.ChangeWeight);
            Wire(wm.Set("weightSlider", slider));
            Button layer = Btn(top, "LayerButton");
            LayerManager lm = layer.gameObject.AddComponent<LayerManager>();
            Tools.AddPersistentListener(layer.onClick, lm.ChangeLayer);
            Wire(lm.Set("layerImage", layer.image()));
            RemainChanger rc = Go("Remain", top).AddComponent<RemainChanger>();
            Btn(rc.transform, "RemainPlus", rc.Plus);
            Btn(rc.transform, "RemainMinus", rc.Minus);
            Wire(rc);

            // Play-time UI stays outside InEditUI and the manager's own object, which StartStage hides (back too: a published stage is left during play).
            SocialC social = Social();
            // FavoriteManager sits on an active object so it wakes; its mark is in FavoUI, shown only for published stages.
            Transform favo = Tr("FavoUI", c);
            FavoriteManager fm = Go("FavoriteManager").AddComponent<FavoriteManager>();
            Btn(favo, "FavoButton", fm.FavoButtonPressed);
            Wire(fm, favo);
            Transform save = Tr("SaveCheck", c);
            Btn(save, "SaveNew", sem.SaveStage_New);
            Btn(save, "SaveOverwrite", sem.SaveStage_Overwrite);
            Btn(save, "NoSave", sem.BackToUserStageScene);
            Close(save, "CancelSave");
            Transform cantAdd = Tr("CantAdd", c);
            Close(cantAdd);
            Transform id = Tr("IdButton", c);
            TrashManager trash = Go("Trash", null, typeof(BoxCollider2D)).At(0, -31, 8, 6).AddComponent<TrashManager>();
            trash.GetComponent<BoxCollider2D>().isTrigger = true;
            trash.Set("close", Spr(Go("TrashClose", trash.transform))).Set("open", Spr(Go("TrashOpen", trash.transform)));
            sem.Set("InEditUI", edit.gameObject).Set("PartsCategory", cats).Set("PartsCategoryButtons", catButtons)
               .Set("weightUI", wm.gameObject).Set("WeightUIPositions", new[] { Go("WeightClosed", edit), Go("WeightOpen", edit).At(0, 200) })
               .Set("weightUIButton", Btn(top, "WeightButton", sem.SwitchWeightUIPosition).image())
               .Set("trashBox", trash.gameObject).Set("underMenu", under.gameObject).Set("topMenu", top.gameObject)
               .Set("titleInputField", Field(top, "TitleField", sem.ChangeTitle)).Set("titleInputFieldPlaceholder", Txt(top, "TitlePlaceholder"))
               .Set("saveCheck", save.gameObject.Off()).Set("idButton", id.gameObject.Off()).Set("idText", Txt(id, "IdText"))
               .Set("playStartButton", Btn(top, "Start", sem.StartStage).gameObject).Set("playStopButton", Btn(c, "Stop", sem.StopStage).gameObject.Off())
               .Set("layerChangeButton", layer.gameObject).Set("FavoUI", favo.gameObject.Off()).Set("remainButton", rc.gameObject)
               .Set("shareButton", Btn(c, "EditShare", social._shareForEdit, false).gameObject.Off()).Set("quitButton", Btn(c, "Quit", sem.BackButtonPressed).gameObject)
               .Set("panel_CantAdd", cantAdd.gameObject.Off()).Set("activatePanel", Btn(c, "ActivatePanel", sem.ActivateStageObjs).gameObject.Off())
               .Set("CantCutArias", new[] { Go("CantCutLeft", c, typeof(Image)).GetComponent<Image>(), Go("CantCutRight", c, typeof(Image)).GetComponent<Image>() });
            Wire(sem, c);
        }

        static void ClearedEditor()
        {
            Transform c = Canvas();
            Usm();
            ClearedCore(c);
            CleaedEditorManager cem = Go("CleaedEditorManager").AddComponent<CleaedEditorManager>();
            cem.Set("releaseButton", Btn(c, "Release", cem.ReleaseStage).gameObject);
            Btn(c, "Back", cem.AndroidBack);
            Btn(c, "Share", Social()._shareForEdit, true);
        }

        // Components that exist only for trying things out.
        static void Test()
        {
            Transform c = Canvas();
            Wire(Go("LogMenu").AddComponent<LogMenu>(), c);
            Go("TestComponent", null, typeof(TestComponent));
            Go("NCMBTest", null, typeof(NCMBTest));
            Go("SteamScript", null, typeof(SteamScript));
            FadeTest ft = Wire(Go("FadeTest").AddComponent<FadeTest>().Set("isGameScene", true));
            Btn(c, "FadeClick", ft.OnClick);
            Btn(c, "FadeLoad", ft.FadeOutAndLoadScene, "Title");
            Go("ESCQuit", null, typeof(ESCQuit));
            ShareImage si = Go("ShareImage").AddComponent<ShareImage>();
            Btn(c, "ShareImage", si.share);
            GameObject rod = Go("TurningRod", null, typeof(RodRotation)).At(0, 0, 12, 1);
            Spr(rod);
            rod.AddComponent<Rigidbody2D>().isKinematic = true;
            rod.GetComponent<RodRotation>().speed = 90;
        }
    }
}
