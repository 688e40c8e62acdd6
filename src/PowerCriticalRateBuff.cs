/// <summary>
/// Targets the PowerAttack component, assigned before base.Awake runs.
/// </summary>
public class PowerCriticalRateBuff : ActionCriticalRateBuff
{
    protected override void Awake()
    {
        action = GetComponent<PowerAttack>();
        base.Awake();
    }
}
