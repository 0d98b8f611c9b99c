// The host's paywall parts: scene "PaywallABC" (the native paywall: gray and yellow month/year buttons that the A/B test sorts, close and restore),
// and what this area adds to the GUI scene: the "solve the sum" parent gate, the call, exit and sale modals, BackButton and the
// map's test button (AppServerTestRequest) that opens PaywallABC. ButtonResponser objects (no Button) answer `click PATH`; AnimatedButtons
// answer `tap X Y` at their screen position: every close/cancel 1180 660, alerts' ok/yes 540 200, exit's no 740 200; the gate's numbers stand
// in one column at x 640, y 520 (1) to 200 (5), so its shuffle of their x keeps each in place.
using System;
using System.Collections.Generic;
using System.Reflection;
using Braredex.Localization;
using UnityEngine;
using UnityEngine.UI;
using Weldano.View.ParentConfirm;

namespace Host
{
    public static partial class Scenes
    {
        // Runs after RegisterMap (by name), so "GUI" here is the map area's GUI plus this area's parts (the AddGuiParts hook has its one body in Scenes.Level.cs).
        static void RegisterPaywall()
        {
            EngineHost.RegisterScene("PaywallABC", PaywallParts.BuildPaywallABC);
            EngineHost.RegisterScene("GUI", () =>
            {
                BuildGui();
                var switchers = UnityEngine.Object.FindObjectsOfType<GUIStateSwitcher>();
                PaywallParts.AddToGui(switchers[switchers.Length - 1].gameObject);
            });
        }
    }

    public static class PaywallParts
    {
        public static void BuildPaywallABC()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.AddComponent<Camera>().orthographic = true;

            var root = Node("PaywallABC", null, 640f, 360f);
            Node("Title", root.transform, 640f, 620f).AddComponent<Text>().gameObject.AddComponent<LocalizedText>();
            var sort = root.AddComponent<ABTestButtonsSort>();
            sort.grayButtons = new[] { MapButton<PaywallMapButton>("GrayMonth", root, PaywallButtonType.SubMonth, 505f), MapButton<PaywallMapButton>("GrayYear", root, PaywallButtonType.SubYear, 775f) };
            sort.yellowButtons = new[] { MapButton<PaywallMapButtonYellow>("YellowMonth", root, PaywallButtonType.SubMonth, 460f), MapButton<PaywallMapButtonYellow>("YellowYear", root, PaywallButtonType.SubYear, 820f) };
            Node("Close", root.transform, 1180f, 660f).AddComponent<ButtonResponser>().gameObject.AddComponent<ClosePaywall>();
            Node("Restore", root.transform, 640f, 80f).AddComponent<ButtonResponser>().gameObject.AddComponent<RestoreButton>();
        }

        // A paywall button: TextMesh texts, the state objects PaywallButtonBase switches, and (yellow) the wide/right/left responsers.
        static GameObject MapButton<T>(string name, GameObject root, PaywallButtonType type, float x) where T : PaywallButtonBase
        {
            var go = Node(name, root.transform, x, 285f);
            go.SetActive(false);
            var button = go.AddComponent<T>();
            button.settings = new PaywallButtonSettings(type, null);
            button.autoInit = true;
            button.buttonResponser = go.AddComponent<ButtonResponser>();
            button.description = MeshText("Description", go);
            button.price = MeshText("Price", go);
            button.salePrice = MeshText("SalePrice", go);
            button.dicountContainer = Node("DiscountContainer", go.transform, x, 330f);
            button.dicountText = MeshText("DiscountText", button.dicountContainer);
            button.redLineOnSale = Node("RedLine", go.transform, x, 285f);
            button.loading = Node("Loading", go.transform, x, 285f);
            button.trialLabel = MeshText("TrialLabel", go);
            if (button is PaywallMapButtonYellow)
            {
                foreach (var side in new[] { "wide", "right", "left" })
                    Set(button, side, Node(char.ToUpper(side[0]) + side.Substring(1), go.transform, x, 285f).AddComponent<ButtonResponser>());
                Set(button, "commonPurchaseText", MeshText("CommonPurchaseText", go));
            }
            return go;
        }

        static GameObject MeshText(string name, GameObject parent)
        {
            var go = Node(name, parent.transform, parent.transform.position.x, parent.transform.position.y);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<TextMesh>();
            return go;
        }

        /// <summary>The GUI scene's parts of this area: the modals the GUI's ModalManager still lacks, the back key, and the test button that opens PaywallABC.</summary>
        public static void AddToGui(GameObject gui)
        {
            var manager = gui.GetComponentInChildren<ModalManager>(true);
            var parent = manager.transform;
            Set(manager, "parentConfirmCalculateModal", Gate<ParentConfirmCalculateGUI>("ParentGateCalculate", parent));

            var call = Modal<CallAlert>("CallAlert", parent);
            Set(call, "callAlertText", Node("Text", call.transform, 640f, 480f).AddComponent<Text>());
            Set(call, "callAlertTextTablet", Node("TextTablet", call.transform, 640f, 480f).AddComponent<Text>());
            Set(call, "phoneInformationObj", Node("Phone", call.transform, 640f, 400f));
            var tablet = Node("Tablet", call.transform, 640f, 400f);
            Set(call, "tabletInformationObj", tablet);
            Set(call, "phoneNumberText", Node("Number", tablet.transform, 640f, 400f).AddComponent<Text>());
            Set(call, "okButton", Button<AnimatedRoundButton>("Ok", call, 540f, 200f));
            Set(call, "okButtonTextContainer", Label("OkText", call, 540f, 200f));
            Set(call, "closeButton", Button<AnimatedRoundButton>("Close", call, 1180f, 660f));

            var exit = Modal<ExitAlert>("ExitAlert", parent);
            Set(exit, "yesButton", Button<AnimatedRoundButton>("Yes", exit, 540f, 200f));
            Set(exit, "noButton", Button<AnimatedRoundButton>("No", exit, 740f, 200f));
            Set(exit, "cancelButton", Button<AnimatedRoundButton>("Cancel", exit, 1180f, 660f));

            var sale = Modal<SalesAlert>("SalesAlert", parent);
            Set(sale, "closeButton", Button<AnimatedRoundButton>("Close", sale, 1180f, 660f));
            Label("Caption", sale, 640f, 620f);
            Set(sale, "timer", Node("Timer", sale.transform, 640f, 560f).AddComponent<Text>());
            Set(sale, "startText", Node("StartText", sale.transform, 640f, 480f).AddComponent<Text>());
            var finish = Node("FinishText", sale.transform, 640f, 480f);
            finish.SetActive(false);
            Set(sale, "finishText", finish.AddComponent<Text>());
            var spinner = Node("Loading", sale.transform, 640f, 480f).AddComponent<LoadingRotate>();
            Set(spinner, "icon", Node("Icon", spinner.transform, 640f, 480f).transform);
            Set(sale, "loadingRotateText", spinner);
            Set(sale, "weldanoAnimation", Node("Weldano", sale.transform, 200f, 300f).AddComponent<Braredex.SWF.AnimationPlayer>());
            Set(sale, "paywallSaleButtonGray", SaleButton<PaywallSaleButton>("GrayButton", sale));
            Set(sale, "paywallSaleButtonYellow", SaleButton<PaywallSaleButtonYellow>("YellowButton", sale));

            Set(manager, "callAlertModal", call);
            Set(manager, "exitAlert", exit);
            Set(manager, "salesAlert", sale);

            Set(gui.AddComponent<BackButton>(), "levelGui", gui.GetComponentInChildren<LevelGUI>(true));
            var map = (GameObject)Field(gui.GetComponent<GUIStateSwitcher>(), "map").GetValue(gui.GetComponent<GUIStateSwitcher>());
            Set(map.AddComponent<AppServerTestRequest>(), "testAppServButtonResponser", Node("TestAppServerButton", map.transform, 1180f, 60f).AddComponent<ButtonResponser>());
        }

        // A modal: an inactive object with its own inactive fader (a Button with no rect, so taps pass it; `click` presses it).
        static T Modal<T>(string name, Transform parent) where T : MonoBehaviour
        {
            var go = Node(name, parent, 0f, 0f);
            go.SetActive(false);
            var fader = new GameObject(name + "Fader");
            fader.transform.parent = parent;
            fader.SetActive(false);
            fader.AddComponent<Button>();
            var modal = go.AddComponent<T>();
            Set(modal, "fader", fader);
            return modal;
        }

        static T Gate<T>(string name, Transform parent) where T : ParentConfirmGUI
        {
            var gate = Modal<T>(name, parent);
            Set(gate, "closeParentButton", Button<AnimatedRoundButton>("Close", gate, 1180f, 660f));
            Set(gate, "taskText", Label("Task", gate, 640f, 560f));
            var numbers = new List<Button>();
            for (int i = 1; i <= 5; i++)
            {
                var go = Node("Number" + i, gate.transform, 640f, 600f - 80f * i);
                go.AddComponent<NumberedComponent>();
                go.AddComponent<PointerComponent>();
                numbers.Add(go.AddComponent<Button>());
            }
            Set(gate, "buttonsWithNumbers", numbers);
            return gate;
        }

        static T SaleButton<T>(string name, MonoBehaviour modal) where T : PaywallSaleButton
        {
            var go = Node(name, modal.transform, 640f, 200f);
            var button = go.AddComponent<T>();
            button.settings = new PaywallButtonSettings(PaywallButtonType.SubYear, "subscription1year");
            button.buttonResponser = go.AddComponent<ButtonResponser>();
            foreach (var field in new[] { "description", "price", "salePrice", "dicountText", "trialLabel" })
                typeof(PaywallButtonBase).GetField(field).SetValue(button, Node(field, go.transform, 640f, 200f).AddComponent<Text>().gameObject);
            button.dicountContainer = Node("DiscountContainer", go.transform, 640f, 260f);
            button.redLineOnSale = Node("RedLine", go.transform, 640f, 200f);
            button.loading = Node("Loading", go.transform, 640f, 200f);
            if (button is PaywallSaleButtonYellow)
            {
                foreach (var side in new[] { "wide", "right", "left" })
                    Set(button, side, Node(char.ToUpper(side[0]) + side.Substring(1), go.transform, 640f, 200f).AddComponent<ButtonResponser>());
                Set(button, "commonPurchaseText", Node("CommonPurchaseText", go.transform, 640f, 150f).AddComponent<Text>().gameObject);
            }
            return button;
        }

        static T Button<T>(string name, Component owner, float x, float y) where T : AnimatedButton
        {
            var go = Node(name, owner.transform, x, y);
            go.AddComponent<Button>();
            return go.AddComponent<T>();
        }

        static LocalizedText Label(string name, Component owner, float x, float y)
        {
            var go = Node(name, owner.transform, x, y);
            go.AddComponent<Text>();
            return go.AddComponent<LocalizedText>();
        }

        static GameObject Node(string name, Transform parent, float x, float y)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.parent = parent;
            go.transform.position = new Vector3(x, y, 0f);
            return go;
        }

        // Sets an inspector field (private ones of base classes too), as a saved scene does.
        static void Set(object target, string field, object value)
        {
            Field(target, field).SetValue(target, value);
        }

        static FieldInfo Field(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
