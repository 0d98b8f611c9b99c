/*
 * Drives a three-layer scroll between the main page and two side panels. Move sends the panels,
 * planets and background layers one way with the same position and speed curves but each with its
 * own speed. It then records the state and runs a callback that sets the main button's label and
 * rotation and shows or hides the side panels. The main button goes from the main page to
 * settings, and from settings or the secure panel back to the main page. The download button opens
 * the secure panel, whose success also calls ShowWeldanoPage.
 */
using Velnezo.StandAloneGames.GUI.Secure;
using Velnezo.StandAloneGames.GUI.Settigns;
using Braredex.BaseLib;
using System;
using UnityEngine;

namespace Velnezo.StandAloneGames.GUI.Scroll
{
    public class ScrollPanelsController : MonoBehaviour
    {
        [SerializeField] private AnimatedButtonWithPlayer mainControlButton;
        
        [SerializeField] private WeldanoDownloadPanel weldanoDownloadPanel;
        [SerializeField] private SecurePanel securePanel;
        [SerializeField] private SettingsPanel settingsPanel;
        
        [SerializeField] private ScrollingPanel scrollingPanels;
        [SerializeField] private ScrollingPanel scrollingPlanets;
        [SerializeField] private ScrollingPanel scrollingBack;
        
        /// <summary>
        /// Any curves set in the inspector are replaced in Awake by the keyframe tables below.
        /// </summary>
        [SerializeField] private AnimationCurve positionCurve;
        [SerializeField] private AnimationCurve speedCurve;
        
        private PanelStates currentState;
       
        /// <summary>
        /// Position rises past the end to 1.1 at 0.55, dips to 0.95 at 0.8 and settles at 1, giving
        /// an overshoot and bounce.
        /// </summary>
        private readonly Keyframe[] positionFrames = new[]
        {
            new Keyframe(0, 0),
            new Keyframe(0.55f, 1.1f),
            new Keyframe(0.8f, 0.95f),
            new Keyframe(1, 1f)
        };
        
        /// <summary>
        /// Speed falls from 1 to 0.4 at the middle, with a slope of -1.38 there, and to 0.2 at the
        /// end.
        /// </summary>
        private readonly Keyframe[] speedFrames = new[]
        {
            new Keyframe(0, 1),
            new Keyframe(0.5f, 0.4f, -1.38f, -1.38f),
            new Keyframe(1, 0.2f)
        };
        
        
        private readonly ScrollData[] scrollDatas = new ScrollData[3];

        private void Awake()
        {
            weldanoDownloadPanel.WeldanoDownloadButtonClicked += OnDownloadWeldanoButtonClicked;
            mainControlButton.SetOnClick(OnMainControllButtonClicked);
            mainControlButton.SetSortingOrder(1);

            // Each layer gets its own speed (2.0, 2.05, 1.8); all three share the unlock value
            // 0.85.
            scrollDatas[0] = new ScrollData(2.0f, 0.85f, scrollingPanels);
            scrollDatas[1] = new ScrollData(2.05f, 0.85f, scrollingPlanets);
            scrollDatas[2] = new ScrollData(1.8f, 0.85f, scrollingBack);
            
            positionCurve = new AnimationCurve(positionFrames);
            speedCurve = new AnimationCurve(speedFrames);
        }

        private void OnDestroy()
        {
            weldanoDownloadPanel.WeldanoDownloadButtonClicked -= OnDownloadWeldanoButtonClicked;
        }

        public void Move(PanelStates state, Action onStartMove = null)
        {
            // While any layer is locked the whole call is dropped: no layer moves, currentState
            // keeps its value and onStartMove does not run.
            if (scrollingPanels.Locked || scrollingPlanets.Locked || scrollingBack.Locked)
                return;

            foreach (var scrollData in scrollDatas)
                scrollData.Panel.Move(GetDirection(state), positionCurve, speedCurve, scrollData.PanelSpeed, scrollData.PanelValueToUnlock);

            currentState = state;

            // Runs only once all three layers have been given the move.
            onStartMove.InvokeSelf();
        }

        private void OnDownloadWeldanoButtonClicked()
        {
            Move(PanelStates.Secure, OnMoveToSecure);
        }

        /// <summary>
        /// Any other state value does nothing here.
        /// </summary>
        private void OnMainControllButtonClicked(GameObject sender, EventArgs args)
        {
            switch (currentState)
            {
                case PanelStates.WeldanoPage:
                    Move(PanelStates.Settings, OnMoveToSettings);
                    break;
                
                case PanelStates.Settings:
                    Move(PanelStates.WeldanoPage, OnMoveToWeldano);
                    break;
                
                case PanelStates.Secure:
                    Move(PanelStates.WeldanoPage, OnMoveToWeldano);
                    break;
            }
        }

        private void OnMoveToWeldano()
        {
            mainControlButton.ChangeState("Options");
            mainControlButton.ChangeDirection(RotationComponent.RotationDirections.Right);
            securePanel.Hide();
            settingsPanel.Hide();
        }

        private void OnMoveToSettings()
        {
            mainControlButton.ChangeState("arrow left");
            mainControlButton.ChangeDirection(RotationComponent.RotationDirections.Left);
            settingsPanel.Show(new Velnezo.StandAloneGames.GUI.Settigns.SettingsData());
        }

        private void OnMoveToSecure()
        {
            mainControlButton.ChangeState("arrow right");
            mainControlButton.ChangeDirection(RotationComponent.RotationDirections.Left);
            // Either outcome scrolls back to the main page; only success also calls
            // ShowWeldanoPage on the download panel.
            securePanel.Show(new SecureData()
            {
                OnSuccessAction = () =>
                {
                    Move(PanelStates.WeldanoPage, OnMoveToWeldano);
                    weldanoDownloadPanel.ShowWeldanoPage();
                },
                OnFailedAction = () =>
                {
                    Move(PanelStates.WeldanoPage, OnMoveToWeldano);
                }
            });
        }

        /// <summary>
        /// For example, Secure gives Right and Settings gives Left; WeldanoPage and any other value
        /// give Center.
        /// </summary>
        private ScrollingPanel.MovingDirections GetDirection(PanelStates state)
        {
            switch (state)
            {
                case PanelStates.WeldanoPage:
                    return ScrollingPanel.MovingDirections.Center;
                case PanelStates.Secure:
                    return ScrollingPanel.MovingDirections.Right;
                case PanelStates.Settings:
                    return ScrollingPanel.MovingDirections.Left;
            }

            return ScrollingPanel.MovingDirections.Center;
        }

        /// <summary>
        /// One layer's move settings, as passed to ScrollingPanel.Move.
        /// </summary>
        public class ScrollData
        {
            public float PanelSpeed;
            public float PanelValueToUnlock;
            public ScrollingPanel Panel;
            
            public ScrollData(float speed, float valueToUnlock, ScrollingPanel panel)
            {
                PanelSpeed = speed;
                PanelValueToUnlock = valueToUnlock;
                Panel = panel;
            }
        }
    }
}
