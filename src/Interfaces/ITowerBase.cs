namespace Interfaces
{
    /// <summary>
    /// Tower stats that TowerBase's targeting and damage helpers read.
    /// </summary>
    public interface ITowerBase
    {
        float Range { get; set; }
        float DamagePerHit { get; set; }
        float AttackRate { get; set; }
        float TargetCheckRate { get; set; }
    }
}
