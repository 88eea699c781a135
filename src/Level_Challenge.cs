namespace Bleed_II
{
    /// <summary>
    /// Base of the boss-rush arenas: GameState_Playing.BeginChallengeMode hands it the three bosses
    /// chosen in GameState_Challenge, and the dialogue engine reads them back.
    /// </summary>
    public abstract class Level_Challenge : Level
    {
        private ChallengeBossType bossTypeA = ChallengeBossType.None;
        private ChallengeBossType bossTypeB = ChallengeBossType.None;
        private ChallengeBossType bossTypeC = ChallengeBossType.None;

        public ChallengeBossType BossTypeA { get { return bossTypeA; } }
        public ChallengeBossType BossTypeB { get { return bossTypeB; } }
        public ChallengeBossType BossTypeC { get { return bossTypeC; } }

        public void SetBosses(ChallengeBossType bossTypeA, ChallengeBossType bossTypeB, ChallengeBossType bossTypeC)
        {
            this.bossTypeA = bossTypeA;
            this.bossTypeB = bossTypeB;
            this.bossTypeC = bossTypeC;
        }
    }
}
