/// <summary>
/// After base.Awake, targets the PowerAttack on kv and records its starting interval.
/// </summary>
public class PowerIntervalBuff : ActionIntervalBuff
{
    protected override void Awake()
    {
        base.Awake();

        action = kv.GetComponent<PowerAttack>();
        originalInterval = action.interval;
    }
}
