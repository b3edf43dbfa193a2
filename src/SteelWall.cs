/*
 * Sets steel wall stats from min and max configs blended by level. It keeps one minus the blended
 * damage reduction, clamped to [0, 1], along with the damage multiplier and the hit limit.
 */
using UnityEngine;

public class SteelWall : EquipableItem 
{
    public override void SetStats(ItemSettings.ItemConfig config, int level)
    {
        //Apply interpolation over the configuration
        //0 = min config
        //Max = max config
        float t = level/Blackboard.MAX_ITEM_LEVEL;
        ItemSettings.ItemStats interpolatedStats = config.min*(1-t) + config.max*t;
        
        // For example, 0.25 gives 0.75, and a negative blend such as -0.5 gives 1.5, which is
        // clamped to 1.
        damageReductionMultiplier= 1-interpolatedStats.damageReductionMultiplier;
        damageReductionMultiplier= damageReductionMultiplier<0?0:damageReductionMultiplier;
        damageReductionMultiplier= damageReductionMultiplier>1?1:damageReductionMultiplier;
        damageMultiplier=interpolatedStats.damageMultiplier;
        maxHits= interpolatedStats.maxHits;
    }
}
