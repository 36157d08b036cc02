/*
 * Character state used while taking damage. The constructor stores the owning
 * StatePatternCharacter, and each transition sets that owner's CurrentState to the state instance
 * it already holds. ToSpecialAttackState ignores the special id. ToTakingDamageState and
 * UpdateHealthBar do nothing.
 */
namespace CaldaNex.StateMachine.Character
{
    public class TakingDamageState : ICharacterState
    {
        private readonly StatePatternCharacter _character;
        
        public TakingDamageState(StatePatternCharacter aStatePatternCharacter)
        {
            _character = aStatePatternCharacter;
        }

        public void ToAttackingState()
        {
            _character.CurrentState = _character.AttackState;
        }

        public void ToSpecialAttackState(int aSpecialId)
        {
            _character.CurrentState = _character.SpecialAttackState;
        }

        public void ToChargingState()
        {
            _character.CurrentState = _character.ChargingState;
        }

        public void ToDodgingState()
        {
            _character.CurrentState = _character.DodgeState;
        }

        public void ToDeadState()
        {
            _character.CurrentState = _character.DeadState;
        }

        public void ToIdleState()
        {
            _character.CurrentState = _character.IdleState;
        }

        public void ToMovingState()
        {
            _character.CurrentState = _character.MovingState;
        }

        /// <summary>
        /// Already in this state, so the call leaves CurrentState unchanged whatever
        /// triggerNextAction is.
        /// </summary>
        public void ToTakingDamageState(bool triggerNextAction)
        {
            
        }

        public void UpdateHealthBar()
        {
           
        }
    }
}
