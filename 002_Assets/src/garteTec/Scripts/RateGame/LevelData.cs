/*
 * Tracks one player's level progress: aircraft handled, misses, the per-level caps, and per-game
 * counters that feed achievement checks. AddAircraft counts each aircraft and either advances the
 * level through AddLevel or pays out banked cash in batches, while AddMissed counts misses and
 * calls FailLevel once the cap is passed. After LevelAdd or LevelFail is set, AddAircraft does
 * nothing until Clear resets both flags. Coins go out through MainVars.giveItem and progress is
 * persisted through MainVars.saveVars.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelData
{
    public int CurrentLevel;
    public int TotalAircrafts;
    public int LevelAircrafts;
    public int CurrentAircrafts;
    public int CurrentMissed;
    public int MaxMissed;
    public int MaxAircraft;
    public int TotalNoMissed;
    public bool LevelAdd;
    public bool LevelFail;
    public bool FreeMissed;
    public int weatherState;
    public int weatherLights;
    public float weatherTime;
    public AchievementData[] achievementList;

    /// <summary>
    /// Countdown of aircraft left before banked cash is paid out; after construction it is 5, not
    /// 3, because DataReset ends in Clear.
    /// </summary>
    private int discardAircraft = 3;
    /// <summary>
    /// Sum of tValue since the last payout; it is truncated to int when paid.
    /// </summary>
    private float accumulatedCash;
    /// <summary>
    /// Per-game counters and flags read only by checkAchievements; Clear is the only method here
    /// that resets them.
    /// </summary>
    private int oneGameAircraft;
    private bool oneGameMissed;
    private bool oneGameDelay;
    private int oneGameLevel;
    private bool speedUp;

    public LevelData()
    {
        CurrentLevel = 1;
        this.discardAircraft = 3;
        DataReset();
    }

    public virtual void DataReset()
    {
        this.CurrentLevel = 1;
        this.TotalAircrafts = 0;
        this.LevelAircrafts = 0;
        this.CurrentAircrafts = 0;
        this.CurrentMissed = 0;
        // Caps for the current level, e.g. level 1 gives 3 aircraft and 6 misses, level 9 gives 27
        // aircraft and a miss cap floored at 1.
        this.MaxAircraft = this.CurrentLevel * 3;
        this.MaxMissed = 7 - this.CurrentLevel;
        if (this.MaxMissed < 1)
        {
            this.MaxMissed = 1;
        }
        this.weatherState = 0;
        this.weatherLights = 0;
        this.weatherTime = 0;
        this.Clear();
    }

    /// <summary>
    /// Adopts achList only when no list is held yet and MainVars has its own list; entries whose
    /// androidID matches a completed MainVars id are marked completed in the passed array itself.
    /// </summary>
    public virtual void Clear(AchievementData[] achList)
    {
        if (this.achievementList == null && MainVars.AchievementList != null && achList != null)
        {
            this.achievementList = achList;
            for (int i = 0; i < MainVars.AchievementList.Length; i = i + 1)
            {
                if (MainVars.AchievementList[i].completed)
                {
                    for (int j = 0; j < this.achievementList.Length; j = j + 1)
                    {
                        string id = this.achievementList[j].androidID;
                        if (MainVars.AchievementList[i].id == id) {
                            this.achievementList[j].completed = true;
                            // Stops at the first matching androidID.
                            break;
                        }
                    }
                }
            }
        }
        this.Clear();
    }

    /// <summary>
    /// Recomputes caps and clears the per-game state and the LevelAdd/LevelFail flags;
    /// CurrentMissed, LevelAircrafts and the totals are kept.
    /// </summary>
    public virtual void Clear()
    {
        this.MaxAircraft = this.CurrentLevel * 3;
        this.MaxMissed = 7 - this.CurrentLevel;
        if (this.MaxMissed < 1)
        {
            this.MaxMissed = 1;
        }
        this.discardAircraft = 5;
        this.accumulatedCash = 0;
        this.CurrentAircrafts = 0;
        this.oneGameAircraft = 0;
        this.oneGameLevel = 0;
        this.oneGameMissed = false;
        this.oneGameDelay = false;
        this.LevelAdd = false;
        this.LevelFail = false;
        this.speedUp = false;
    }

    /// <summary>
    /// Only recomputes the caps; no counters or flags change.
    /// </summary>
    public virtual void Reset()
    {
        this.MaxAircraft = this.CurrentLevel * 3;
        this.MaxMissed = 7 - this.CurrentLevel;
        if (this.MaxMissed < 1)
        {
            this.MaxMissed = 1;
        }
    }

    public virtual void AddAircraft(float tValue, bool levelPass)
    {
        if ((!this.LevelAdd) && (!this.LevelFail))
        {
            this.TotalAircrafts++;
            // Stops the no-miss streak from growing past 100000.
            if (this.TotalNoMissed < 100000)
            {
                this.TotalNoMissed++;
            }
            this.CurrentAircrafts++;
            this.oneGameAircraft++;
            this.accumulatedCash = this.accumulatedCash + tValue;

			// E.g. at level 2 (cap 6) with LevelAircrafts 5, the next aircraft makes 6 and levels
			// up, but only if levelPass is true; otherwise it falls through and keeps counting.
			if (((this.LevelAircrafts + this.CurrentAircrafts) >= this.MaxAircraft) && (levelPass != false))
            {
				this.AddLevel();
            }
            else
            {
                // Every fifth aircraft without a level-up pays the banked cash, e.g. five aircraft
                // worth 12.5 each give 62 coins, and moves CurrentAircrafts into LevelAircrafts.
                this.discardAircraft--;
                if (this.discardAircraft <= 0)
                {
                    MainVars.giveItem("currency_coins", (int)this.accumulatedCash);
                    this.LevelAircrafts = this.LevelAircrafts + this.CurrentAircrafts;
                    this.discardAircraft = 5;
                    this.accumulatedCash = 0;
                    this.CurrentAircrafts = 0;
					this.saveVars();
                }
                // Achievements are checked here only on this branch; AddLevel runs its own check.
                this.checkAchievements();
            }
        }
    }

    public virtual void AddMissed()
    {
        // Misses at level 1 are ignored entirely, including the no-miss streak.
        if ((!this.LevelFail) && (this.CurrentLevel > 1))
        {
            this.CurrentMissed++;
            this.TotalNoMissed = 0;
            this.oneGameMissed = true;
            // The level fails on the miss that passes the cap, e.g. the sixth miss at level 2
            // where MaxMissed is 5; the count is then held at the cap.
            if (this.CurrentMissed > this.MaxMissed)
            {
                this.CurrentMissed = this.MaxMissed;
                this.FailLevel();
            }
			this.saveVars();
        }
    }

    /// <summary>
    /// Breaks the no-miss streak without counting a miss, at any level.
    /// </summary>
    public virtual void resetNoMissed()
    {
        this.TotalNoMissed = 0;
        this.oneGameMissed = true;
    }

    public virtual void setSpeedUp()
    {
        this.speedUp = true;
    }

    /// <summary>
    /// Once set, the flag stays until Clear and excludes achievement types 4 and 5.
    /// </summary>
    public virtual void setDelay()
    {
        if (!this.oneGameDelay)
        {
            this.oneGameDelay = true;
        }
    }

    /// <summary>
    /// Discards aircraft and cash not yet paid out; LevelFail then blocks both AddAircraft and
    /// AddMissed until Clear.
    /// </summary>
    public virtual void FailLevel()
    {
        this.CurrentAircrafts = 0;
        this.accumulatedCash = 0;
        this.LevelFail = true;
    }

    public virtual void SaveLevel()
    {
        // Clear runs first, so the flags and caps are reset before MainVars saves.
        this.Clear();
        MainVars.saveScore();
        MainVars.saveVars();
    }

    private void saveVars()
    {
        MainVars.saveVars();
    }

    private void AddLevel()
    {
        this.discardAircraft = 5;
        // At level 90 the level and oneGameLevel stay, but the bonus is still paid.
        if (this.CurrentLevel < 90)
        {
            this.CurrentLevel++;
            this.oneGameLevel++;
        }
        // A flat 300 bonus is added to the banked cash, e.g. 40.7 banked gives 340 coins.
        this.accumulatedCash = this.accumulatedCash + 300;
        MainVars.giveItem("currency_coins", (int)this.accumulatedCash);
        this.MaxAircraft = this.CurrentLevel * 3;
        this.MaxMissed = 7 - this.CurrentLevel;
        if (this.MaxMissed < 1)
        {
            this.MaxMissed = 1;
        }
        this.accumulatedCash = 0;
        this.LevelAircrafts = 0;
        this.CurrentAircrafts = 0;
        this.CurrentMissed = 0;
        // Blocks further AddAircraft calls until Clear.
        this.LevelAdd = true;
        // Runs after oneGameLevel is incremented, so type 6 sees the new level.
        this.checkAchievements();
		this.saveVars();
    }

    // Indica los logros completados por este nivel
    private void checkAchievements()
    {
        if (this.achievementList != null)
        {
            int aircraftID = -1;
            for (int i = 0; i < this.achievementList.Length; i = i + 1)
            {
                // Completed entries are skipped, so each one is reported or unlocked at most until
                // it completes.
                if (!this.achievementList[i].completed)
                {
                    float result = 0;
                    float dataResult = 0;
                    string id = this.achievementList[i].androidID;
                    int tdataType = this.achievementList[i].dataType;
                    // Type 0 reports percentage progress on total aircraft, while types 1 to 6
                    // unlock only when their threshold is reached; other types are ignored.
                    if (tdataType == 0)
                    {
                        dataResult = this.TotalAircrafts;
                        aircraftID = i;
                        // A maxValue of 0 counts as complete, which avoids dividing by zero.
                        if ((dataResult >= this.achievementList[i].maxValue) || (this.achievementList[i].maxValue == 0))
                        {
                            result = 100;
                        }
                        else
                        {
                            // E.g. 25 aircraft against a maxValue of 100 reports 25.
                            result = (dataResult * 100) / this.achievementList[i].maxValue;
                        }
                        if (result >= 100)
                        {
                            result = 100;
                        }
                        if (result == 100)
                        {
                            this.achievementList[i].completed = true;
                        }
                        MainVars.setAchievementValue(id, result);
                    }
                    else if (tdataType == 1)
                    {
                        // The threshold is on the streak of aircraft since the last miss.
                        if (this.TotalNoMissed >= this.achievementList[i].maxValue)
                        {
                            this.achievementList[i].completed = true;
                            MainVars.unlockAchievement(id);
                        }
                    }
                    else if (tdataType == 2)
                    {
                        if (this.oneGameAircraft >= this.achievementList[i].maxValue)
                        {
                            this.achievementList[i].completed = true;
                            MainVars.unlockAchievement(id);
                        }
                    }
                    else if (tdataType == 3)
                    {
                        // Types 3 to 5 use the same per-game aircraft count but also require that
                        // no speed-up (type 3), no delay (type 4) or neither (type 5) happened
                        // this game.
                        if (this.oneGameAircraft >= this.achievementList[i].maxValue && !this.speedUp)
                        {
                            this.achievementList[i].completed = true;
                            MainVars.unlockAchievement(id);
                        }
                    }
                    else if (tdataType == 4)
                    {
                        if (this.oneGameAircraft >= this.achievementList[i].maxValue && !this.oneGameDelay)
                        {
                            this.achievementList[i].completed = true;
                            MainVars.unlockAchievement(id);
                        }
                    }
                    else if (tdataType == 5)
                    {
                        if (this.oneGameAircraft >= this.achievementList[i].maxValue && !this.oneGameDelay && !this.speedUp)
                        {
                            this.achievementList[i].completed = true;
                            MainVars.unlockAchievement(id);
                        }
                    }
                    else if (tdataType == 6)
                    {
                        // Counts levels gained since the last Clear.
                        if (this.oneGameLevel >= this.achievementList[i].maxValue)
                        {
                            this.achievementList[i].completed = true;
                            MainVars.unlockAchievement(id);
                        }
                    }
                }
            }
        }
    }
}
