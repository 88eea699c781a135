/*
 * Hands off between Valentine stages: when an intro or outro entity dies, it spawns the next
 * entity at its own center with zero velocity. It copies the boss room bounds and animation state
 * to that entity before the base death runs.
 */
namespace Bleed_II
{
	public class B_Valentine_PIII_Intro : B_ValentineBase_Intro {

		public B_Valentine_PIII_Intro() : base() {

		}

		protected override void die( bool killedByPlayer = true ) {
			B_Valentine_PIII e = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIII>( Center,Microsoft.Xna.Framework.Vector2.Zero );
			e.SetBossRoomDimensions( BossRoom_MinX , BossRoom_MaxX , BossRoom_MinY , BossRoom_MaxY );
			e.MatchAnimations( this );

			// The intro's successor is flagged as just past its intro and registered with the boss
			// engine; the outro's successor gets neither.
			e.IntroJustFinished();
			MIRIZOBossEngine.GetInstance().RegisterBoss( e );

			base.die( killedByPlayer );
		}

	}

	public class B_Valentine_PIII_Outro : B_ValentineBase_Outro {
		
		public B_Valentine_PIII_Outro() : base() {
			OUTRO_PANT_TIME = 2900;
		}

		protected override void die( bool killedByPlayer = true ) {
			B_Valentine_PIV_Intro e = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIV_Intro>( Center , Microsoft.Xna.Framework.Vector2.Zero );
			e.SetBossRoomDimensions( BossRoom_MinX , BossRoom_MaxX , BossRoom_MinY , BossRoom_MaxY );
			e.MatchAnimations( this );

			base.die( killedByPlayer );
		}
	}
}
