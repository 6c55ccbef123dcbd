/**
* \class AttackMovement
* \brief Handles the basic movement for an attack state.
*/
public abstract class AttackMovement : MovementState
{
    public override void StartState()
    {
        base.StartState();
    }

    /// <summary>
    /// Subscribes HandleDamage to each damage receiver and makes every one targetable while this
    /// attack state runs.
    /// </summary>
    public override void EnterState()
    {
        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
            {
                _handleDamages[i].TookDamage += HandleDamage;
                _handleDamages[i].isTargetable = true;
            }
        }
    }

    /// <summary>
    /// Removes the handlers added in EnterState, so re-entering the state never stacks duplicate
    /// HandleDamage calls; targetability is left as EnterState set it.
    /// </summary>
    public override void ExitState()
    {
        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
                _handleDamages[i].TookDamage -= HandleDamage;
        }
    }
}
