/*
 * Represents the special attack state of a character. Each transition method moves the owning
 * character to another state by pointing its CurrentState at the matching instance the character
 * already holds. Because of that, callers always act through whichever state is current. Asking
 * for a special attack again only logs a message, whatever id is passed.
 */
using UnityEngine;

namespace CaldaNex.StateMachine.Character
{
    public class SpecialAttackState : ICharacterState
    {
        /// <summary>
        /// The owner whose CurrentState each transition rewrites. The character builds one instance
        /// of this state and reuses it every time it enters this state.
        /// </summary>
        private readonly StatePatternCharacter _character;
        public SpecialAttackState(StatePatternCharacter aStatePatternCharacter)
        {
            this._character = aStatePatternCharacter;
        }
        public void ToAttackingState()
        {
            _character.CurrentState = _character.AttackState;
        }

        public void ToSpecialAttackState(int aSpecialId)
        {
            // A self-transition is refused, so CurrentState still refers to this
            // SpecialAttackState instance afterwards.
            Debug.Log("Can't transition to the same state");
        }

        public void ToDodgingState()
        {
            _character.CurrentState = _character.DodgeState;
        }

        public void ToChargingState()
        {
            _character.CurrentState = _character.ChargingState;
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
