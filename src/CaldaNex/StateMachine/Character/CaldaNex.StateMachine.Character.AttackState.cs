/*
 * Represents the attack state of a character. Each transition method moves the owning character to
 * another state by pointing its CurrentState at the matching instance the character already holds.
 * Because of that, callers always act through whichever state is current. Asking to attack again
 * only logs a message and leaves the character in this state.
 */
using UnityEngine;

namespace CaldaNex.StateMachine.Character
{
    public class AttackState : ICharacterState
    {
        /// <summary>
        /// The owner whose CurrentState each transition rewrites. The character builds one instance
        /// of this state and reuses it every time it enters this state.
        /// </summary>
        private readonly StatePatternCharacter _character;
        public AttackState(StatePatternCharacter aStatePatternCharacter)
        {
            this._character = aStatePatternCharacter;
        }
        public void ToAttackingState()
        {
            // A self-transition is refused, so CurrentState still refers to this AttackState
            // instance afterwards.
            Debug.Log("Can't transition to the same state");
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

        public void ToTakingDamageState( bool triggerNextAction)
        {
            _character.CurrentState = _character.TakingDamageState;
        }

        public void UpdateHealthBar()
        {
            
        }
    }
}
