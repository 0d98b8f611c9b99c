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

            var root = Ui(null, "PaywallABC", 640f, 360f);
            PaywallLabel(root, "Title", 640f, 620f);
            var sort = root.AddComponent<ABTestButtonsSort>();
            sort.grayButtons = new[] { PaywallButton<PaywallMapButton>(root, "GrayMonth", PaywallButtonType.SubMonth, 505f), PaywallButton<PaywallMapButton>(root, "GrayYear", PaywallButtonType.SubYear, 775f) };
            sort.yellowButtons = new[] { PaywallButton<PaywallMapButtonYellow>(root, "YellowMonth", PaywallButtonType.SubMonth, 460f), PaywallButton<PaywallMapButtonYellow>(root, "YellowYear", PaywallButtonType.SubYear, 820f) };
            Ui(root, "Close", 1180f, 660f).AddComponent<ButtonResponser>().gameObject.AddComponent<ClosePaywall>();
            Ui(root, "Restore", 640f, 80f).AddComponent<ButtonResponser>().gameObject.AddComponent<RestoreButton>();
        }

        // A paywall button: TextMesh texts, the state objects PaywallButtonBase switches, and (yellow) the wide/right/left responsers.
        static GameObject PaywallButton<T>(GameObject root, string name, PaywallButtonType type, float x) where T : PaywallButtonBase
        {
            var go = Ui(root, name, x, 285f);
            go.SetActive(false);
            var button = go.AddComponent<T>();
            button.settings = new PaywallButtonSettings(type, null);
            button.autoInit = true;
            button.buttonResponser = go.AddComponent<ButtonResponser>();
            button.description = PaywallMeshText(go, "Description");
            button.price = PaywallMeshText(go, "Price");
            button.salePrice = PaywallMeshText(go, "SalePrice");
            button.dicountContainer = Ui(go, "DiscountContainer", x, 330f);
            button.dicountText = PaywallMeshText(button.dicountContainer, "DiscountText");
            button.redLineOnSale = Ui(go, "RedLine", x, 285f);
            button.loading = Ui(go, "Loading", x, 285f);
            button.trialLabel = PaywallMeshText(go, "TrialLabel");
            if (button is PaywallMapButtonYellow)
            {
                foreach (var side in new[] { "wide", "right", "left" })
                    Wire(button, side, Ui(go, char.ToUpper(side[0]) + side.Substring(1), x, 285f).AddComponent<ButtonResponser>());
                Wire(button, "commonPurchaseText", PaywallMeshText(go, "CommonPurchaseText"));
            }
            return go;
        }

        static GameObject PaywallMeshText(GameObject parent, string name)
        {
            var go = Ui(parent, name, parent.transform.position.x, parent.transform.position.y);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<TextMesh>();
            return go;
        }

        /// <summary>The GUI scene's parts of this area: the modals the GUI's ModalManager still lacks, the back key, and the test button that opens PaywallABC.</summary>
        static void GuiPaywall(GameObject gui)
        {
            var manager = gui.GetComponentInChildren<ModalManager>(true);
            var modals = manager.gameObject;
            Wire(manager, "parentConfirmCalculateModal", PaywallGate(modals));

            var call = PaywallModal<CallAlert>(modals, "CallAlert");
            Wire(call, "callAlertText", Ui(call.gameObject, "Text", 640f, 480f).AddComponent<Text>());
            Wire(call, "callAlertTextTablet", Ui(call.gameObject, "TextTablet", 640f, 480f).AddComponent<Text>());
            Wire(call, "phoneInformationObj", Ui(call.gameObject, "Phone", 640f, 400f));
            var tablet = Ui(call.gameObject, "Tablet", 640f, 400f);
            Wire(call, "tabletInformationObj", tablet);
            Wire(call, "phoneNumberText", Ui(tablet, "Number", 640f, 400f).AddComponent<Text>());
            Wire(call, "okButton", UiButton<AnimatedRoundButton>(call.gameObject, "Ok", 540f, 200f));
            Wire(call, "okButtonTextContainer", PaywallLabel(call.gameObject, "OkText", 540f, 200f));
            Wire(call, "closeButton", UiButton<AnimatedRoundButton>(call.gameObject, "Close", 1180f, 660f));

            var exit = PaywallModal<ExitAlert>(modals, "ExitAlert");
            Wire(exit, "yesButton", UiButton<AnimatedRoundButton>(exit.gameObject, "Yes", 540f, 200f));
            Wire(exit, "noButton", UiButton<AnimatedRoundButton>(exit.gameObject, "No", 740f, 200f));
            Wire(exit, "cancelButton", UiButton<AnimatedRoundButton>(exit.gameObject, "Cancel", 1180f, 660f));

            var sale = PaywallModal<SalesAlert>(modals, "SalesAlert");
            Wire(sale, "closeButton", UiButton<AnimatedRoundButton>(sale.gameObject, "Close", 1180f, 660f));
            PaywallLabel(sale.gameObject, "Caption", 640f, 620f);
            Wire(sale, "timer", Ui(sale.gameObject, "Timer", 640f, 560f).AddComponent<Text>());
            Wire(sale, "startText", Ui(sale.gameObject, "StartText", 640f, 480f).AddComponent<Text>());
            var finish = Ui(sale.gameObject, "FinishText", 640f, 480f);
            finish.SetActive(false);
            Wire(sale, "finishText", finish.AddComponent<Text>());
            var spinner = Ui(sale.gameObject, "Loading", 640f, 480f).AddComponent<LoadingRotate>();
            Wire(spinner, "icon", Ui(spinner.gameObject, "Icon", 640f, 480f).transform);
            Wire(sale, "loadingRotateText", spinner);
            Wire(sale, "weldanoAnimation", Ui(sale.gameObject, "Weldano", 200f, 300f).AddComponent<Braredex.SWF.AnimationPlayer>());
            Wire(sale, "paywallSaleButtonGray", PaywallSaleButton<PaywallSaleButton>(sale, "GrayButton"));
            Wire(sale, "paywallSaleButtonYellow", PaywallSaleButton<PaywallSaleButtonYellow>(sale, "YellowButton"));

            Wire(manager, "callAlertModal", call);
            Wire(manager, "exitAlert", exit);
            Wire(manager, "salesAlert", sale);

            Wire(gui.AddComponent<BackButton>(), "levelGui", gui.GetComponentInChildren<LevelGUI>(true));
            var map = gui.transform.Find("MapGUI").gameObject;
            Wire(map.AddComponent<AppServerTestRequest>(), "testAppServButtonResponser", Ui(map, "TestAppServerButton", 1180f, 60f).AddComponent<ButtonResponser>());
        }

        static T PaywallModal<T>(GameObject modals, string name) where T : MonoBehaviour
        {
            GameObject fader;
            var modal = MapModal(modals, name, out fader).AddComponent<T>();
            Wire(modal, "fader", fader);
            return modal;
        }

        static ParentConfirmCalculateGUI PaywallGate(GameObject modals)
        {
            var gate = PaywallModal<ParentConfirmCalculateGUI>(modals, "ParentGateCalculate");
            Wire(gate, "closeParentButton", UiButton<AnimatedRoundButton>(gate.gameObject, "Close", 1180f, 660f));
            Wire(gate, "taskText", PaywallLabel(gate.gameObject, "Task", 640f, 560f));
            var numbers = new List<Button>();
            for (int i = 1; i <= 5; i++)
            {
                var go = Ui(gate.gameObject, "Number" + i, 640f, 600f - 80f * i);
                go.AddComponent<NumberedComponent>();
                numbers.Add(go.AddComponent<Button>());
            }
            Wire(gate, "buttonsWithNumbers", numbers);
            return gate;
        }

        // A sale button as the inspector leaves it: the yearly placement, UI texts, and (yellow) the wide/right/left responsers.
        static T PaywallSaleButton<T>(SalesAlert modal, string name) where T : PaywallSaleButton
        {
            var go = Ui(modal.gameObject, name, 640f, 200f);
            var button = go.AddComponent<T>();
            button.settings = new PaywallButtonSettings(PaywallButtonType.SubYear, "subscription1year");
            button.buttonResponser = go.AddComponent<ButtonResponser>();
            foreach (var field in new[] { "description", "price", "salePrice", "dicountText", "trialLabel" })
                Wire(button, field, Ui(go, field, 640f, 200f).AddComponent<Text>().gameObject);
            button.dicountContainer = Ui(go, "DiscountContainer", 640f, 260f);
            button.redLineOnSale = Ui(go, "RedLine", 640f, 200f);
            button.loading = Ui(go, "Loading", 640f, 200f);
            if (button is PaywallSaleButtonYellow)
            {
                foreach (var side in new[] { "wide", "right", "left" })
                    Wire(button, side, Ui(go, char.ToUpper(side[0]) + side.Substring(1), 640f, 200f).AddComponent<ButtonResponser>());
                Wire(button, "commonPurchaseText", Ui(go, "CommonPurchaseText", 640f, 150f).AddComponent<Text>().gameObject);
            }
            return button;
        }

        static LocalizedText PaywallLabel(GameObject parent, string name, float x, float y)
        {
            var go = Ui(parent, name, x, y);
            go.AddComponent<Text>();
            return go.AddComponent<LocalizedText>();
        }
    }
}
