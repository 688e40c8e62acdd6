/// <summary>
/// Targets the RangedAttack component, assigned before base.Awake runs.
/// </summary>
public class RangedIntervalBuff : ActionIntervalBuff
{
    protected override void Awake()
    {
        action = GetComponent<RangedAttack>();
        base.Awake();
    }
}
