/*
 * Declares the transitions of a character state machine. These cover idle, attacking, special
 * attacks by id, taking damage, charging, moving, dodging and death.
 */
using Zenject;
using CaldaNex.Interfaces;

namespace CaldaNex.StateMachine.Character
{
    public interface ICharacterState
    {
        void ToIdleState();
        void ToAttackingState();
        void ToSpecialAttackState(int aSpecialID);
        void ToTakingDamageState(bool triggerNextAction);
        void ToChargingState();
        void ToMovingState();
        void ToDeadState();
        void ToDodgingState();
    }
}
