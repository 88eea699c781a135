/*
 * Drives the basic rifle invader, which leaves attacking and movement to standardBehaviour and
 * base.Update and only handles its airborne pose here. It has no Rush, Dodge or Reflected
 * sequence, so those states are sent back to Idle each frame, and beginAttack always picks the
 * ordinary Attack state.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class E_Invader_Grunt : E_InvaderBase
    {
        #region Initialization

        public E_Invader_Grunt()
        {
        }

        public override void Initialize()
        {
            HeadType = InvaderHeadType.Default;
            backpackType = InvaderBackpackType.None;
            WeaponType = InvaderWeaponType.Rifle;
            base.Initialize();

            EnemyState = E_InvaderBase.InvaderState.Idle;
            attackPhase = 0;
            attackTimer = 0;
        }

        #endregion
        #region Game-loop methods

        public override void Update(float elapsedTimeMilliseconds)
        {
            headType = InvaderHeadType.Default;

            standardBehaviour(elapsedTimeMilliseconds);

            // Any of the three special states is dropped to Idle right after standardBehaviour,
            // before base.Update sees it.
            if (EnemyState == E_InvaderBase.InvaderState.Rush
                || EnemyState == E_InvaderBase.InvaderState.Dodge
                || EnemyState == E_InvaderBase.InvaderState.Reflected)
                EnemyState = E_InvaderBase.InvaderState.Idle;

            if (OnGround == false)
            {
                // Off the ground outside Patrol, phase and timer are cleared and X speed is
                // slightly damped. Unlike E_Invader_BlackOps, the state itself is kept.
                if (EnemyState != E_InvaderBase.InvaderState.Patrol)
                {
                    velocity.X = MathHelper.Lerp(velocity.X, 0, 0.01f * MIRIZOTimeEngine.TimeSpeed);
                    attackPhase = 0;
                    attackTimer = 0;
                }
                animFrameBodyY = 2;

                if (Math.Abs(Velocity.Y) < 3)
                    animFrameBodyX = 2;
                else if (Velocity.Y < 0)
                    animFrameBodyX = 0;
                else
                    animFrameBodyX = 1;

                animate_arm_defaultRotation();
            }

            base.Update(elapsedTimeMilliseconds);
        }

        protected override void beginAttack()
        {
            EnemyState = E_InvaderBase.InvaderState.Attack;
        }

        #endregion
        #region Public Interface Methods

        public void PlayRecoilAnimation(bool isFacingRight)
        {
            Activate();
            this.isFacingRight = isFacingRight;

            EnemyState = E_InvaderBase.InvaderState.Taunt;
            attackPhase = 0;
            attackTimer = 0;

            animFrameBodyX = 0;
            animFrameBodyY = 3;
            animate_head_lookForward();
            animate_arm_defaultRotation();

            // onGround is forced true so the airborne path in Update does not clear the Taunt's
            // phase and timer.
            onGround = true;
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        #endregion
    }
}
