/*
 * Manages clicker seeds and forwards currency transactions to DataManager. Seeds are pooled in
 * seedList and reused in turn. CollectSeed handles player taps, and automatic throws while the
 * auto-product bonus is active; CollectSeedFromCheeze handles throws by a character. Both advance
 * seedIndex, insert a new prefab instance when that slot's seed is still in flight, then reset and
 * throw it. Tick limits tap rate, drives auto production and sums the amounts of recent player
 * seeds. Tickets regenerate one per TicketCooldown seconds up to TicketMax through TicketSchedule,
 * and Skip applies a block of elapsed seconds in one step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class SeedManager : MonoBehaviour
{
    public static SeedManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<SeedManager>();
                _instance.Init();
            }
            return _instance;
        }
    }

    static SeedManager _instance;
    /// <summary>
    /// Shared across instances and keyed by sprite name; filled once with the "seed_" sprites from
    /// layout/obj_clicker.
    /// </summary>
    static Dictionary<string, Sprite> seedImage;

    public Unit totalPdAmount;

    /// <summary>
    /// Keeps only one TicketSchedule loop running; a second start while this is set exits at once.
    /// </summary>
    bool isRunningTicketCharge;

    float autoProductTimer;

    float touchDelay;
    int seedIndex;
    List<Seed> seedList;
    
    void Init()
    {
        seedList = new List<Seed>();
        seedIndex = 0;

        if (seedImage == null)
        {
            seedImage = new Dictionary<string, Sprite>();
            for (int i = 1; i <= 2; i++)
            {
                foreach (var sprite in Resources.LoadAll<Sprite>("layout/obj_clicker"))
                {
                    if (sprite.name.Contains("seed_") && !seedImage.ContainsKey(sprite.name))
                    {
                        seedImage.Add(sprite.name, sprite);
                    }
                }
            }
        }
    }

    void Start()
    {
        // Each start gives the ticket countdown a full cooldown.
        DataManager.instance.currency.ticketChargeTimer = Const.TicketCooldown;
        StartCoroutine(TicketSchedule());
    }

    IEnumerator TicketSchedule()
    {
        if (isRunningTicketCharge == true)
        {
            yield break;
        }
        isRunningTicketCharge = true;

        // The loop ends when tickets reach the maximum, so spending a ticket has to start it
        // again.
        while (DataManager.instance.currency.Ticket < Const.TicketMax)
        {
            yield return new WaitForSeconds(1.0f);
            // The countdown is in whole seconds; reaching 0 refills it and grants one ticket.
            DataManager.instance.currency.ticketChargeTimer--;
            
            if (DataManager.instance.currency.ticketChargeTimer <= 0)
            {
                DataManager.instance.currency.ticketChargeTimer = Const.TicketCooldown;
                RewardTicket(1);
            }
        }
        isRunningTicketCharge = false;
    }

    public void Tick()
    {
        touchDelay += Time.deltaTime;

        if (DataManager.instance.bonus.Get(Enums.Bonus.AUTO_PRODUCT).IsActive())
        {
            autoProductTimer += Time.deltaTime;
            // Auto production throws about ten seeds per second and skips the touchDelay check.
            if (autoProductTimer >= 0.1f)
            {
                autoProductTimer = 0;
                instance.CollectSeed(true);
            }
        }

        // Recomputed every tick from seeds still inside IsClicker's one-second window.
        totalPdAmount = Unit.zero;
        for (int i = 0; i < seedList.Count; i++)
        {
            if (seedList[i].IsClicker())
            {
                totalPdAmount += seedList[i].pdAmount;
            }
        }
    }

    public void Skip(float dt)
    {
        if(DataManager.instance.currency.Ticket<Const.TicketMax)
        {
            // If dt fits inside the remaining countdown, only the countdown shrinks; the fraction
            // of dt is dropped.
            if(DataManager.instance.currency.ticketChargeTimer>dt)
            {
                DataManager.instance.currency.ticketChargeTimer -= (int)dt;
            }
            else
            {
                // Example with a cooldown of 300, a timer of 100 and a dt of 750: elapsed is 650,
                // the count is 650 / 300 + 1 = 3 tickets (capped by the room left), and the timer
                // becomes 300 - 650 % 300 = 250.
                int elapsedDeltaT = (int)dt - DataManager.instance.currency.ticketChargeTimer;
                int remainTicketToMax = Const.TicketMax - DataManager.instance.currency.Ticket;
                int needTicketCountForDeltaT = Mathf.Min(remainTicketToMax, Mathf.FloorToInt(elapsedDeltaT / Const.TicketCooldown) + 1);

                DataManager.instance.currency.ticketChargeTimer = Const.TicketCooldown - elapsedDeltaT % Const.TicketCooldown;
                RewardTicket(needTicketCountForDeltaT);
                
                if (DataManager.instance.currency.Ticket >= Const.TicketMax)
                {
                    // Once at the cap the countdown shows a full cooldown again.
                    DataManager.instance.currency.ticketChargeTimer = Const.TicketCooldown;
                }
            }
        }
    }

    public void CollectSeed(bool isAuto = false)
    {
        if (!isAuto)
        {
            // Taps that come sooner than Const.TouchDelay after the last one are ignored;
            // automatic throws bypass this.
            if (touchDelay < Const.TouchDelay)
                return;

            Basket.instance.BasketAnimate();
            touchDelay = 0;

            DataManager.instance.quest.Get(Enums.Quest.PLAYER_PRODUCT).Doing();
        }

        if (seedList.Count > 0)
        {
            // Steps through the pool in turn: with 3 seeds and index 2, the next index is 0.
            seedIndex = (++seedIndex) % seedList.Count;
        }
        
        // If that slot's seed is still flying, a new instance is inserted at the index, pushing
        // the busy one forward, so the pool grows only when seeds overlap.
        if (seedList.Count == 0 || seedList[seedIndex].state != Seed.STATE.STAY)
        {
            GameObject newSeed = Instantiate(Resources.Load("SeedPrefab")) as GameObject;
            seedList.Insert(seedIndex, newSeed.GetComponent<Seed>());
        }

        seedList[seedIndex].SetParent(Basket.instance.seedGroup, false);
        seedList[seedIndex].Reset();
        seedList[seedIndex].Throw();
    }

    public void CollectSeedFromCheeze(Cheeze chz)
    {
        if (seedList.Count > 0)
        {
            seedIndex = (++seedIndex) % seedList.Count;
        }
        
        if (seedList.Count == 0 || seedList[seedIndex].state != Seed.STATE.STAY)
        {
            GameObject newSeed = Instantiate(Resources.Load("SeedPrefab")) as GameObject;
            seedList.Insert(seedIndex, newSeed.GetComponent<Seed>());
        }

        seedList[seedIndex].SetParent(Basket.instance.seedGroup, false);
        seedList[seedIndex].Reset();
        seedList[seedIndex].ThrowByCheeze(chz);
    }

    /// <summary>
    /// Returns false and leaves the balance untouched when it is short; the gem and coin versions
    /// work the same way.
    /// </summary>
    public bool ConsumeSeed(Unit amount)
    {
        if (DataManager.instance.currency.Seed < amount)
        {
            return false;
        }

        DataManager.instance.currency.RemoveSeed(amount);

        return true;
    }

    public void RewardSeed(Unit amount)
    {
        DataManager.instance.currency.AddSeed(amount);
    }

    public bool ConsumeGem(int amount)
    {
        if (DataManager.instance.currency.Gem < amount)
        {
            return false;
        }

        DataManager.instance.currency.RemoveGem(amount);
        return true;
    }

    public void RewardGem(int amount)
    {
        DataManager.instance.currency.AddGem(amount);
    }

    public bool ConsumeCoin(int amount)
    {
        if (DataManager.instance.currency.Coin < amount)
        {
            return false;
        }

        DataManager.instance.currency.RemoveCoin(amount);

        return true;
    }

    public void RewardCoin(int amount)
    {
        MasterAudio.PlaySoundAndForget("coin_get");
        
        DataManager.instance.currency.AddCoin(amount);
    }

    public bool ConsumeTicket()
    {
        if (DataManager.instance.currency.Ticket > 0)
        {
            DataManager.instance.currency.RemoveTicket(1);

            // Restarts regeneration after spending; if the loop is already running, the guard flag
            // makes this call return at once.
            StartCoroutine(TicketSchedule());
            return true;
        }

        return false;
    }

    public void RewardTicket(int amount)
    {
        DataManager.instance.currency.AddTicket(amount);
    }

    public string GetTicketTimer()
    {
        if (DataManager.instance.currency.Ticket < Const.TicketMax)
        {
            // The countdown shown as minutes and seconds, so 125 becomes "02:05".
            int sec = DataManager.instance.currency.ticketChargeTimer % 60;
            int min = DataManager.instance.currency.ticketChargeTimer / 60;
            return string.Format("{0:D2}:{1:D2}", min, sec);
        }

        else
        {
            return "MAX";
        }
    }

    public Sprite GetSeedImage(Cheeze chz = null)
    {
        if (chz != null)
        {
            // The seed sprite name is the character's name from its fifth character on: a name
            // ending in "012" after four leading characters maps to "seed_012". Missing sprites,
            // and calls without a character, fall back to "seed_000".
            string seedName = string.Format("seed_{0}", chz.name.Substring(4));
            if (seedImage.ContainsKey(seedName))
            {
                return seedImage[seedName];
            }
        }
        return seedImage["seed_000"];
    }
}
