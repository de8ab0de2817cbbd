/*
 * Builds engine components by hand in this process and runs 30 fps frames to check their
 * animations, state flags, listeners and pooling. Build creates an inactive object, lets the
 * caller set fields and then activates it, so Awake sees them as it would in a loaded scene. Child
 * adds named children, and Bind writes private fields by reflection. Prefabs come from Resources
 * and tables from their files; the class shares the "Engine" collection with MessageTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Pointer = UnityEngine.EventSystems.EventSystem;

namespace Tests
{
    /// <summary>
    /// An empty handler type, present so that HandlerMgr can create it from its name.
    /// </summary>
    public class SampleHandler : IBaseHandler
    {
    }

    /// <summary>
    /// Scene components and helpers that the game's screens do not call yet, built as a scene
    /// holds them and run on engine frames.
    /// </summary>
    [Collection("Engine")]
    public class SceneComponentTests
    {
        /// <summary>
        /// Unlike MessageTests.Frames, Run(0) runs no frame at all. For example, 0.1 s gives 3
        /// frames and 0.6 s gives 18.
        /// </summary>
        internal static void Run(float seconds)
        {
            for (int i = 0; i < (int)Math.Round(seconds * 30); i++)
            {
                EngineLoop.RunFrame(1f / 30f);
            }
        }

        // Serialized fields are set before Awake, as a scene's are.
        static T Build<T>(Action<T> fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            // The object is kept inactive so that AddComponent does not call Awake before the
            // fields below are set.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            fields(c);
            go.SetActive(true);
            return c;
        }

        static TC Child<TC>(Component parent, string name) where TC : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            // Every GameObject already has a Transform, so an existing component is returned
            // instead of adding a second one.
            return go.GetComponent<TC>() ?? go.AddComponent<TC>();
        }

        static void Bind(object target, string field, object value)
        {
            // Only private instance fields are found. A wrong name makes GetField return null, and
            // SetValue then throws.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void MoodFadesInAndAllFadesOutTwoSecondsAfterTheLastMood()
        {
            KimochiCtrller k = Build<KimochiCtrller>(c =>
            {
                c.sprFades = new List<SpriteRenderer> { Child<SpriteRenderer>(c, "Fade0"), Child<SpriteRenderer>(c, "Fade1") };
                c.sprHappy = Child<SpriteRenderer>(c, "Happy");
                c.sprSad = Child<SpriteRenderer>(c, "Sad");
            });
            Assert.False(k.sprHappy.gameObject.activeSelf || k.sprFades[0].gameObject.activeSelf);
            // A happy mood starts fade 0 and leaves fade 1 clear. It shows the happy sprite and
            // hides the sad one.
            k.SetKimochii(true);
            Run(0.1f);
            Assert.True(k.sprFades[0].color.a > 0);
            Assert.Equal(0, k.sprFades[1].color.a);
            Assert.True(k.sprHappy.gameObject.activeSelf && !k.sprSad.gameObject.activeSelf);
            Run(1.1f);
            // After 1.2 s the happy sprite and fade 1 are both fully opaque, so their alphas add
            // up to 2, while the scale is still animating. By 1.5 s the scale has settled at one.
            Assert.Equal(2, k.sprHappy.color.a + k.sprFades[1].color.a, 3);
            Assert.NotEqual(Vector3.one, k.sprHappy.transform.localScale);
            Run(0.3f);
            Assert.Equal(Vector3.one, k.sprHappy.transform.localScale);

            // Switching mood swaps the sprites and clears fade 0 at once.
            k.SetKimochii(false);
            Assert.True(k.sprSad.gameObject.activeSelf && !k.sprHappy.gameObject.activeSelf);
            Assert.Equal(0, k.sprFades[0].color.a);
            Run(1.5f);
            Assert.Equal(2, k.sprSad.color.a + k.sprFades[0].color.a, 3);
            Run(1.1f);
            // 1.5 s after the sad mood it is fully shown. By 2.6 s the sad sprite and fade 1 have
            // faded out.
            Assert.Equal(0, k.sprSad.color.a + k.sprFades[1].color.a, 3);
        }

        [Fact]
        public void MosquitoFliesInLoopsItsPathAndFallsOnlyAfterShow()
        {
            var go = new GameObject("Mosquito");
            Transform normal = Child<Transform>(go.transform, "Normal"), die = Child<Transform>(go.transform, "Die");
            MosquitoCtrller mosquito = go.AddComponent<MosquitoCtrller>();
            // A Die before Show does not make it fall. After 0.5 s it is still at its start point
            // (5, 3, 0).
            mosquito.Die();
            Run(0.5f);
            Assert.Equal(new Vector3(5, 3, 0), go.transform.localPosition);

            mosquito.Show();
            Assert.True(mosquito.State && normal.gameObject.activeSelf && !die.gameObject.activeSelf);
            Run(0.5f);
            // Half a second after Show it has flown in to x = 1.8.
            Assert.Equal(1.8f, go.transform.localPosition.x, 2);
            bool left = false, right = false;
            // The loop runs 600 frames, which is 20 s. Left is counted only after frame 500, so
            // the path must still be looping. Normal faces with scale x −1 when on the left and 1
            // when on the right.
            for (int i = 0; i < 600; i++)
            {
                Run(1f / 30f);
                left |= go.transform.localPosition.x < -1 && normal.localScale.x == -1 && i > 500;
                right |= go.transform.localPosition.x > 1 && normal.localScale.x == 1;
            }
            Assert.True(left && right);

            mosquito.Die();
            Assert.True(!mosquito.State && !normal.gameObject.activeSelf && die.gameObject.activeSelf);
            Run(1.6f);
            // After Die it hides Normal, shows Die and falls to world y = −10 within 1.6 s, then
            // hides Die.
            Assert.Equal(-10, go.transform.position.y, 3);
            Assert.False(die.gameObject.activeSelf);
        }

        [Fact]
        public void DroppingsFadeInWithParticlesAndFadeAwayWhenThrown()
        {
            ShitsCtrller s = Build<ShitsCtrller>(c =>
            {
                c.ShitRenders = new[] { Child<SpriteRenderer>(c, "Shit0"), Child<SpriteRenderer>(c, "Shit1") };
                c.ShitParticle = Child<ParticleSystem>(c, "Particle");
            });
            // Before Show the droppings are clear and the particles are stopped.
            Assert.Equal((Color.clear, false), (s.ShitRenders[1].color, s.ShitParticle.isPlaying));

            s.Show();
            Assert.True(s.State && s.ShitParticle.isPlaying);
            // Show starts the particles, sets State and moves the object to (−1.5, −2, 0). The
            // renderers are opaque 0.6 s later.
            Assert.Equal(new Vector3(-1.5f, -2, 0), s.transform.localPosition);
            Run(0.6f);
            Assert.Equal(Color.white, s.ShitRenders[1].color);

            s.ThrowAway();
            // ThrowAway clears State and stops the particles at once. The sprites are transparent
            // 0.6 s later.
            Assert.False(s.State || s.ShitParticle.isPlaying);
            Run(0.6f);
            Assert.Equal(Color.clear, s.ShitRenders[0].color);
        }

        [Fact]
        public void HiddenCarClearsItsColoursAndHidesTheCar()
        {
            var car = new GameObject("HideCar").AddComponent<HideCarCtrller>();
            car.imgBG = Child<Image>(car, "BG");
            car.txtTime = Child<Text>(car, "Time");
            car.objCar = new GameObject("Car");
            // The fields are set after AddComponent. SetState(false) clears both colours and hides
            // the car; true makes them white and shows it.
            car.SetState(false);
            Assert.Equal((Color.clear, Color.clear, false), (car.imgBG.color, car.txtTime.color, car.objCar.activeSelf));
            car.SetState(true);
            Assert.Equal((Color.white, Color.white, true), (car.imgBG.color, car.txtTime.color, car.objCar.activeSelf));
        }

        [Fact]
        public void CooldownMaskShowsTheRestUntilItEnds()
        {
            Image mask = null;
            Text text = null;
            BtnCDCtrller cd = Build<BtnCDCtrller>(c =>
            {
                Bind(c, "_imgMask", mask = Child<Image>(c, "Mask"));
                Bind(c, "_txtCd", text = Child<Text>(c, "Cd"));
            });
            // SetCd(10, 4) fills (10 − 4) / 10 = 0.6 of the mask and shows the remaining 6.
            // SetCd(10, 10) ends the cooldown and hides both.
            cd.SetCd(10, 4);
            Assert.True(cd.IsBtnInCD && mask.gameObject.activeSelf && text.gameObject.activeSelf);
            Assert.Equal(0.6f, mask.fillAmount, 3);
            Assert.Equal("6", text.text);
            cd.SetCd(10, 10);
            Assert.False(cd.IsBtnInCD || mask.gameObject.activeSelf || text.gameObject.activeSelf);
        }

        [Fact]
        public void PopButtonGrowsWhilePressed()
        {
            var btn = new GameObject("PopBtn").AddComponent<PopBtn>();
            // The button scales to 1.2 within 0.1 s of a press and returns to one within 0.1 s of
            // release.
            Pointer.PointerDown(btn.gameObject);
            Run(0.1f);
            Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), btn.transform.localScale);
            Pointer.PointerUp(btn.gameObject);
            Run(0.1f);
            Assert.Equal(Vector3.one, btn.transform.localScale);
        }

        [Fact]
        public void LionStandsAtTheBoothsPathPoint()
        {
            TDBoothTable.Parse(File.ReadAllBytes(TableMgr.TablePath("Booth")));
            var points = new List<Transform>();
            for (int i = 0; i < 6; i++)
            {
                points.Add(new GameObject("Point" + i).transform);
                // Path point i sits at (i, 10 + i). Init(2) puts the lion on point 4 at (4, 14,
                // 0), mirrors it with scale x −1, and gives its canvas sorting order −140.
                points[i].position = new Vector3(i, 10 + i, 0);
            }
            TMonoSingleton<GameCtrl>.S.PathPoints = points;
            Lion lion = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("LionObj")).GetComponent<Lion>();
            lion.transform.position = new Vector3(0, 1.5f, 0);

            lion.Init(2);
            Assert.Equal(new Vector3(4, 14, 0), lion.transform.position);
            Assert.Equal(new Vector3(-1, 1, 1), lion.transform.localScale);
            Assert.Equal(-140, lion.transform.Find("m_Canvas").GetComponent<Canvas>().sortingOrder);
        }

        [Fact]
        public void StallAndTruckDropTheirTapListenersWhenDisabled()
        {
            // Reads the private m_Listeners list of UnityEvent. After enable followed by disable,
            // every button's onClick must hold no listener.
            FieldInfo listeners = typeof(UnityEngine.Events.UnityEvent).GetField("m_Listeners", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (Type type in new[] { typeof(Seven_Booth), typeof(Shipper) })
            {
                // Shipper's prefab is loaded as "ShipObj", and Seven_Booth's prefab by its type
                // name.
                GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(type == typeof(Shipper) ? "ShipObj" : type.Name));
                go.SetActive(false);
                go.SetActive(true);
                go.SetActive(false);
                foreach (Button button in go.GetComponentsInChildren<Button>(true))
                {
                    Assert.True(((System.Collections.IList)listeners.GetValue(button.onClick)).Count == 0, type.Name + "/" + button.name);
                }
            }
        }

        [Fact]
        public void EffectGoesBackToItsPoolAfterItsTimeFromItsLastEnable()
        {
            GameObjectPoolMgr pool = TMonoSingleton<GameObjectPoolMgr>.S;
            // An allocated coin deactivates 1 s after its last enable: it is active at 0.9 s and
            // gone at 1.1 s. It is then allocated again as the same object.
            pool.AddPool("EffectTest", Resources.Load<GameObject>("moneyPrefeb"), 5, 0);
            GameObject coin = pool.Allocate("EffectTest");
            Run(0.9f);
            Assert.True(coin.activeInHierarchy);
            Run(0.2f);
            Assert.False(coin.activeInHierarchy);

            Assert.Same(coin, pool.Allocate("EffectTest"));
            Run(0.5f);
            pool.Recycle(coin);
            // Recycling at 0.5 s and allocating again restarts the timer, so the coin is still
            // active at 0.7 s and gone by 1.1 s.
            Assert.Same(coin, pool.Allocate("EffectTest"));
            Run(0.7f);
            Assert.True(coin.activeInHierarchy);
            Run(0.4f);
            Assert.False(coin.activeInHierarchy);
        }

        [Fact]
        public void GradientBlendsTheTwoNearestColours()
        {
            Color[] colors = { new Color(0, 0, 0), new Color(1, 0, 0, 1), Color.white };
            // With three colours, t = 0.75 lands at 0.75 × 2 = 1.5, halfway between red and white,
            // which gives (1, 0.5, 0.5, 1). A t above 1 returns the last colour.
            Assert.Equal(new Color(1, 0.5f, 0.5f, 1), ColorGradientHelper.CalcualteColor(colors, 0.75f));
            Assert.Equal(Color.white, ColorGradientHelper.CalcualteColor(colors, 1.2f));
        }

        [Fact]
        public void DramaGetsThePlayerNameOnceTheModuleIsAwake()
        {
            const string raw = "Hi <user_name>, <user_name>!";
            // A module created with new leaves the placeholder as it is. The one added through
            // AddCom replaces every occurrence.
            Assert.Equal(raw, new PoltProcessModule().ProcessDrama(raw));
            Assert.Equal("Hi PlayerOne, PlayerOne!", GameMgr.S.AddCom<PoltProcessModule>().ProcessDrama(raw));
        }

        [Fact]
        public void HandlerIsMadeByNameOnce()
        {
            // The first call creates the handler and the second returns the same instance. An
            // unknown name gives null on every call.
            IBaseHandler handler = HandlerMgr.S.GetHandlerByName("SampleHandler");
            Assert.IsType<SampleHandler>(handler);
            Assert.Same(handler, HandlerMgr.S.GetHandlerByName("SampleHandler"));
            Assert.Null(HandlerMgr.S.GetHandlerByName("NoSuchHandler"));
            Assert.Null(HandlerMgr.S.GetHandlerByName("NoSuchHandler"));
        }

        [Fact]
        public void ActionHandlerReplacesKeyOrRunAlone()
        {
            Qarth.Run first = () => { }, second = () => { };
            // Creat and BingingKeyValue return the handler, so the calls can be chained.
            // ReplaceKey keeps the action and ReplaceValue keeps the key.
            MyActionHandler handler = new MyActionHandler().Creat().BingingKeyValue(KeyCode.F1, first);
            Assert.Equal((KeyCode.F1, first), (handler.currentKey, handler.currentAction));
            Assert.Equal((KeyCode.Escape, first), (handler.ReplaceKey(KeyCode.Escape).currentKey, handler.currentAction));
            // Tuple elements are evaluated left to right, so currentKey is read before
            // ReplaceValue runs. On the previous line, ReplaceKey runs before currentAction is
            // read.
            Assert.Equal((KeyCode.Escape, second), (handler.currentKey, handler.ReplaceValue(second).currentAction));
        }
    }
}
