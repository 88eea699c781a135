using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Invisible, invincible controller that owns a ring of generic bullets, expanding and spinning
    /// them each frame until all are gone.
    /// </summary>
    public class B_Valentine_BulletRing : Boss
    {
        public B_Valentine_BulletRing()
        {
            Width = 64;
            Height = 64;
            weight = 0;

            invincible = true;
            alwaysUpdate = true;

            maxHealth = 9999;
            damage = 9999;

            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        #region "parameters"
        //Params
        int numberOfSegments = 5;
        int bulletsPerSegment = 4;
        float sizePercentOfSegment = 1f / 2;
        float ringGrowSpeed = 4;
        float bulletRingRadius = 64;
        float ringRotationSpeedDeg = 2;

        public void SetParameters(int numberOfSegments, int bulletsPerSegment, float sizePercentOfSegment, float bulletRingInitialRadius, float ringGrowSpeed, float ringRotationSpeedDeg, float initialRotationDeg, ReflectType ringColour)
        {
            this.numberOfSegments = numberOfSegments;
            this.bulletsPerSegment = bulletsPerSegment;
            this.sizePercentOfSegment = sizePercentOfSegment;
            this.ringGrowSpeed = ringGrowSpeed;
            this.ringRotationSpeedDeg = ringRotationSpeedDeg;
            this.bulletRingRadius = bulletRingInitialRadius;
            // Goes through the property so the start angle is wrapped into 0..360.
            this.RotationDeg = initialRotationDeg;

            // Must construct before positioning, since updateBulletRing indexes bulletList
            // directly.
            constructBulletRing(ringColour);
            updateBulletRing();
        }
        #endregion
        #region "Bullets"
        List<EnemyBullet_Generic> bulletList = new List<EnemyBullet_Generic>();

        private void constructBulletRing(ReflectType bulletColour)
        {
            bulletList.Clear();

            for (int i = 0; i < numberOfSegments * bulletsPerSegment; i++)
            {
                EnemyBullet_Generic b = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Generic>(Center, Vector2.Zero);
                b.SetProperties(BulletStyle.Ball96, bulletColour, 0);
                bulletList.Add(b);
            }
        }
        #endregion
        #region "Life"
        private float rotationDeg;
        private float RotationDeg
        {
            get { return rotationDeg; }
            set
            {
                rotationDeg = value;
                // A single wrap step; assumes each change is under 360 degrees.
                if (rotationDeg > 360) rotationDeg -= 360;
                if (rotationDeg < 0) rotationDeg += 360;
            }
        }
        private void updateBulletRing()
        {
            //Whether or not a segment will have a bullet on the position of the rotation
            bool straightLine = false;
            // With an odd count one bullet sits on the segment centre; with an even count the
            // centre is skipped and both sides shift by half an interval.
            if (bulletsPerSegment % 2 != 0) straightLine = true;

            //Total degree of 1 ring segment
            float ringSegmentDeg = 360f / numberOfSegments;
            //Total degree of the ring segment that will be filled with bullets
            float bulletSegmentDeg = sizePercentOfSegment * ringSegmentDeg;
            //Degree between bullets
            float bulletDegreeInterval = bulletSegmentDeg / bulletsPerSegment;

            //Maintains alignment with the original rotation, so bullets don't shift.
            float alignment_d = bulletDegreeInterval / 2;
            // Example: 5 segments, 4 per segment, half size gives 72, 36 and 9 degrees; offsets
            // become -13.5, -4.5, 4.5 and 13.5 from the segment centre.
            if (straightLine) alignment_d = 0;

            //For each segment...
            for (int i = 0; i < numberOfSegments; i++)
            {
                //This is used to place bullets in a nice little list
                int j = 0;

                //For each bullet... (Skip the center unless there is an odd number of bullets!)
                for (int k = -bulletsPerSegment / 2; k <= bulletsPerSegment / 2; k++)
                {
                    if (k == 0 && straightLine == false) continue;
                    //Determines whether this bullet is to the left or to the right of the center.
                    int LR = 1;
                    if (k < 0) LR = -1;

                    //Total rotation of this bullet
                    float totalRotationThis_d = i * (360f / numberOfSegments) + bulletDegreeInterval * k - alignment_d * LR + RotationDeg;

                    //Set its position and velocity
                    bulletList[i * bulletsPerSegment + j].Teleport(Center + Vector2.Transform(new Vector2(0, -bulletRingRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(totalRotationThis_d))));
                    // Velocity is a unit vector pointing outward; the bullet is re-teleported each
                    // frame, so this only sets its facing.
                    bulletList[i * bulletsPerSegment + j].Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, bulletList[i * bulletsPerSegment + j].Center);
                    j++;
                }
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            //Kill if all bullets are already gone
            if (bulletList == null || bulletList.Count <= 0)
            {
                // Clear is reached only with an empty list here; a null list would throw on this
                // line.
                bulletList.Clear();
                die(false);
                return;
            }

            //Expands and rotates bullet ring over time
            bulletRingRadius += ringGrowSpeed * MIRIZOTimeEngine.TimeSpeed;
            // Radius and spin grow per frame scaled by TimeSpeed, not by elapsed milliseconds.
            RotationDeg += ringRotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;

            updateBulletRing();

            base.Update(elapsedTimeMilliseconds);

            //Kill automatically when all bullets are dead
            bool allDead = true;
            foreach (EnemyBullet_Generic b in bulletList)
            {
                if (b.Alive)
                {
                    allDead = false;
                    break;
                }
            }
            if (allDead)
            {
                bulletList.Clear();
                die(false);
            }
        }
        #endregion
    }
}
