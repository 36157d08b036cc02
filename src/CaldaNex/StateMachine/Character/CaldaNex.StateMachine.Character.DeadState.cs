/*
 * Represents the dead state of a character. Each transition method moves the owning character to
 * another state by pointing its CurrentState at the matching instance the character already holds.
 * Because of that, callers always act through whichever state is current. Asking to enter the dead
 * state again only logs a message and leaves the character in this state.
 */
using UnityEngine;

namespace CaldaNex.StateMachine.Character
{
    public class DeadState : ICharacterState
    {
        /// <summary>
        /// The owner whose CurrentState each transition rewrites. The character builds one instance
        /// of this state and reuses it every time it enters this state.
        /// </summary>
        private readonly StatePatternCharacter _character;
        public DeadState(StatePatternCharacter aStatePatternCharacter)
        {
            this._character = aStatePatternCharacter;
        }
        public void ToAttackingState()
        {
            _character.CurrentState = _character.AttackState;
        }

        public void ToSpecialAttackState(int aSpecialId)
        {
            _character.CurrentState = _character.SpecialAttackState;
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
            // A self-transition is refused, so CurrentState still refers to this DeadState
            // instance afterwards.
            Debug.Log("Cannot transition to the same state");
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
