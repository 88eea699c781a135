/*
 * Names the difficulty-scaled damage values, numbered 0 to 4.
 */
namespace Bleed_II
{
    public enum DifficultyValue
    {
        EnvironmentalDamage = 0,
        EnemyBulletDamage_Small,
        EnemyBulletDamage_Normal,
        EnemyBulletDamage_Large,
        EnemyBulletDamage_Huge,
        /// <summary>
        /// SizeOf is 5, the count of the values before it.
        /// </summary>
        SizeOf
    }
}
