/*
 * Maps the shared difficulty setting and the game's co-op and character flags onto gameplay
 * numbers: damage and heal constants, reflect accuracy thresholds, boss health and damage
 * multipliers, reflect colours and per-difficulty table lookups. Almost everything is static and
 * reads CurrentDifficulty when called, so a change to that field takes effect on the next call.
 * Several members check Game1 flags before the difficulty, and those flags override it. The
 * GetValue overloads for arrays pick one entry per difficulty, except when
 * MIRIZOCheatEngine.TooHard is set, which extrapolates past the last level.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Bleed_II
{
		public class MIRIZODifficultyEngine
		{
				private MIRIZODifficultyEngine ()
				{
						loadContent ();
				}

				/// <summary>
				/// Shared mutable setting read by all difficulty-dependent members below; nothing
				/// here caches it.
				/// </summary>
				public static DifficultyLevel CurrentDifficulty = DifficultyLevel.Normal;
				private static MIRIZODifficultyEngine instance;

				/// <summary>
				/// Compile-time constants; HealthPickupHealAmount reuses two of them purely as
				/// numbers (80 and 40).
				/// </summary>
				public const int PLAYER_DAMAGE_PISTOL = 10,
						PLAYER_DAMAGE_PISTOL_WEAK = 8,
						PLAYER_DAMAGE_KATANA_REFLECT = 14,
						PLAYER_DAMAGE_KATANA_PROJECTILE = 10,
						PLAYER_DAMAGE_KATANA_FLURRY = 9,
						PLAYER_DAMAGE_ROCKETS = 46,
						PLAYER_DAMAGE_LASER = 100,
						PLAYER_DAMAGE_CHAINSAW = 5,
						PLAYER_DAMAGE_KICK = 12,
						PLAYER_DAMAGE_ENERGYBLAST_PASSIVE = 80,
						PLAYER_DAMAGE_ENERGYBLAST_EXPLOSION_MIN = 140,
						PLAYER_DAMAGE_ENERGYBLAST_EXPLOSION_MAX = 220,
						PLAYER_DAMAGE_CGIRL_SWIPE = 15,
						PLAYER_DAMAGE_CGIRL_STAB = 28,
						PLAYER_DAMAGE_CGIRL_STAB_WEAK = 18,
						PLAYER_DAMAGE_CGIRL_DODGE = 15,
						PLAYER_DAMAGE_CGIRL_KICK = 50,
						PLAYER_DAMAGE_CGIRL_BULLET = 40,
						PLAYER_DAMAGE_WHITE_FIREDODGE = 30,
						PLAYER_DAMAGE_VALENTINE_BULLET = 12,
						PLAYER_DAMAGE_VALENTINE_LASER = 32,
						PLAYER_DAMAGE_VALENTINE_LASER_AOE = 4,
						PLAYER_DAMAGE_PLUCKY_PEWPEW = 7,
						PLAYER_DAMAGE_PLUCKY_MISFIRE = 260,
						PLAYER_HEAL_BULLET_SMALL = 5,
						PLAYER_HEAL_BULLET_NORMAL = 5,
						PLAYER_HEAL_BULLET_LARGE = 6,
						PLAYER_HEAL_BULLET_HUGE = 10,
						PLAYER_DAMAGE_REFLECTED_BULLET_SMALL = 8,
						PLAYER_DAMAGE_REFLECTED_BULLET_NORMAL = 16,
						PLAYER_DAMAGE_REFLECTED_BULLET_LARGE = 24,
						PLAYER_DAMAGE_REFLECTED_BULLET_HUGE_PASSIVE = 22,
						PLAYER_DAMAGE_REFLECTED_BULLET_HUGE_EXPLOSION = 128,
						PLAYER_DAMAGE_REFLECTED_BULLET_HUGE = 48;

				public static string GetFriendlyName (DifficultyLevel dLevel)
				{
						// Levels with a label resource get that string; any other enum value falls
						// back to its enum name.
						switch (dLevel) {
								case DifficultyLevel.Easy:
										return MIRIZOResource.GetString ("Difficulty_Easy_Label");
								case DifficultyLevel.Normal:
										return MIRIZOResource.GetString ("Difficulty_Normal_Label");
								case DifficultyLevel.Hard:
										return MIRIZOResource.GetString ("Difficulty_Hard_Label");
								case DifficultyLevel.VeryHard:
										return MIRIZOResource.GetString ("Difficulty_VeryHard_Label");
								default:
										return dLevel.ToString ();
						}
				}

				public static bool SWORD_CAN_REFLECT_LASERS {
						get {
								return true;
						}
				}

				public static PoorReflectBehaviour PoorReflectBehaviour {
						get {
								return PoorReflectBehaviour.Reflect;
						}
				}

				/// <summary>
				/// A threshold on the dot product of two unit vectors, so more negative means the
				/// directions must be closer to opposite: -0.30 on Easy allows roughly 107 degrees
				/// apart, -0.45 on VeryHard roughly 117.
				/// </summary>
				private static float maxAccurateReflectAngle {
						get {
								if (CurrentDifficulty == DifficultyLevel.Easy)
										return -0.30f;
								if (CurrentDifficulty == DifficultyLevel.Normal)
										return -0.35f;
								if (CurrentDifficulty == DifficultyLevel.Hard)
										return -0.40f;
								if (CurrentDifficulty == DifficultyLevel.VeryHard)
										return -0.45f;
								return -0.5f;
						}
				}
				
				public static bool IsReflectAccurate (Vector2 playerAttackDirection, Vector2 enemyAttackDirection)
				{
						// Exactly opposite directions give -1 and always pass; perpendicular ones
						// give 0 and never pass.
						if (Vector2.Dot (MIRIZOUtility.SafeNormalize (playerAttackDirection),
								MIRIZOUtility.SafeNormalize (enemyAttackDirection)) <= maxAccurateReflectAngle)
								return true;
						else
								return false;
				}

				/// <summary>
				/// Easy 80, Normal 60, Hard 40, any other level 20.
				/// </summary>
				public static int HealthPickupHealAmount {
						get {
								if (CurrentDifficulty == DifficultyLevel.Easy)
										return MIRIZODifficultyEngine.PLAYER_DAMAGE_ENERGYBLAST_PASSIVE;
								if (CurrentDifficulty == DifficultyLevel.Normal)
										return 60;
								if (CurrentDifficulty == DifficultyLevel.Hard)
										return MIRIZODifficultyEngine.PLAYER_DAMAGE_CGIRL_BULLET;
								return 20;
						}
				}

				//--------------------------------
				
				private static int[,] difficultyValues = {
						{ 10, 10, 10, 10, 10, 10 },
						{ 10, 10, 10, 10, 10, 10 },
						{ 10, 10, 10, 10, 10, 10 },
						{ 10, 10, 10, 10, 10, 10 },
						{ 10, 10, 10, 10, 10, 10 }
				};

				public static int GetValue (DifficultyValue value)
				{
						// Rows are indexed by the DifficultyValue cast and columns by the
						// difficulty cast; every entry is 10, so any in-range pair returns 10.
						return difficultyValues [(int)value, (int)CurrentDifficulty];
				}


				public static float BossHealthModifier {
						get {
								// Solo play always gets 1; co-op scales from 1.4 on Easy up to
								// 1.7, with unknown levels treated like VeryHard.
								if (Game1.IsCoop) {
										switch (CurrentDifficulty) {
												case DifficultyLevel.Easy:
														return 1.4f;
												case DifficultyLevel.Normal:
														return 1.5f;
												case DifficultyLevel.Hard:
														return 1.6f;
												case DifficultyLevel.VeryHard:
														return 1.7f;
												default:
														return 1.7f;
										}
								} else {
										return 1f;
								}
						}
				}

				public static float PlayerDamageModifier {
						get {
								if (Game1.IsCoop) {
										switch (CurrentDifficulty) {
												case DifficultyLevel.Easy:
														return 0.5f;
												case DifficultyLevel.Normal:
														return 0.6f;
												case DifficultyLevel.Hard:
														return 0.7f;
												case DifficultyLevel.VeryHard:
														return 0.8f;
												default:
														return 0.8f;
										}
								} else {
										// Solo damage is only raised, to 1.6, at VeryHard or any
										// level numbered above it.
										if ((int)CurrentDifficulty >= (int)DifficultyLevel.VeryHard)
												return 1.6f;
										return 1f;
								}
						}
				}

				public static ReflectType GetConditionalYellow (int difficultyThreshold = -1)
				{
						// These modes force Yellow before the threshold is looked at.
						if (Game1.IsCoop || Game1.IsRivalInUse || Game1.IsValentineInUse)
								return ReflectType.Yellow;
						// The default threshold of -1, or any value past VeryHard, always yields
						// Purple outside those modes; otherwise a threshold of 2 gives Yellow at
						// every level numbered 2 or higher.
						if (difficultyThreshold < 0 || difficultyThreshold > (int)DifficultyLevel.VeryHard)
								return ReflectType.Purple;
						return CurrentDifficulty >= (DifficultyLevel)difficultyThreshold ? ReflectType.Yellow : ReflectType.Purple;
				}

				public static bool GetConditionalBool (int difficultyThreshold)
				{
						// Co-op returns true for any threshold; otherwise the same range check and
						// comparison as GetConditionalYellow apply.
						if (Game1.IsCoop)
								return true;
						if (difficultyThreshold < 0 || difficultyThreshold > (int)DifficultyLevel.VeryHard)
								return false;
						return CurrentDifficulty >= (DifficultyLevel)difficultyThreshold;
				}

				public static int GetUnreflectableChance ()
				{
						// Co-op, Rival or Valentine all return 50; otherwise the value rises by 10
						// per level from 15 on Easy, with 50 for anything past VeryHard.
						if (Game1.IsCoop)
								return 50;
						if (Game1.IsRivalInUse || Game1.IsValentineInUse)
								return 50;
						if (CurrentDifficulty == DifficultyLevel.Easy)
								return 15;
						if (CurrentDifficulty == DifficultyLevel.Normal)
								return 25;
						if (CurrentDifficulty == DifficultyLevel.Hard)
								return 35;
						if (CurrentDifficulty == DifficultyLevel.VeryHard)
								return 45;
						return 50;
				}
				//--------------------------------

				public static int GetValue (int[] intArray)
				{
						// TooHard extends the step from index 2 to index 3 once more, so {.., ..,
						// 6, 8} gives 8 + 2 = 10; shorter arrays fall through to the plain lookup.
						if (MIRIZOCheatEngine.TooHard && intArray.Length >= 4) {
								int hardValue = intArray [2];
								int veryHardValue = intArray [3];
								int result = intArray [3] + (veryHardValue - hardValue);
								// Keeps the sign from flipping: {.., .., 10, 4} would give -2 and
								// becomes 4 / 4 = 1.
								if (hardValue > 0 && veryHardValue > 0 && result <= 0)
										result = veryHardValue / 4;
								if (hardValue < 0 && veryHardValue < 0 && result >= 0)
										result = veryHardValue / 4;
								// Integer division can leave 0: {.., .., 6, 3} gives 0, then 3 / 4
								// = 0, so the index 3 value 3 is returned.
								if (result == 0 && hardValue != 0 && veryHardValue != 0)
										result = veryHardValue;
								return result;
						} else {
								return intArray [((int)CurrentDifficulty)];
						}
				}

				public static float GetValue (float[] floatArray)
				{
						if (MIRIZOCheatEngine.TooHard && floatArray.Length >= 4) {
								float hardValue = floatArray [2];
								float veryHardValue = floatArray [3];
								// Same extrapolation as the integer overload, but a sign flip is
								// clamped to plus or minus 0.01 instead of a quarter.
								float result = floatArray [3] + (veryHardValue - hardValue);
								if (hardValue > 0f && veryHardValue > 0f && result <= 0f)
										result = 0.01f;
								if (hardValue < 0f && veryHardValue < 0f && result >= 0f)
										result = -0.01f;
								if (result == 0f && hardValue != 0f && veryHardValue != 0f)
										result = veryHardValue;
								return result;
						} else {
								return floatArray [((int)CurrentDifficulty)];
						}
				}

				public static bool GetValue (bool[] boolArray)
				{
						// TooHard returns the index 3 entry outright, with no extrapolation
						// possible for a bool.
						if (MIRIZOCheatEngine.TooHard)
								return boolArray [3];
						else
								return boolArray [((int)CurrentDifficulty)];
				}


				//--------------------------------

				private void loadContent ()
				{
				}

				/// <summary>
				/// Lazily creates the single instance on first call; later calls return the same
				/// object.
				/// </summary>
				public static MIRIZODifficultyEngine GetInstance ()
				{
						if (instance == null) {
								instance = new MIRIZODifficultyEngine ();
						}
						return instance;
				}

		}
}
