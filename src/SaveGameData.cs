/*
 * Holds one player's saved progress records and settings, and works out unlock and completion
 * state from them. Story records live in flat 28-slot arrays indexed by difficulty times seven
 * plus level. Arcade records live in four-slot arrays indexed by difficulty, and -1 marks an empty
 * slot. The record update and set methods return without change while
 * MIRIZOSaveGameEngine.SavesAndCheevosLocked is set, and the endless streak methods also skip
 * daily, seeded and replay runs. Unlock, clear and tutorial properties are recomputed from the
 * stored times and flags on each read. Numeric settings pass through clamping properties, and the
 * _FromPercent helpers map a 0 to 1 slider value onto those ranges and report whether the value
 * changed.
 */
namespace Bleed_II
{
public class SaveGameData
{
/// <summary>
/// MergeWith can set this to true but never clears it.
/// </summary>
public bool CanSkipCredits;
public bool IsVSyncEnabled;
public bool IsFullScreen = true;
/// <summary>
/// Zero or less means no stored preference, and Windowed_PreferredWidth then falls back to half the
/// display width. The setter stores values already clamped to at least 320.
/// </summary>
private int windowed_preferredWidth = -1;
private int windowed_preferredHeight = -1;
public int MinutesPlayed;
/// <summary>
/// Each arcade array has one slot per difficulty index 0 to 3, and -1 marks no record. Time slots
/// keep the lowest positive time and score slots keep the highest score (see the
/// ArcadeRecords_Update methods).
/// </summary>
public int[] ArcadeRecords_NewGame_Time = new int[] { -1, -1, -1, -1 };
public int[] ArcadeRecords_NewGame_Score = new int[] { -1, -1, -1, -1 };
public int[] ArcadeRecords_Freestyle_Time = new int[] { -1, -1, -1, -1 };
public int[] ArcadeRecords_Freestyle_Score = new int[] { -1, -1, -1, -1 };
public int[] ArcadeRecords_Coop_NewGame_Time = new int[] { -1, -1, -1, -1 };
public int[] ArcadeRecords_Coop_NewGame_Score = new int[] { -1, -1, -1, -1 };
public int[] ArcadeRecords_Coop_Freestyle_Time = new int[] { -1, -1, -1, -1 };
public int[] ArcadeRecords_Coop_Freestyle_Score = new int[] { -1, -1, -1, -1 };
/// <summary>
/// Current streaks are signed: positive counts consecutive wins and negative counts consecutive
/// losses (see EndlessRecords_UpdateStreak). The code here only ever raises best streaks.
/// </summary>
public int EndlessRecords_CurrentStreak;
public int EndlessRecords_BestStreak;
public int EndlessRecords_Coop_CurrentStreak;
public int EndlessRecords_Coop_BestStreak;
/// <summary>
/// Each story array is a flat grid of 4 difficulties by 7 levels, accessed at difficulty * 7 +
/// level. For example, difficulty index 2, level 3 is slot 17. -1 marks a level with no record.
/// </summary>
public int[] __storyRecords_Time = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
public int[] __storyRecords_Coop_Time = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
public int[] __storyRecords_Score = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
public int[] __storyRecords_Coop_Score = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
public int[] __storyRecords_Rank = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
public int[] __storyRecords_Coop_Rank = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
/// <summary>
/// One flag per level index 0 to 6 for each character. The IsGameCleared_ properties need all seven
/// set, and this class only ever sets flags to true.
/// </summary>
public bool[] RivalLevelsCleared = new bool[7];
public bool[] ClawedGirlLevelsCleared = new bool[7];
public bool[] WhiteLevelsCleared = new bool[7];
public bool[] ValentineLevelsCleared = new bool[7];
public bool[] PluckyLevelsCleared = new bool[7];
public bool PrefersArcadeNewGame;
public PlayerDodgeType PreferredDodgeType;
/// <summary>
/// PreferredWeaponLoadout returns this same list instance, and its setter replaces the contents
/// rather than the list.
/// </summary>
private System.Collections.Generic.List<PlayerWeaponType> preferredWeaponLoadout = new System.Collections.Generic.List<PlayerWeaponType>();
/// <summary>
/// Loadout positions for each player, clamped to the loadout's range only at the moment they are
/// assigned.
/// </summary>
private int weaponLoadoutIndex;
private int weaponLoadoutIndex_playerTwo;
/// <summary>
/// Volumes are stored as whole steps from 0 to 10.
/// </summary>
private int musicVolume = 7;
private int sfxVolume = 10;
public bool IsDuckingEnabled = true;
public bool IsLowPassEnabled = true;
/// <summary>
/// Index 0 to 6 into the MouseSensitivity table; the default 4 maps to a multiplier of 1.25.
/// </summary>
private int cursorSensitivityIndex = 4;
private int cursorType = 1;
/// <summary>
/// Signed speed, kept within -5 to 5 by its setter.
/// </summary>
private int cursorRotationSpeed = -2;
private int cursorColour;
private int cursorScale = 2;
private int hudOffset = 1;
private int hudAlpha = 8;
public bool RecordReplays = true;
public bool ControllerRumble = true;
private int screenShakeMultiplier = 2;
public bool ScreenFlashingEnabled = true;
public bool ShowToolTips = true;
public bool ShowArcadeTimer;
public bool ManualFire;
public bool DPadQuickSwap;
public bool ReduceMotion;
public bool CameraPushEnabled = true;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_Taunt = Microsoft.Xna.Framework.Input.Keys.F;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_Jump = Microsoft.Xna.Framework.Input.Keys.Space;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_SlowTime = Microsoft.Xna.Framework.Input.Keys.LeftShift;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_SwitchPrevious = Microsoft.Xna.Framework.Input.Keys.Q;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_SwitchNext = Microsoft.Xna.Framework.Input.Keys.E;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_Up = Microsoft.Xna.Framework.Input.Keys.W;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_Down = Microsoft.Xna.Framework.Input.Keys.S;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_Left = Microsoft.Xna.Framework.Input.Keys.A;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_Right = Microsoft.Xna.Framework.Input.Keys.D;
public int Keys_Win_MouseSensitivity = 4;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_AltFire = Microsoft.Xna.Framework.Input.Keys.R;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_QuickSwap1 = Microsoft.Xna.Framework.Input.Keys.D1;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_QuickSwap2 = Microsoft.Xna.Framework.Input.Keys.D2;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_QuickSwap3 = Microsoft.Xna.Framework.Input.Keys.D3;
public Microsoft.Xna.Framework.Input.Keys Keys_Win_QuickSwap4 = Microsoft.Xna.Framework.Input.Keys.D4;
public MIRIZOInput_MouseButton Mouse_Button_Taunt = MIRIZOInput_MouseButton.None;
public MIRIZOInput_MouseButton Mouse_Button_Jump = MIRIZOInput_MouseButton.None;
public MIRIZOInput_MouseButton Mouse_Button_SlowTime = MIRIZOInput_MouseButton.RightButton;
public MIRIZOInput_MouseButton Mouse_Button_AltFire = MIRIZOInput_MouseButton.MiddleButton;
public MIRIZOInput_MouseButton Mouse_Button_Shoot;
public MIRIZOInput_Button GamePad_Button_SlowTime = MIRIZOInput_Button.LeftTrigger;
public MIRIZOInput_Button GamePad_Button_Jump = MIRIZOInput_Button.RightTrigger;
public MIRIZOInput_Button GamePad_Button_SwitchPrevious = MIRIZOInput_Button.LeftShoulder;
public MIRIZOInput_Button GamePad_Button_SwitchNext = MIRIZOInput_Button.X;
public MIRIZOInput_Button GamePad_Button_Taunt;
public MIRIZOInput_Button GamePad_Button_Shoot = MIRIZOInput_Button.None;
public MIRIZOInput_Button GamePad_Button_AltFire = MIRIZOInput_Button.RightShoulder;
/// <summary>
/// Folds another save into this one without losing progress from either side. Counters, scores and
/// ranks take the maximum, and times go through MergeRecordTime. Clear flags and CanSkipCredits are
/// ORed, so a true on either side survives. Settings are not touched.
/// </summary>
public void MergeWith(SaveGameData otherData)
{
// Taking the larger total rather than a sum means merging the same save twice gives the same
// result.
this.MinutesPlayed = System.Math.Max(this.MinutesPlayed, otherData.MinutesPlayed);
// MergeWith takes the larger value slot by slot. Because unset records are -1, a real value always
// wins over an empty slot. For times, the faster of two real times is kept instead; a time of 50
// or less is no real time (the level clear screen replaces it too, and a cheat code stores 1).
for (int i = 0; i < 28; i++)
{
this.__storyRecords_Rank[i] = System.Math.Max(this.__storyRecords_Rank[i], otherData.__storyRecords_Rank[i]);
this.__storyRecords_Score[i] = System.Math.Max(this.__storyRecords_Score[i], otherData.__storyRecords_Score[i]);
this.__storyRecords_Time[i] = MergeRecordTime(this.__storyRecords_Time[i], otherData.__storyRecords_Time[i]);
}
for (int difficulty = 0; difficulty < 4; difficulty++)
{
this.ArcadeRecords_NewGame_Score[difficulty] = System.Math.Max(this.ArcadeRecords_NewGame_Score[difficulty], otherData.ArcadeRecords_NewGame_Score[difficulty]);
this.ArcadeRecords_NewGame_Time[difficulty] = MergeRecordTime(this.ArcadeRecords_NewGame_Time[difficulty], otherData.ArcadeRecords_NewGame_Time[difficulty]);
this.ArcadeRecords_Freestyle_Score[difficulty] = System.Math.Max(this.ArcadeRecords_Freestyle_Score[difficulty], otherData.ArcadeRecords_Freestyle_Score[difficulty]);
this.ArcadeRecords_Freestyle_Time[difficulty] = MergeRecordTime(this.ArcadeRecords_Freestyle_Time[difficulty], otherData.ArcadeRecords_Freestyle_Time[difficulty]);
}
this.EndlessRecords_BestStreak = System.Math.Max(this.EndlessRecords_BestStreak, otherData.EndlessRecords_BestStreak);
// Current streaks also use Max, so a positive streak on either side beats a losing streak, and two
// losing streaks of -3 and -1 give -1.
this.EndlessRecords_CurrentStreak = System.Math.Max(this.EndlessRecords_CurrentStreak, otherData.EndlessRecords_CurrentStreak);
this.EndlessRecords_Coop_BestStreak = System.Math.Max(this.EndlessRecords_Coop_BestStreak, otherData.EndlessRecords_Coop_BestStreak);
this.EndlessRecords_Coop_CurrentStreak = System.Math.Max(this.EndlessRecords_Coop_CurrentStreak, otherData.EndlessRecords_Coop_CurrentStreak);
// Flags are only raised here, never lowered, so a level cleared in either save stays cleared.
for (int levelIndex = 0; levelIndex < 7; levelIndex++)
{
if (otherData.RivalLevelsCleared[levelIndex])
this.RivalLevelsCleared[levelIndex] = true;
if (otherData.ClawedGirlLevelsCleared[levelIndex])
this.ClawedGirlLevelsCleared[levelIndex] = true;
if (otherData.WhiteLevelsCleared[levelIndex])
this.WhiteLevelsCleared[levelIndex] = true;
if (otherData.ValentineLevelsCleared[levelIndex])
this.ValentineLevelsCleared[levelIndex] = true;
if (otherData.PluckyLevelsCleared[levelIndex])
this.PluckyLevelsCleared[levelIndex] = true;
}
if (otherData.CanSkipCredits)
{
this.CanSkipCredits = true;
}
}
/// <summary>
/// Traced cases: 2000 and 3000 give 2000; -1 and 3000 give 3000; 30 and 2000 give 2000; -1 and 40
/// give 40.
/// </summary>
private static int MergeRecordTime(int a, int b)
{
if (a <= 50 || b <= 50)
return (System.Math.Max(a, b));
return (System.Math.Min(a, b));
}
/// <summary>
/// Passes false for isCheatingOK, so story times of 1 to 9 do not count. A level qualifies with a
/// solo or coop time above 9 at Easy or any higher difficulty index.
/// </summary>
public bool IsRivalOnCouch
{
get
{
return (this.IsStoryModeCleared(DifficultyLevel.Easy, false));
}
}
/// <summary>
/// Depends only on all seven Plucky clear flags being set.
/// </summary>
public bool IsPluckyOnCouch
{
get
{
return (this.IsGameCleared_Plucky);
}
}
/// <summary>
/// True only when all seven flags are set; the all-false default array gives false.
/// </summary>
public bool IsGameCleared_Rival
{
get
{
for (int i = 0; i < 7; i++)
{
if (!this.RivalLevelsCleared[i])
{
return (false);
}
}
return (true);
}
}
public bool IsGameCleared_ClawedGirl
{
get
{
for (int i = 0; i < 7; i++)
{
if (!this.ClawedGirlLevelsCleared[i])
{
return (false);
}
}
return (true);
}
}
public bool IsGameCleared_White
{
get
{
for (int i = 0; i < 7; i++)
{
if (!this.WhiteLevelsCleared[i])
{
return (false);
}
}
return (true);
}
}
public bool IsGameCleared_Valentine
{
get
{
for (int i = 0; i < 7; i++)
{
if (!this.ValentineLevelsCleared[i])
{
return (false);
}
}
return (true);
}
}
public bool IsGameCleared_Plucky
{
get
{
for (int i = 0; i < 7; i++)
{
if (!this.PluckyLevelsCleared[i])
{
return (false);
}
}
return (true);
}
}
/// <summary>
/// These unlock properties pass true for isCheatingOK, so story times from 1 to 9 count. Any
/// positive arcade time at the given difficulty or a higher index also counts.
/// </summary>
public bool UnlockedMutators
{
get
{
return (this.IsGameCleared(DifficultyLevel.Easy, true));
}
}
public bool UnlockedCharacter_Rival
{
get
{
return (this.IsGameCleared(DifficultyLevel.Easy, true));
}
}
public bool UnlockedCharacter_ClawedGirl
{
get
{
return (this.IsGameCleared(DifficultyLevel.Easy, true));
}
}
public bool UnlockedCharacter_White
{
get
{
return (this.IsGameCleared(DifficultyLevel.Normal, true));
}
}
public bool UnlockedCharacter_Valentine
{
get
{
return (this.IsGameCleared(DifficultyLevel.Hard, true));
}
}
public bool UnlockedCharacter_Plucky
{
get
{
return (this.IsGameCleared(DifficultyLevel.VeryHard, true));
}
}
public bool UnlockedWeapon_RocketLauncher
{
get
{
return (this.IsGameCleared(DifficultyLevel.Easy, true));
}
}
public bool UnlockedWeapon_LaserRifle
{
get
{
return (this.IsGameCleared(DifficultyLevel.Normal, true));
}
}
public bool UnlockedWeapon_Chainsaw
{
get
{
return (this.IsGameCleared(DifficultyLevel.Hard, true));
}
}
public bool UnlockedWeapon_White
{
get
{
return (this.IsGameCleared(DifficultyLevel.VeryHard, true));
}
}
public bool UnlockedDash_Kick
{
get
{
return (this.IsGameCleared(DifficultyLevel.Normal, true));
}
}
public bool UnlockedDash_Teleport
{
get
{
return (this.IsGameCleared(DifficultyLevel.Hard, true));
}
}
public bool UnlockedDash_Blast
{
get
{
return (this.IsGameCleared(DifficultyLevel.VeryHard, true));
}
}
/// <summary>
/// MaxClearedLevel is -1 only when level 0 has no positive solo or coop time on any difficulty and
/// no arcade time exists, so tutorials show only then.
/// </summary>
public bool ShowTutorials_Level1
{
get
{
return (this.MaxClearedLevel < 0);
}
}
/// <summary>
/// MaxClearedLevel returns 5 or 6 once levels 0 to 5 all have a positive time, or once any arcade
/// time exists. Until then it is below 5, and these tutorials keep showing.
/// </summary>
public bool ShowTutorials_Level6
{
get
{
return (this.MaxClearedLevel < 5);
}
}
/// <summary>
/// Counts the leading run of cleared levels rather than finding the highest cleared one. It returns
/// the index just before the first level with no positive solo or coop story time on any
/// difficulty. For example, with levels 0, 1 and 2 cleared and level 3 not, it returns 2 even if
/// level 5 is cleared. Any positive arcade time at any difficulty short-circuits to 6, the last
/// level index.
/// </summary>
public int MaxClearedLevel
{
get
{
for (int difficulty = 0; difficulty < 4; difficulty++)
{
if (this.ArcadeRecords_NewGame_Time[difficulty] > 0)
return (6);
if (this.ArcadeRecords_Coop_NewGame_Time[difficulty] > 0)
return (6);
if (this.ArcadeRecords_Freestyle_Time[difficulty] > 0)
return (6);
if (this.ArcadeRecords_Coop_Freestyle_Time[difficulty] > 0)
return (6);
}
for (int levelIndex = 0; levelIndex < 7; levelIndex++)
{
bool clearedLevel = false;
for (int difficulty = 0; difficulty < 4; difficulty++)
{
if (this.GetStoryRecord_Time((DifficultyLevel)difficulty, levelIndex, false) > 0 ||
this.GetStoryRecord_Time((DifficultyLevel)difficulty, levelIndex, true) > 0)
{
clearedLevel = true;
break;
}
}
if (!clearedLevel)
{
// When level 0 is uncleared, this gives -1.
return (levelIndex - 1);
}
}
return (6);
}
}
/// <summary>
/// All seven levels must pass. A level passes if its solo or coop time exceeds minTimeForClear at
/// the requested difficulty or any higher index, so a clear on a harder difficulty also satisfies
/// easier checks. For example, requesting index 1 checks indices 3, 2 and 1 in that order.
/// </summary>
public bool IsStoryModeCleared(DifficultyLevel _difficultyLevel, bool isCheatingOK)
{
// Times of 1 to 9 are rejected unless isCheatingOK is true. With it, any positive time counts,
// while -1 (no record) never does.
int minTimeForClear = 9;
if (isCheatingOK)
{
minTimeForClear = 0;
}
for (int levelIndex = 0; levelIndex < 7; levelIndex++)
{
bool clearedLevel = false;
for (int difficulty = 3; difficulty >= (int)_difficultyLevel; difficulty--)
{
if (this.GetStoryRecord_Time((DifficultyLevel)difficulty, levelIndex, false) > minTimeForClear ||
this.GetStoryRecord_Time((DifficultyLevel)difficulty, levelIndex, true) > minTimeForClear)
{
clearedLevel = true;
break;
}
}
if (!clearedLevel)
{
return (false);
}
}
return (true);
}
/// <summary>
/// Arcade times at the requested difficulty or a higher index return true first and ignore
/// isCheatingOK, since they only need to be positive. Otherwise, story clears are tried at each
/// difficulty from the requested index upward.
/// </summary>
public bool IsGameCleared(DifficultyLevel difficultyLevel, bool isCheatingOK)
{
for (int difficulty = (int)difficultyLevel; difficulty < 4; difficulty++)
{
if (this.ArcadeRecords_NewGame_Time[difficulty] > 0)
return (true);
if (this.ArcadeRecords_Coop_NewGame_Time[difficulty] > 0)
return (true);
if (this.ArcadeRecords_Freestyle_Time[difficulty] > 0)
return (true);
if (this.ArcadeRecords_Coop_Freestyle_Time[difficulty] > 0)
return (true);
}
for (int difficulty = (int)difficultyLevel; difficulty < 4; difficulty++)
{
if (this.IsStoryModeCleared((DifficultyLevel)difficulty, isCheatingOK))
{
return (true);
}
}
return (false);
}
/// <summary>
/// Unlike IsStoryModeCleared, this checks only the exact difficulty asked for, so a level cleared
/// only on a harder difficulty fails here. It uses the same threshold of 9, or 0 when isCheatingOK
/// is true.
/// </summary>
public bool IsStoryModeCleared_ShittyConsoleVersion(DifficultyLevel _difficultyLevel, bool isCheatingOK)
{
int minTimeForClear = 9;
if (isCheatingOK)
{
minTimeForClear = 0;
}
for (int levelIndex = 0; levelIndex < 7; levelIndex++)
{
if (this.GetStoryRecord_Time(_difficultyLevel, levelIndex, false) > minTimeForClear ||
this.GetStoryRecord_Time(_difficultyLevel, levelIndex, true) > minTimeForClear)
{
continue;
}
return (false);
}
return (true);
}
/// <summary>
/// When nothing positive is stored, reads fall back to half the current display width, then clamp
/// between 320 and the display width. For a 1920-wide display, an unset value gives 960. The
/// display mode is read on each access, so the result follows the current monitor.
/// </summary>
public int Windowed_PreferredWidth
{
get
{
int intendedWidth = this.windowed_preferredWidth;
if (intendedWidth <= 0)
intendedWidth = (Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width / 2);
return ((int)Microsoft.Xna.Framework.MathHelper.Clamp(
(float)intendedWidth,
320f,
Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width));
}
// The setter clamps against the display at the time of setting, and the getter clamps again
// against the display at the time of reading.
set
{
this.windowed_preferredWidth = (int)Microsoft.Xna.Framework.MathHelper.Clamp(
(float)value,
320f,
Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width);
}
}
/// <summary>
/// Works like the width, with a floor of 180; on a 1080-tall display an unset value gives 540.
/// </summary>
public int Windowed_PreferredHeight
{
get
{
int intendedHeight = this.windowed_preferredHeight;
if (intendedHeight <= 0)
intendedHeight = (Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height / 2);
return ((int)Microsoft.Xna.Framework.MathHelper.Clamp(
(float)(intendedHeight),
180f,
Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height));
}
set
{
this.windowed_preferredHeight = (int)Microsoft.Xna.Framework.MathHelper.Clamp(
(float)value,
180f,
Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height);
}
}
/// <summary>
/// For the current mode (coop or solo), clears only a positive winning streak; a negative losing
/// streak is left unchanged. It has the same guards as EndlessRecords_UpdateStreak: locked saves,
/// daily runs, seeded runs and replays do nothing.
/// </summary>
public void EndlessRecords_ResetStreak()
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
if (Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsDailyRun ||
Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsSeededRun ||
MIRIZOReplayEngine.IsWatchingReplay)
{
return;
}
if (Game1.IsCoop && this.EndlessRecords_Coop_CurrentStreak > 0)
{
this.EndlessRecords_Coop_CurrentStreak = 0;
}
else if (!Game1.IsCoop && this.EndlessRecords_CurrentStreak > 0)
{
this.EndlessRecords_CurrentStreak = 0;
}
}
/// <summary>
/// Keeps a signed streak. A win after losses restarts from 0 before counting up, so -2 becomes 1. A
/// loss after wins restarts from 0 before counting down, so 3 becomes -1. Only wins can raise the
/// best streak.
/// </summary>
public void EndlessRecords_UpdateStreak(bool wonGame)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
if (Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsDailyRun ||
Bleed_II.EndlessMode.MIRIZOEndlessModeEngine.IsSeededRun ||
MIRIZOReplayEngine.IsWatchingReplay)
{
return;
}
if (wonGame)
{
if (Game1.IsCoop)
{
if (this.EndlessRecords_Coop_CurrentStreak < 0)
this.EndlessRecords_Coop_CurrentStreak = 0;
this.EndlessRecords_Coop_CurrentStreak++;
if (this.EndlessRecords_Coop_CurrentStreak > this.EndlessRecords_Coop_BestStreak)
this.EndlessRecords_Coop_BestStreak = this.EndlessRecords_Coop_CurrentStreak;
}
else
{
if (this.EndlessRecords_CurrentStreak < 0)
this.EndlessRecords_CurrentStreak = 0;
this.EndlessRecords_CurrentStreak++;
if (this.EndlessRecords_CurrentStreak > this.EndlessRecords_BestStreak)
this.EndlessRecords_BestStreak = this.EndlessRecords_CurrentStreak;
}
return;
}
else
{
if (Game1.IsCoop)
{
if (this.EndlessRecords_Coop_CurrentStreak > 0)
this.EndlessRecords_Coop_CurrentStreak = 0;
this.EndlessRecords_Coop_CurrentStreak--;
}
else
{
if (this.EndlessRecords_CurrentStreak > 0)
this.EndlessRecords_CurrentStreak = 0;
this.EndlessRecords_CurrentStreak--;
}
}
}
/// <summary>
/// Keeps the highest score per difficulty for the current arcade mode, and any mode other than
/// ArcadeNewGame writes the Freestyle arrays. Scores of zero or less are ignored. Since empty slots
/// hold -1, the first positive score replaces them.
/// </summary>
public void ArcadeRecords_UpdateScore(int score)
{
if (score <= 0)
return;
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
if (GameState_Playing.GameMode == GameMode.ArcadeNewGame)
{
if (Game1.IsCoop)
{
// The slot index is the current difficulty cast to int, so it must lie within 0 to 3.
if (this.ArcadeRecords_Coop_NewGame_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] < score)
this.ArcadeRecords_Coop_NewGame_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] = score;
}
else
{
if (this.ArcadeRecords_NewGame_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] < score)
this.ArcadeRecords_NewGame_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] = score;
}
}
else
{
if (Game1.IsCoop)
{
if (this.ArcadeRecords_Coop_Freestyle_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] < score)
this.ArcadeRecords_Coop_Freestyle_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] = score;
}
else
{
if (this.ArcadeRecords_Freestyle_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] < score)
this.ArcadeRecords_Freestyle_Score[(int)MIRIZODifficultyEngine.CurrentDifficulty] = score;
}
}
}
/// <summary>
/// Keeps the fastest time. An empty (-1) or otherwise non-positive slot takes the new time, and a
/// filled slot takes it only when the new time is lower. For example, a stored 90000 and a new
/// 85000 store 85000, while a new 95000 is ignored.
/// </summary>
public void ArcadeRecords_UpdateTimes(int time)
{
if (time <= 0)
return;
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
if (GameState_Playing.GameMode == GameMode.ArcadeNewGame)
{
if (Game1.IsCoop)
{
if (this.ArcadeRecords_Coop_NewGame_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] <= 0 ||
this.ArcadeRecords_Coop_NewGame_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] > time)
this.ArcadeRecords_Coop_NewGame_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] = time;
}
else
{
if (this.ArcadeRecords_NewGame_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] <= 0 ||
this.ArcadeRecords_NewGame_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] > time)
this.ArcadeRecords_NewGame_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] = time;
}
}
else
{
if (Game1.IsCoop)
{
if (this.ArcadeRecords_Coop_Freestyle_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] <= 0 ||
this.ArcadeRecords_Coop_Freestyle_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] > time)
this.ArcadeRecords_Coop_Freestyle_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] = time;
}
else
{
if (this.ArcadeRecords_Freestyle_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] <= 0 ||
this.ArcadeRecords_Freestyle_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] > time)
this.ArcadeRecords_Freestyle_Time[(int)MIRIZODifficultyEngine.CurrentDifficulty] = time;
}
}
}
/// <summary>
/// Returns ArcadeFreeStyle whenever PrefersArcadeNewGame is false.
/// </summary>
public GameMode PrefferedArcadeMode
{
get
{
if (this.PrefersArcadeNewGame)
return (GameMode.ArcadeNewGame);
return (GameMode.ArcadeFreeStyle);
}
}
/// <summary>
/// There is no range check: levelNumber must be 0 to 6 and difficulty 0 to 3. An out-of-range level
/// lands in another difficulty's slot; for example, difficulty 0, level 7 reads difficulty 1, level
/// 0.
/// </summary>
public int GetStoryRecord_Time(
DifficultyLevel difficultyLevel,
int levelNumber,
bool coop
)
{
if (coop)
{
return (this.__storyRecords_Coop_Time[(int)difficultyLevel * 7 + levelNumber]);
}
return (this.__storyRecords_Time[(int)difficultyLevel * 7 + levelNumber]);
}
/// <summary>
/// Overwrites the slot directly and makes no best-time comparison of its own, unlike
/// ArcadeRecords_UpdateTimes. It does nothing while saves are locked.
/// </summary>
public void SetStoryRecord_Time(
int timeInMilliseconds,
DifficultyLevel difficultyLevel,
int levelNumber,
bool coop
)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
if (coop)
{
this.__storyRecords_Coop_Time[(int)difficultyLevel * 7 + levelNumber] = timeInMilliseconds;
}
else
{
this.__storyRecords_Time[(int)difficultyLevel * 7 + levelNumber] = timeInMilliseconds;
}
}
public int GetStoryRecord_Score(
DifficultyLevel difficultyLevel,
int levelNumber,
bool coop
)
{
if (coop)
{
return (this.__storyRecords_Coop_Score[(int)difficultyLevel * 7 + levelNumber]);
}
return (this.__storyRecords_Score[(int)difficultyLevel * 7 + levelNumber]);
}
/// <summary>
/// Also overwrites without comparing, using the same difficulty * 7 + level slot.
/// </summary>
public void SetStoryRecord_Score(
int score,
DifficultyLevel difficultyLevel,
int levelNumber,
bool coop
)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
if (coop)
{
this.__storyRecords_Coop_Score[(int)difficultyLevel * 7 + levelNumber] = score;
}
else
{
this.__storyRecords_Score[(int)difficultyLevel * 7 + levelNumber] = score;
}
}
public int GetStoryRecord_Rank(
DifficultyLevel difficultyLevel,
int levelNumber,
bool coop
)
{
if (coop)
{
return (this.__storyRecords_Coop_Rank[(int)difficultyLevel * 7 + levelNumber]);
}
return (this.__storyRecords_Rank[(int)difficultyLevel * 7 + levelNumber]);
}
/// <summary>
/// Uses the same overwrite rule and slot layout as the time and score setters.
/// </summary>
public void SetStoryRecord_Rank(
int rank,
DifficultyLevel difficultyLevel,
int levelNumber,
bool coop
)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
if (coop)
{
this.__storyRecords_Coop_Rank[(int)difficultyLevel * 7 + levelNumber] = rank;
}
else
{
this.__storyRecords_Rank[(int)difficultyLevel * 7 + levelNumber] = rank;
}
}
/// <summary>
/// Raises one clear flag and does nothing while saves are locked. A levelNumber outside 0 to 6
/// throws IndexOutOfRangeException.
/// </summary>
public void SetRivalLevelClear(int levelNumber)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
this.RivalLevelsCleared[levelNumber] = true;
}
public void SetClawedGirlLevelClear(int levelNumber)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
this.ClawedGirlLevelsCleared[levelNumber] = true;
}
public void SetWhiteLevelClear(int levelNumber)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
this.WhiteLevelsCleared[levelNumber] = true;
}
public void SetValentineLevelClear(int levelNumber)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
this.ValentineLevelsCleared[levelNumber] = true;
}
public void SetPluckyLevelClear(int levelNumber)
{
if (MIRIZOSaveGameEngine.SavesAndCheevosLocked)
return;
this.PluckyLevelsCleared[levelNumber] = true;
}
/// <summary>
/// The getter returns the live list, so a caller's changes to it alter the saved loadout. The
/// setter copies the given items into that list, and null or an empty list leaves a single
/// KatanaPistols entry.
/// </summary>
public System.Collections.Generic.List<PlayerWeaponType> PreferredWeaponLoadout
{
get
{
return this.preferredWeaponLoadout;
}
set
{
this.preferredWeaponLoadout.Clear();
if (value == null || value.Count <= 0)
{
this.preferredWeaponLoadout.Add(PlayerWeaponType.KatanaPistols);
}
else
{
this.preferredWeaponLoadout.AddRange(value);
}
}
}
/// <summary>
/// Clamped to 0 through Count - 1 only when assigned; replacing the loadout afterwards does not
/// re-clamp it.
/// </summary>
public int WeaponLoadoutIndex
{
get
{
return this.weaponLoadoutIndex;
}
set
{
this.weaponLoadoutIndex = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, (float)(this.PreferredWeaponLoadout.Count - 1));
}
}
public int WeaponLoadoutIndex_PlayerTwo
{
get
{
return this.weaponLoadoutIndex_playerTwo;
}
set
{
this.weaponLoadoutIndex_playerTwo = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, (float)(this.PreferredWeaponLoadout.Count - 1));
}
}
/// <summary>
/// Each assignment clamps to 0 to 10 and calls MIRIZOAudioEngine.Alert_VolumeChanged, even when the
/// value is unchanged.
/// </summary>
public int MusicVolume
{
get
{
return this.musicVolume;
}
set
{
this.musicVolume = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 10f);
MIRIZOAudioEngine.Alert_VolumeChanged();
}
}
/// <summary>
/// Clamps the slider fraction to 0 to 1, scales it to 0 to 10 and rounds with Math.Round's default
/// round-half-to-even. So 0.25 gives 2.5 and stores 2. Returns true only if the step changed,
/// though the setter's audio alert fires either way.
/// </summary>
public bool SetMusicVolume_FromPercent(float percent)
{
int prev = this.MusicVolume;
this.MusicVolume =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
10f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.MusicVolume);
}
public int SFXVolume
{
get
{
return this.sfxVolume;
}
set
{
this.sfxVolume = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 10f);
MIRIZOAudioEngine.Alert_VolumeChanged();
}
}
/// <summary>
/// Uses the same mapping and return rule as SetMusicVolume_FromPercent; 0.5 gives 5.
/// </summary>
public bool SetSFXVolume_FromPercent(float percent)
{
int prev = this.SFXVolume;
this.SFXVolume =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
10f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.SFXVolume);
}
public int CursorSensitivityIndex
{
get
{
return this.cursorSensitivityIndex;
}
set
{
this.cursorSensitivityIndex = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 6f);
}
}
/// <summary>
/// Writes the field directly, skipping the property setter; the rounded lerp already stays within 0
/// to 6. For example, 0.5 gives index 3, a multiplier of 1.0.
/// </summary>
public bool SetMouseSensitivityIndex_FromPercent(float percent)
{
int prev = this.cursorSensitivityIndex;
this.cursorSensitivityIndex =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
6f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.cursorSensitivityIndex);
}
/// <summary>
/// Translates the index into a multiplier. Indices 5 and 6 both give 1.4, and any value outside 0
/// to 6 falls back to 1.25, the same as index 4.
/// </summary>
public float MouseSensitivity
{
get
{
switch (this.cursorSensitivityIndex)
{
case 0: return (0.5f);
case 1: return (0.65f);
case 2: return (0.8f);
case 3: return (1.0f);
case 4: return (1.25f);
case 5: return (1.4f);
case 6: return (1.4f);
default: return (1.25f);
}
}
}
public int CursorType
{
get
{
return this.cursorType;
}
set
{
this.cursorType = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 5f);
}
}
/// <summary>
/// 0.5 maps to 2.5, which rounds half to even and stores 2.
/// </summary>
public bool SetCursorType_FromPercent(float percent)
{
int prev = this.CursorType;
this.CursorType =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
5f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.CursorType);
}
public int CursorRotationSpeed
{
get
{
return (this.cursorRotationSpeed);
}
set
{
this.cursorRotationSpeed = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, -5f, 5f);
}
}
/// <summary>
/// The range starts at -5, so 0.5 gives 0. 0.25 gives -2.5, which rounds half to even and stores
/// -2, the default.
/// </summary>
public bool SetCursorRotSpeed_FromPercent(float percent)
{
int prev = this.CursorRotationSpeed;
this.CursorRotationSpeed =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
-5f,
5f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.CursorRotationSpeed);
}
public int CursorColour
{
get
{
return (this.cursorColour);
}
set
{
this.cursorColour = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 20f);
}
}
/// <summary>
/// 0.5 gives 10, the midpoint of the 0 to 20 range.
/// </summary>
public bool SetCursorColour_FromPercent(float percent)
{
int prev = this.CursorColour;
this.CursorColour =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
20f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.CursorColour);
}
public int CursorScale
{
get
{
return (this.cursorScale);
}
set
{
this.cursorScale = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 4f);
}
}
/// <summary>
/// Maps onto the 0 to 4 range; 0.5 gives 2, the default.
/// </summary>
public bool SetCursorScale_FromPercent(float percent)
{
int prev = this.CursorScale;
this.CursorScale =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
4f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.CursorScale);
}
/// <summary>
/// On console builds, reads return 2 whatever was stored, while the setter still stores a clamped
/// value.
/// </summary>
public int HUDOffset
{
get
{
if (Game1.IsConsoleVersion)
{
return (2);
}
return (this.hudOffset);
}
set
{
this.hudOffset = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 4f);
}
}
/// <summary>
/// Reads both values through the getter, so on console builds prev and the result are both 2. It
/// then returns false even though the stored value changed.
/// </summary>
public bool SetHUDOffset_FromPercent(float percent)
{
int prev = this.HUDOffset;
this.HUDOffset =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
4f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.HUDOffset);
}
public int HUDAlpha
{
get
{
return (this.hudAlpha);
}
set
{
this.hudAlpha = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 10f);
}
}
/// <summary>
/// Uses the same 0 to 10 mapping as the volume sliders.
/// </summary>
public bool SetHUDAlpha_FromPercent(float percent)
{
int prev = this.HUDAlpha;
this.HUDAlpha =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
10f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.HUDAlpha);
}
public int ScreenShakeMultiplier
{
get
{
return (this.screenShakeMultiplier);
}
set
{
this.screenShakeMultiplier = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 4f);
}
}
/// <summary>
/// Maps onto 0 to 4; 0.75 gives 3.
/// </summary>
public bool SetScreenShake_FromPercent(float percent)
{
int prev = this.ScreenShakeMultiplier;
this.ScreenShakeMultiplier =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
4f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.ScreenShakeMultiplier);
}
/// <summary>
/// Amount from 0 to 10; the default 0 gives a fully transparent GreyOverlayColour.
/// </summary>
private int greyOverlayAmount;
public int GreyOverlayAmount
{
get
{
return (this.greyOverlayAmount);
}
set
{
this.greyOverlayAmount = (int)Microsoft.Xna.Framework.MathHelper.Clamp((float)value, 0f, 10f);
}
}
/// <summary>
/// Maps onto 0 to 10 like the other sliders and returns whether the amount changed.
/// </summary>
public bool SetGreyOverlayAmount_FromPercent(float percent)
{
int prev = this.GreyOverlayAmount;
this.GreyOverlayAmount =
(int)System.Math.Round(Microsoft.Xna.Framework.MathHelper.Lerp(
0f,
10f,
Microsoft.Xna.Framework.MathHelper.Clamp(percent, 0f, 1f)));
return (prev != this.GreyOverlayAmount);
}
public Microsoft.Xna.Framework.Color GreyOverlayColour
{
get
{
// The overlay alpha scales the 0 to 10 amount to 0 to 255; for example, an amount of 5 gives 127
// after the int cast truncates 127.5.
return (new Microsoft.Xna.Framework.Color(144, 144, 144, (int)(255 * (this.greyOverlayAmount / 10f))));
}
}
}
}
