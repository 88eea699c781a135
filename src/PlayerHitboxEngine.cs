/*
 * Builds and positions the player's three hurtboxes and its dodge detector. Each Update lines the
 * boxes up through the owner's centre along the up direction, or along the forward direction
 * during a dodge. It then updates each box with zero elapsed time and updates the detector with
 * the real frame time. Reset replaces all four objects, so references taken from the properties
 * before a reset point at the discarded ones; the list object itself is kept and refilled.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class PlayerHitboxEngine
    {
        private PlayerHitbox hitboxT;
        private PlayerHitbox hitboxM;
        private PlayerHitbox hitboxB;

        private DodgeDetector dodgeDetector;

        private Player owner = null;
        private List<PlayerHitbox> playerHitboxList = new List<PlayerHitbox>();

        public PlayerHitboxEngine(Player owner)
        {
            this.owner = owner;
            Reset();
        }
        public PlayerHitbox HitboxT { get { return hitboxT; } }
        public PlayerHitbox HitboxM { get { return hitboxM; } }
        public PlayerHitbox HitboxB { get { return hitboxB; } }

        public List<PlayerHitbox> HitboxList { get { return playerHitboxList; } }
        public DodgeDetector DodgeDetector { get { return dodgeDetector; } }

        public void Reset()
        {
            dodgeDetector = new DodgeDetector(owner);

            playerHitboxList.Clear();

            hitboxT = new PlayerHitbox(owner);
            hitboxM = new PlayerHitbox(owner);
            hitboxB = new PlayerHitbox(owner);

            playerHitboxList.Add(hitboxT);
            playerHitboxList.Add(hitboxM);
            playerHitboxList.Add(hitboxB);

            hitboxOffsetVector = Vector2.Zero;
        }

        private int HITBOX_OFFSET_ACCURATE
        {
            get
            {
                return 40;
            }
        }
        private int HITBOX_OFFSET_ACTUAL
        {
            get
            {
                // Spacing from the middle box: 12 for Valentine, 22 for Plucky, 32 otherwise.
                if (owner != null && owner is Player_Valentine) { return 12; }
                if (owner != null && owner is Player_Plucky) { return 22; }

                return 32;
            }
        }
        /// <summary>
        /// Gap between the fixed 40 and the owner's actual spacing: 8 by default, 28 for Valentine
        /// and 18 for Plucky.
        /// </summary>
        public float HITBOX_OFFSET_DISSONANCE
        {
            get
            {
                return (HITBOX_OFFSET_ACCURATE - HITBOX_OFFSET_ACTUAL);
            }
        }

        private Vector2 hitboxOffsetVector = Vector2.Zero;
        public void Update(float elapsedTimeMilliseconds)
        {
            #region Hitbox Setups
            if (owner.DodgeEngine.InDodge)
            {
                // During a dodge the column of boxes turns to lie along the forward direction.
                hitboxOffsetVector = MIRIZOUtility.SafeNormalize(owner.PlayerDirection_Forward);
            }
            else
            {
                hitboxOffsetVector = MIRIZOUtility.SafeNormalize(owner.PlayerDirection_Up);
            }

            hitboxT.Teleport(owner.Center + hitboxOffsetVector * (float)HITBOX_OFFSET_ACTUAL);
            hitboxM.Teleport(owner.Center);
            hitboxB.Teleport(owner.Center - hitboxOffsetVector * (float)HITBOX_OFFSET_ACTUAL);
            #endregion

            foreach (PlayerHitbox playerHitbox in playerHitboxList)
            {
                // The boxes get zero elapsed time after being placed; only the detector below
                // receives the frame time.
                playerHitbox.Update(0f);
            }

            dodgeDetector.Update(elapsedTimeMilliseconds);
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            // The detector is drawn first, before the hurtboxes.
            dodgeDetector.Draw(spriteBatch);

            foreach (PlayerHitbox playerHitbox in playerHitboxList)
            {
                playerHitbox.Draw(spriteBatch);
            }
        }
    }
}
