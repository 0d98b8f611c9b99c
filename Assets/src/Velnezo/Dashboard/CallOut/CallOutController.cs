/*
 * Created on first use of Instance, it reads the stored count and then listens for level starts,
 * so starts posted before that first use are not counted. Each start adds one and Clear sets zero,
 * both through SetCount, which saves the value and raises LevelCountChanged with it.
 */
using System;
using UnityEngine;

namespace Velnezo.Dashboard.CallOut
{
    /// <summary>
    /// Counts the levels started since the parent last opened the dashboard; the count is kept in PlayerPrefs.
    /// </summary>
    public class CallOutController
    {
        private const string LEVEL_COUNT_KEY = "callOutLevelCount";

        private static CallOutController instance;

        public static CallOutController Instance
        {
            get { return instance ?? (instance = new CallOutController()); }
        }

        public event Action<int> LevelCountChanged;

        public int LevelStartedCount { get; private set; }

        private CallOutController()
        {
            LevelStartedCount = PlayerPrefs.GetInt(LEVEL_COUNT_KEY, 0);
            NotificationCenter.Instance.AddObserver(this, OnLevelStarted, NotificationName.ON_LEVEL_STARTED);
        }

        private void OnLevelStarted(Notification notification)
        {
            SetCount(LevelStartedCount + 1);
        }

        public void Clear()
        {
            SetCount(0);
        }

        /// <summary>
        /// Property, PlayerPrefs and listeners always get the same value, in that order.
        /// </summary>
        private void SetCount(int count)
        {
            LevelStartedCount = count;
            PlayerPrefs.SetInt(LEVEL_COUNT_KEY, count);
            LevelCountChanged.InvokeSelf(count);
        }
    }
}
