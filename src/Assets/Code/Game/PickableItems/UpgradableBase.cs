/*
 * Names item stat kinds with fixed numeric ids and declares how upgradeable objects receive stats.
 */
namespace Assets.Code.Game.PickableItems
{
    public enum StatId 
    {
        DMGReduct = 0,
        MaxHits = 1,
        Cooldown = 2,
        DMG = 3,
        Ammo = 4,
        ImpactDMG = 5,
        Health = 6,
        Handling = 7,
        AmmoMult = 8,
    };
}

public interface Upgradeable
{
    /// <summary>
    /// Implementers apply the stats that config holds for the given level.
    /// </summary>
    void SetStats(ItemSettings.ItemConfig config, int level);
};
