/*
 * Keeps a single current sale, saves it as JSON in PlayerPrefs under "currentSale", and announces
 * each change through currentSaleChanged. The constructor restores the saved sale and drops it if
 * it has ended or its placements are no longer offered. UpdateSaleData later picks the best
 * running sale from server data. While a sale runs, MonoTimer ticks publish the remaining time
 * through timerTick and move the sale to LastChance at its end. SaleCheck shows the matching modal
 * and advances the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class SaleController : ISaleController
{
    /// <summary>
    /// Static, so the reshow of an active sale's modal happens at most once per app session across
    /// all instances.
    /// </summary>
    private static bool sessionShow = false;
    private List<SalelInfo> salelInfos;
    private SalelInfo currentSale;
    private MonoTimer timer;
    private List<string> currentPlacementIds;

    public SaleController(List<string> fromServerPlaceIds)
    {
        timer = MonoTimer.Timer;
        currentSale = LoadSale();
        currentPlacementIds = fromServerPlaceIds;
        if (currentSale != null)
        {
            // A restored sale that is no longer in progress, or whose placements the server no
            // longer lists, is cleared and its saved copy deleted.
            if (!currentSale.IsInProgress || !ValidateSale(currentSale))
            {
                CurrentSale = null;
            }
            else if (currentSale.state == SaleState.Active || currentSale.state == SaleState.FirstInit)
            {
                TimerStartTick();
            }
        }
    }

    public static event Action<string> timerTick;

    public static event Action<SalelInfo> currentSaleChanged;

    /// <summary>
    /// Every assignment, even of the same object, raises currentSaleChanged and rewrites or deletes
    /// the saved JSON. SaleCheck relies on this to save its state changes.
    /// </summary>
    public SalelInfo CurrentSale
    {
        get { return currentSale; }
        private set
        {
            currentSale = value;
            if (currentSaleChanged != null)
            {
                currentSaleChanged(currentSale);
            }

            if (value == null)
            {
                PlayerPrefs.DeleteKey("currentSale");
                timer.onTick -= OnTimedEvent;
            }
            else
            {
                PlayerPrefs.SetString("currentSale", JsonConvert.SerializeObject(currentSale));
            }
        }
    }

    /// <summary>
    /// A sale is valid only when both its new and old placement ids appear in the server list.
    /// </summary>
    private bool ValidateSale(SalelInfo sale)
    {
        //validate sale here
        if (!currentPlacementIds.Contains(sale.newPlaceId) || !currentPlacementIds.Contains(sale.oldPlaceId))
        {
            return false;
        }

        return true;
    }

    private SalelInfo LoadSale()
    {
        if (PlayerPrefs.HasKey("currentSale"))
        {
            string saleString = PlayerPrefs.GetString("currentSale");

            if (string.IsNullOrEmpty(saleString))
            {
                return null;
            }
            Debug.Log(saleString);
            return JsonConvert.DeserializeObject<SalelInfo>(saleString);
        }

        return null;
    }

    public void UpdateSaleData(List<SalelInfo> salelInfos, List<string> fromServerPlaceIds)
    {
        this.salelInfos = new List<SalelInfo>();
        currentPlacementIds = fromServerPlaceIds;
        foreach (var salelInfo in salelInfos)
        {
            if (salelInfo.IsInProgress)
            {
                this.salelInfos.Add(salelInfo);
            }
        }

        FindValidSale();
    }

    /// <summary>
    /// Shows at most one modal per call and returns whether it did. FirstInit shows the sale modal
    /// if settings exist and becomes Active. Active shows it again only when needReshow is set and
    /// nothing was shown this session. LastChance shows the finish modal if a message exists and
    /// becomes Disabled.
    /// </summary>
    public bool SaleCheck()
    {
        if (CurrentSale == null)
        {
            return false;
        }

        bool result = false;
        switch (CurrentSale.state)
        {
            case SaleState.FirstInit:

                if (CurrentSale.modalSettings != null)
                {
                    ModalManager.Instance.ShowSaleModal(CurrentSale);
                    result = true;
                }

                CurrentSale.state = SaleState.Active;
                sessionShow = true;
                break;
            case SaleState.Active:
                if (!sessionShow)
                {
                    if (CurrentSale.modalSettings != null)
                    {
                        if (CurrentSale.modalSettings.needReshow)
                        {
                            ModalManager.Instance.ShowSaleModal(CurrentSale);
                            result = true;
                            sessionShow = true;
                        }
                    }
                }
                break;
            case SaleState.LastChance:
                if (CurrentSale.modalSettings != null && !string.IsNullOrEmpty(CurrentSale.modalSettings.finishSaleModalMessage))
                {
                    ModalManager.Instance.ShowSaleFinishModal(CurrentSale);
                    result = true;
                }

                CurrentSale.state = SaleState.Disabled;
                break;
        }

        CurrentSale = currentSale;
        return result;
    }

    private void TimerStartTick()
    {
        // Removing the handler first keeps it from being subscribed twice.
        timer.onTick -= OnTimedEvent;
        timer.onTick += OnTimedEvent;
    }

    private void OnTimedEvent()
    {
        if (CurrentSale == null)
        {
            return;
        }

        // Once the end timestamp is reached, the timer unsubscribes, publishes a zero span and
        // sets LastChance, which SaleCheck later turns into the finish modal. The new state is
        // saved only at the next CurrentSale assignment.
        if (CurrentSale.saleInterval.endTimestamp <= Utils.GetTimestamp())
        {
            timer.onTick -= OnTimedEvent;
            InvokeTick(new TimeSpan());
            currentSale.state = SaleState.LastChance;
            Debug.Log(currentSale.state);
            return;
        }

        InvokeTick(Utils.UnixTimeStampToDateTime(CurrentSale.saleInterval.endTimestamp) - Utils.UnixTimeStampToDateTimeNow());
    }

    private void InvokeTick(TimeSpan span)
    {
        string result;
        // For example, 1 day 2 h 5 min gives "1d 2h 5m", and anything under a day, such as 3 h 4
        // min 5 s, gives "03:04:05".
        if (span.Days > 0)
        {
            result = string.Format("{0}d {1}h {2}m", span.Days, span.Hours, span.Minutes);
        }
        else
        {
            result = string.Format("{0:hh\\:mm\\:ss}", span);
        }

        if (timerTick != null)
        {
            timerTick(result);
        }
    }

    private void FindValidSale()
    {
        // The highest salePriority wins and ties go to the higher id. If the winner is already the
        // current sale, only its display settings are refreshed so its state is kept; otherwise
        // the new sale starts in FirstInit with the timer running.
        var currentSale =
            salelInfos.Where(s => s.IsInProgress && ValidateSale(s))
                .OrderByDescending(s => s.salePriority)
                .ThenByDescending(s => s.id)
                .FirstOrDefault();
        if (currentSale == null)
        {
            CurrentSale = null;
            return;
        }
        else
        {
            if (CurrentSale != null && CurrentSale.id == currentSale.id)
            {
                this.currentSale.modalSettings = currentSale.modalSettings;
                this.currentSale.saleButton = currentSale.saleButton;
                this.currentSale.PaywallSettings = currentSale.PaywallSettings;
                CurrentSale = this.currentSale;
            }
            else
            {
                currentSale.state = SaleState.FirstInit;
                CurrentSale = currentSale;
                TimerStartTick();
            }
        }
        Debug.Log(CurrentSale.id);
    }
    /// <summary>
    /// Detaches from the timer and drops every timerTick subscriber. Because timerTick is static,
    /// this clears it for all instances.
    /// </summary>
    public void Clear()
    {
        timer.onTick -= OnTimedEvent;
        timer = null;
        timerTick = null;
    }
}
