#region USING STATEMENTS
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Bleed_II.EndlessMode {
    /// <summary>
    /// The environment the endless-mode engine holds before the first environment is generated,
    /// and the pattern a new environment is made from: it keeps the default tiles and builds its
    /// levels from the debug chunks and the first chunk of each kind.
    /// </summary>
    public class EEnv_Template : EndlessEnvironment {
        // --- CONSTRUCTORS ---
        #region CONSTRUCTORS
        public EEnv_Template() {
        }
        #endregion

        // --- ENVIRONMENT REFERENCE DATA ---
        #region ENVIRONMENT REFERENCE DATA
        public override EndlessEnvironmentType GetEnvironmentType() {
            return EndlessEnvironmentType.Manor;
        }
        #endregion

        // --- GET CHUNKS ---
        #region GET CHUNKS
        protected override EChunk_Cap getRandomChunk_Cap() {
            return new EC_Virtual_Cap1();
        }

        protected override EChunk_Safe getRandomChunk_Safe() {
            return new EC_DEBUG_Safe();
        }

        protected override EChunk_Standard getRandomChunk_Standard() {
            return new EC_Virtual_Standard1();
        }

        protected override EChunk_Hazard getRandomChunk_Hazard() {
            return new EC_Virtual_Hazard_Manor1();
        }

        protected override EChunk_UTurn getRandomChunk_UTurn() {
            return new EC_DEBUG_UTurn();
        }

        protected override EChunk_Vertical getRandomChunk_Vertical() {
            return new EC_DEBUG_Vertical();
        }

        protected override EChunk_Boss getRandomChunk_Boss() {
            return new EC_Virtual_Boss1();
        }
        #endregion
    }
}
