// The prefabs src/ loads from Resources, the inputSupporter, and the editor's part prefabs: blank placeholders.
using System;
using System.Reflection;
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;
using static Host.B;
using Tools = UnityEditor.Events.UnityEventTools;

namespace Host
{
    public static class Prefabs
    {
        public static GameObject InputSupporter;
        public static GameObject[] Balls, Axes, Rods, RodsCant, Cubes, Specials;
        // CopyManager's sprites by shape index + 2.
        public static Sprite[] ShapeSprites;

        static void Res(string name, Func<GameObject> build) { Engine.AddResource("Prefabs/" + name, Engine.MakePrefab(build)); }

        public static void Register(string[] levels)
        {
            Res("ApplovinManager", () =>
            {
                GameObject a = Go("ApplovinManager", null, typeof(ApplovinManager), typeof(AdmobManager), typeof(AdInterstitialManager), typeof(AdRewardManager));
                AppStoping st = Go("AppStoping", a.transform).AddComponent<AppStoping>();
                Go("Notification", st.transform);
                Transform gift = Tr("GiftCanvas", st.transform);
                Tools.AddBoolPersistentListener(Btn(gift, "GiftButton", st.BackGift).onClick, gift.gameObject.SetActive, false);
                gift.gameObject.SetActive(false);
                return a;
            });
            Res("FadeManager", () => Go("FadeManager", null, typeof(FadeManager)));
            Res("BGM", () =>
            {
                MainSoundScript m = Go("BGM", null, typeof(AudioSource)).AddComponent<MainSoundScript>();
                m.GetComponent<AudioSource>().loop = true;
                m.BGMS = new[] { Clip("BGM_Home"), Clip("BGM_Stage"), Clip("BGM_Editor"), Clip("BGM_Cleared") };
                return m.gameObject;
            });
            Res("SEManager", () =>
            {
                SEManager se = Go("SEManager").AddComponent<SEManager>();
                foreach (FieldInfo f in typeof(SEManager).GetFields())
                    if (f.FieldType == typeof(AudioSource))
                    {
                        AudioSource s = Go(f.Name, se.transform).AddComponent<AudioSource>();
                        s.clip = Clip(f.Name);
                        f.SetValue(se, s);
                    }
                return se.gameObject;
            });
            Res("BackCamera", () => { Camera c = Go("BackCamera", null, typeof(Camera)).GetComponent<Camera>(); c.orthographicSize = 35; return c.gameObject.At(0, 0); });
            Res("BackGround", () => { GameObject g = Go("BackGround"); Spr(g).sortingOrder = -10; return g.At(0, 0, 40, 70); });
            // Children in the order SpriteSlicer2DDemoManager.Start reads them: 0 count, 4 restart, 5 hint, 6 hints.
            Res("Buttons", () =>
            {
                ButtonScript bs = Go("Buttons").AddComponent<ButtonScript>();
                Transform t = bs.transform;
                Txt(t, "Count", "0");
                Btn(t, "Back", bs.Back);
                Btn(t, "Reset", bs.Reset);
                Btn(t, "Next", bs.Next);
                Button restart = Btn(t, "Restart");
                Go("Icon", restart.transform);
                Tools.AddObjectPersistentListener(restart.onClick, bs.ResettWithRotate, restart.gameObject);
                restart.Off();
                Button hint = Btn(t, "Hint", bs.Hint);
                Txt(hint.transform, "HintCount", "3");
                Go("Infinity", hint.transform).Off();
                Hints(hint);
                Transform hints = Tr("Hints", t);
                foreach (string level in levels) Go(level, hints).Off();
                return bs.gameObject;
            });

            InputSupporter = Engine.MakePrefab(() =>
            {
                GameObject s = Go("InputSupporter");
                Go("StartDot", s.transform);
                Go("EndDot", s.transform);
                Go("Line", s.transform, typeof(LineRenderer));
                return s;
            });

            ShapeSprites = new Sprite[43];
            Balls = new[] { Part("Ball_A", -1, 3, 3, true, typeof(Ball)), Part("Ball_B", -2, 3, 3, true) };
            Axes = new[] { Part("Axis", 0, 1.5f, 1.5f, true, typeof(OffKineScript), typeof(HingeJoint2D)), Part("Axis_Turn", 1, 1.5f, 1.5f, true, typeof(OffKineScript), typeof(HingeJoint2D)) };
            Rods = new[] { Part("Rod", 10, 12, 1, false), Part("Rod_Turn", 11, 12, 1, false, typeof(RodRotation)) };
            RodsCant = new[] { Part("Rod_Cant", 20, 12, 1, false) };
            Cubes = new[] { Part("Cube", 30, 4, 4, false) };
            Specials = new[] { Part("Balloon", 40, 3, 3, false, typeof(Fly)) };
        }

        // An editor part: sprite, collider, kinematic body while editing (none for Ball_B), ObjInfo; axes also get a wider tap-only collider.
        static GameObject Part(string name, int shape, float sx, float sy, bool round, params Type[] extra)
        {
            GameObject p = Engine.MakePrefab(() =>
            {
                GameObject go = Go(name, null, extra);
                Spr(go);
                if (round) go.AddComponent<CircleCollider2D>(); else go.AddComponent<BoxCollider2D>();
                // Ball_B has no body, so it stays put in play (ActivateStageObjs makes every ball body dynamic).
                if (shape != -2) go.AddComponent<Rigidbody2D>().isKinematic = true;
                ObjInfo info = go.AddComponent<ObjInfo>();
                info.ShapeIndex = shape;
                if (go.GetComponent<OffKineScript>())
                {
                    CircleCollider2D tap = go.AddComponent<CircleCollider2D>();
                    tap.radius = 1f;
                    info.Set("forEditCollider", tap);
                }
                if (go.GetComponent<Ball>()) go.GetComponent<Ball>().Set("inEditor", true);
                return go.At(0, 0, sx, sy);
            });
            ShapeSprites[shape + 2] = NamedSprite(name);
            return p;
        }

        // HintManager with its hint menu, and the store menu with the Purchaser: under the Hint button, the one that
        // HintManager turns off while the hint menu shows.
        static void Hints(Button hint)
        {
            Transform c = hint.transform;
            HintManager h = Go("HintManager", c).AddComponent<HintManager>().Set("hintButton", hint);
            Transform menu = Tr("hintMenu", c);
            Btn(menu, "WatchAd", h.ShowAdReward);
            Btn(menu, "CloseHint", h.CloseMenu);
            Btn(menu, "OpenStore", h.ShowMenu_Store);
            Transform store = Tr("storeMenu", c);
            Purchaser p = Go("Purchaser", store).AddComponent<Purchaser>();
            Btn(store, "Buy5", p.BuyHints_5);
            Btn(store, "Buy25", p.BuyHints_25);
            Btn(store, "Buy50", p.BuyHints_50);
            Btn(store, "BuyInfinity", p.BuyHints_Infinity);
            Btn(store, "BuyRemoveAds", p.BuyRemoveAds);
            Btn(store, "CloseStore", h.CloseMenu_Store);
            Wire(p.Set("restoreButton", Btn(store, "Restore", p.RestorePurchases).gameObject.Off()), store);
            h.Set("hintMenu", menu.gameObject).Set("storeMenu", store.gameObject);
            Wire(h, c, "hintMenuBackground", "storeMenuBackground", "errorObj", "restoredObj", "alertWatchAd", "alertRemoveAds", "loadingPanel");
            foreach (string panel in new[] { "errorObj", "restoredObj", "alertWatchAd", "alertRemoveAds" }) Close(((GameObject)h.Get(panel)).transform);
        }
    }
}
