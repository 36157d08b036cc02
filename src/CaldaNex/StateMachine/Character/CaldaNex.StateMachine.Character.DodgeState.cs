/*
 * Represents the dodge state of a character. Each transition method moves the owning character to
 * another state by pointing its CurrentState at the matching instance the character already holds.
 * Because of that, callers always act through whichever state is current. Asking to dodge again
 * only logs a message and leaves the character in this state.
 */
using UnityEngine;

namespace CaldaNex.StateMachine.Character
{
    public class DodgeState : ICharacterState
    {
        /// <summary>
        /// The owner whose CurrentState each transition rewrites. The character builds one instance
        /// of this state and reuses it every time it enters this state.
        /// </summary>
        private readonly StatePatternCharacter _character;
        public DodgeState(StatePatternCharacter aStatePatternCharacter)
        {
            this._character = aStatePatternCharacter;
        }
        public void ToDodgingState()
        {
            // A self-transition is refused, so CurrentState still refers to this DodgeState
            // instance afterwards.
            Debug.Log("Can't transition to the same state");
        }

        public void ToSpecialAttackState(int aSpecialId)
        {
            _character.CurrentState = _character.SpecialAttackState;
        }

        public void ToAttackingState()
        {
            _character.CurrentState = _character.AttackState;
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
