/*
 * Represents the idle state of a character, which the character starts in. Each transition method
 * moves the owning character to another state by pointing its CurrentState at the matching
 * instance the character already holds. Because of that, callers always act through whichever
 * state is current.
 */
using UnityEngine;

namespace CaldaNex.StateMachine.Character
{
    public class IdleState : ICharacterState
    {
        /// <summary>
        /// The owner whose CurrentState each transition rewrites. The character builds one instance
        /// of this state and reuses it every time it enters this state.
        /// </summary>
        private readonly StatePatternCharacter _character;
        public IdleState(StatePatternCharacter aStatePatternCharacter)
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
            _character.CurrentState = _character.DeadState;
        }

        /// <summary>
        /// Unlike the other states, a self-transition here does nothing at all and logs no message.
        /// </summary>
        public void ToIdleState()
        {
            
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
