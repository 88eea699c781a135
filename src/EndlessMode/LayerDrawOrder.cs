namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Draw orders (see Entity.GetDrawOrder) for endless-mode entities that change layer. Enemy
    /// is the Enemy default of 200; Particle is below it, so a spore stuck in the ground is drawn
    /// behind the enemies, bullets and players around it.
    /// </summary>
    public enum LayerDrawOrder
    {
        Particle = 100,
        Enemy = 200
    }
}
