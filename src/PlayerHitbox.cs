/*
 * Defines one small player hurtbox that turns contact with damaging entities, and with tile 6,
 * into damage on its owner. isRelevant filters out enemy contact while certain dodges are active.
 * onCollision forwards the entity's damage, knockback and centre to Player.TakeDamage. Every side
 * of tile 6 deals the difficulty's environmental damage, with knockback 16 and no source point.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class PlayerHitbox : Entity
    {
        private Player owner = null;
        public Player Owner { get { return owner; } }

        public PlayerHitbox(Player owner)
        {
            this.owner = owner;

            Width = 24;
            Height = 24;

            weight = 0f;
            collidesWithEntities = true;
            collidesWithTiles = true;

            Initialize();
        }

        protected override bool isRelevant(Entity entity)
        {
            if (owner.DodgeEngine.InDodge)
            {
                // Teleport dodges, and the white special dodge while in its fire state, ignore
                // enemy bodies, hitboxes and bullets alike.
                if (owner.DodgeEngine.CurrentDodge is Dodge_Teleport ||
                    (owner.DodgeEngine.CurrentDodge is SpecialDodge_White && (owner.DodgeEngine.CurrentDodge as SpecialDodge_White).InFireDodge))
                {
                    if (entity is Enemy ||
                        entity is EnemyBullet ||
                        entity is EnemyHitbox)
                    {
                        return false;
                    }
                }

                // Kick and clawed-girl dodges ignore only bodies and hitboxes; enemy bullets still
                // reach the check below.
                if (owner.DodgeEngine.CurrentDodge is Dodge_Kick ||
                    owner.DodgeEngine.CurrentDodge is SpecialDodge_ClawedGirl)
                {
                    if (entity is Enemy ||
                        entity is EnemyHitbox)
                    {
                        return false;
                    }
                }
            }

            // Anything not excluded above must still be a DamagingEntity to count as relevant.
            return (entity is DamagingEntity &&
                base.isRelevant(entity));
        }
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            if (other is DamagingEntity)
            {
                // Damage, knockback and the source's centre all come from the colliding entity, so
                // this one handler serves every enemy attack.
                owner.TakeDamage(((DamagingEntity)other).Damage, ((DamagingEntity)other).Knockback, other.Center);
            }
        }
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                owner.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 16, null);
            }
        }
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            if(tileNumber == 6)
            {
                owner.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 16, null);
            }
        }
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                owner.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 16, null);
            }
        }
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            if (tileNumber == 6)
            {
                owner.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 16, null);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (!MIRIZOCheatEngine.DrawHitboxes) { return; }

            // Semi-transparent yellow, drawn only with the hitbox cheat on.
            spriteBatch.Draw(Game1.Empty, new Rectangle((int)MinX, (int)MinY, Width, Height),
                new Color(255, 255, 0, 128));
        }
    }
}
