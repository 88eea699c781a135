/*
 * Acts as a 64x64 solid block that blocks the player and big shots and passes hits it takes on to
 * its B_SemiCore parent.
 */
using Microsoft.Xna.Framework;

namespace Bleed_II;

public class WE_SemiCore_Hurtbox : WorldEntity
{
    private B_SemiCore parent;

    public WE_SemiCore_Hurtbox()
    {
        Width = 64;
        Height = 64;
        collidesWithEntities = false;
        collidesWithTiles = false;
        alwaysUpdate = true;
        blocksPlayer = true;
        blocksBigShots = true;
    }

    public void SetParent(B_SemiCore parent)
    {
        this.parent = parent;
        // Wall jumping is enabled only when the current player is Player_Plucky, evaluated when
        // the parent is set.
        wallJumpable = Game1.Player is Player_Plucky;
    }

    protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection)
    {
        // Weapon code 10 is capped at 14 damage before it reaches the parent.
        if (weaponCode == 10 && damageAmount > 14)
        {
            damageAmount = 14;
        }
        if (parent != null && parent.Alive)
        {
            parent.TakeDamage(damageAmount, weaponCode, bulletDirection);
        }
        // The base handler receives weapon code -1 instead of the real code.
        base.wasHit(damageAmount, -1, bulletDirection);
    }

    public void KillMe()
    {
        alive = false;
    }
}
