// The host's paywall parts: scene "PaywallABC" (the native paywall: gray and yellow month/year buttons that the A/B test sorts, close and restore),
// and what this area adds to the GUI scene (with the GUI scene's helpers of Scenes.Map.cs): the "solve the sum" parent gate, the call, exit
// and sale modals, BackButton and the map's test button (AppServerTestRequest) that opens PaywallABC. ButtonResponser objects answer
// `click PATH`; the modals' AnimatedButtons answer `tap X Y` too: every close/cancel 1180 660, alerts' ok/yes 540 200, exit's no 740 200;
// the sum gate's numbers stand in one column at x 640, y 520 (1) to 200 (5), so its shuffle of their x keeps each in place.
using System.Collections.Generic;
using Braredex.Localization;
using UnityEngine;
using UnityEngine.UI;
using Weldano.View.ParentConfirm;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterPaywall()
        {
            EngineHost.RegisterScene("PaywallABC", BuildPaywallABC);
        }

        static void BuildPaywallABC()
        {
            MainCamera();

            var root = MapUi(null, "PaywallABC", 640f, 360f);
            PaywallLabel(root, "Title", 640f, 620f);
            var sort = root.AddComponent<ABTestButtonsSort>();
            sort.grayButtons = new[] { PaywallButton<PaywallMapButton>(root, "GrayMonth", PaywallButtonType.SubMonth, 505f), PaywallButton<PaywallMapButton>(root, "GrayYear", PaywallButtonType.SubYear, 775f) };
            sort.yellowButtons = new[] { PaywallButton<PaywallMapButtonYellow>(root, "YellowMonth", PaywallButtonType.SubMonth, 460f), PaywallButton<PaywallMapButtonYellow>(root, "YellowYear", PaywallButtonType.SubYear, 820f) };
            MapUi(root, "Close", 1180f, 660f).AddComponent<ButtonResponser>().gameObject.AddComponent<ClosePaywall>();
            MapUi(root, "Restore", 640f, 80f).AddComponent<ButtonResponser>().gameObject.AddComponent<RestoreButton>();
        }

        // A paywall button: TextMesh texts, the state objects PaywallButtonBase switches, and (yellow) the wide/right/left responsers.
        static GameObject PaywallButton<T>(GameObject root, string name, PaywallButtonType type, float x) where T : PaywallButtonBase
        {
            var go = MapUi(root, name, x, 285f);
            go.SetActive(false);
            var button = go.AddComponent<T>();
            button.settings = new PaywallButtonSettings(type, null);
            button.autoInit = true;
            button.buttonResponser = go.AddComponent<ButtonResponser>();
            button.description = PaywallMeshText(go, "Description");
            button.price = PaywallMeshText(go, "Price");
            button.salePrice = PaywallMeshText(go, "SalePrice");
            button.dicountContainer = MapUi(go, "DiscountContainer", x, 330f);
            button.dicountText = PaywallMeshText(button.dicountContainer, "DiscountText");
            button.redLineOnSale = MapUi(go, "RedLine", x, 285f);
            button.loading = MapUi(go, "Loading", x, 285f);
            button.trialLabel = PaywallMeshText(go, "TrialLabel");
            if (button is PaywallMapButtonYellow)
            {
                foreach (var side in new[] { "wide", "right", "left" })
                    MapWire(button, side, MapUi(go, char.ToUpper(side[0]) + side.Substring(1), x, 285f).AddComponent<ButtonResponser>());
                MapWire(button, "commonPurchaseText", PaywallMeshText(go, "CommonPurchaseText"));
            }
            return go;
        }

        static GameObject PaywallMeshText(GameObject parent, string name)
        {
            var go = MapUi(parent, name, parent.transform.position.x, parent.transform.position.y);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<TextMesh>();
            return go;
        }

        /// <summary>The GUI scene's parts of this area: the modals the GUI's ModalManager still lacks, the back key, and the test button that opens PaywallABC.</summary>
        static void GuiPaywall(GameObject gui)
        {
            var manager = gui.GetComponentInChildren<ModalManager>(true);
            var modals = manager.gameObject;
            MapWire(manager, "parentConfirmCalculateModal", PaywallGate(modals));

            var call = PaywallModal<CallAlert>(modals, "CallAlert");
            MapWire(call, "callAlertText", MapUi(call.gameObject, "Text", 640f, 480f).AddComponent<Text>());
            MapWire(call, "callAlertTextTablet", MapUi(call.gameObject, "TextTablet", 640f, 480f).AddComponent<Text>());
            MapWire(call, "phoneInformationObj", MapUi(call.gameObject, "Phone", 640f, 400f));
            var tablet = MapUi(call.gameObject, "Tablet", 640f, 400f);
            MapWire(call, "tabletInformationObj", tablet);
            MapWire(call, "phoneNumberText", MapUi(tablet, "Number", 640f, 400f).AddComponent<Text>());
            MapWire(call, "okButton", MapButton<AnimatedRoundButton>(call.gameObject, "Ok", 540f, 200f));
            MapWire(call, "okButtonTextContainer", PaywallLabel(call.gameObject, "OkText", 540f, 200f));
            MapWire(call, "closeButton", MapButton<AnimatedRoundButton>(call.gameObject, "Close", 1180f, 660f));

            var exit = PaywallModal<ExitAlert>(modals, "ExitAlert");
            MapWire(exit, "yesButton", MapButton<AnimatedRoundButton>(exit.gameObject, "Yes", 540f, 200f));
            MapWire(exit, "noButton", MapButton<AnimatedRoundButton>(exit.gameObject, "No", 740f, 200f));
            MapWire(exit, "cancelButton", MapButton<AnimatedRoundButton>(exit.gameObject, "Cancel", 1180f, 660f));

            var sale = PaywallModal<SalesAlert>(modals, "SalesAlert");
            MapWire(sale, "closeButton", MapButton<AnimatedRoundButton>(sale.gameObject, "Close", 1180f, 660f));
            PaywallLabel(sale.gameObject, "Caption", 640f, 620f);
            MapWire(sale, "timer", MapUi(sale.gameObject, "Timer", 640f, 560f).AddComponent<Text>());
            MapWire(sale, "startText", MapUi(sale.gameObject, "StartText", 640f, 480f).AddComponent<Text>());
            var finish = MapUi(sale.gameObject, "FinishText", 640f, 480f);
            finish.SetActive(false);
            MapWire(sale, "finishText", finish.AddComponent<Text>());
            var spinner = MapUi(sale.gameObject, "Loading", 640f, 480f).AddComponent<LoadingRotate>();
            MapWire(spinner, "icon", MapUi(spinner.gameObject, "Icon", 640f, 480f).transform);
            MapWire(sale, "loadingRotateText", spinner);
            MapWire(sale, "weldanoAnimation", MapUi(sale.gameObject, "Weldano", 200f, 300f).AddComponent<Braredex.SWF.AnimationPlayer>());
            MapWire(sale, "paywallSaleButtonGray", PaywallSaleButton<PaywallSaleButton>(sale, "GrayButton"));
            MapWire(sale, "paywallSaleButtonYellow", PaywallSaleButton<PaywallSaleButtonYellow>(sale, "YellowButton"));

            MapWire(manager, "callAlertModal", call);
            MapWire(manager, "exitAlert", exit);
            MapWire(manager, "salesAlert", sale);

            MapWire(gui.AddComponent<BackButton>(), "levelGui", gui.GetComponentInChildren<LevelGUI>(true));
            var map = gui.transform.Find("MapGUI").gameObject;
            MapWire(map.AddComponent<AppServerTestRequest>(), "testAppServButtonResponser", MapUi(map, "TestAppServerButton", 1180f, 60f).AddComponent<ButtonResponser>());
        }

        static T PaywallModal<T>(GameObject modals, string name) where T : MonoBehaviour
        {
            GameObject fader;
            var modal = MapModal(modals, name, out fader).AddComponent<T>();
            MapWire(modal, "fader", fader);
            return modal;
        }

        static ParentConfirmCalculateGUI PaywallGate(GameObject modals)
        {
            var gate = PaywallModal<ParentConfirmCalculateGUI>(modals, "ParentGateCalculate");
            MapWire(gate, "closeParentButton", MapButton<AnimatedRoundButton>(gate.gameObject, "Close", 1180f, 660f));
            MapWire(gate, "taskText", PaywallLabel(gate.gameObject, "Task", 640f, 560f));
            var numbers = new List<Button>();
            for (int i = 1; i <= 5; i++)
            {
                var go = MapUi(gate.gameObject, "Number" + i, 640f, 600f - 80f * i);
                go.AddComponent<NumberedComponent>();
                numbers.Add(go.AddComponent<Button>());
            }
            MapWire(gate, "buttonsWithNumbers", numbers);
            return gate;
        }

        // A sale button as the inspector leaves it: the yearly placement, UI texts, and (yellow) the wide/right/left responsers.
        static T PaywallSaleButton<T>(SalesAlert modal, string name) where T : PaywallSaleButton
        {
            var go = MapUi(modal.gameObject, name, 640f, 200f);
            var button = go.AddComponent<T>();
            button.settings = new PaywallButtonSettings(PaywallButtonType.SubYear, "subscription1year");
            button.buttonResponser = go.AddComponent<ButtonResponser>();
            foreach (var field in new[] { "description", "price", "salePrice", "dicountText", "trialLabel" })
                MapWire(button, field, MapUi(go, field, 640f, 200f).AddComponent<Text>().gameObject);
            button.dicountContainer = MapUi(go, "DiscountContainer", 640f, 260f);
            button.redLineOnSale = MapUi(go, "RedLine", 640f, 200f);
            button.loading = MapUi(go, "Loading", 640f, 200f);
            if (button is PaywallSaleButtonYellow)
            {
                foreach (var side in new[] { "wide", "right", "left" })
                    MapWire(button, side, MapUi(go, char.ToUpper(side[0]) + side.Substring(1), 640f, 200f).AddComponent<ButtonResponser>());
                MapWire(button, "commonPurchaseText", MapUi(go, "CommonPurchaseText", 640f, 150f).AddComponent<Text>().gameObject);
            }
            return button;
        }

        static LocalizedText PaywallLabel(GameObject parent, string name, float x, float y)
        {
            var go = MapUi(parent, name, x, y);
            go.AddComponent<Text>();
            return go.AddComponent<LocalizedText>();
        }
    }
}
