/*
 * Holds one instance of each character state, each built with a back-reference to this object,
 * together with the mutable CurrentState that callers invoke transitions on. A state changes the
 * character's state by assigning one of these sibling properties to CurrentState.
 */
namespace CaldaNex.StateMachine.Character
{
    public class StatePatternCharacter
    {
        /// <summary>
        /// This is the only settable property; the state instances are fixed when the character is
        /// constructed.
        /// </summary>
        public ICharacterState CurrentState { get; set; }
        
        public IdleState IdleState { get;}
        
        public AttackState AttackState { get; }
        public DodgeState DodgeState { get; }
        
        public SpecialAttackState SpecialAttackState { get; }
    
        public TakingDamageState TakingDamageState { get; }
        
        public ChargingState ChargingState { get; }
        
        public MovingState MovingState { get; }

        public DeadState DeadState { get; }
        
        public StatePatternCharacter()
        {
            IdleState = new IdleState(this);
            AttackState = new AttackState(this);
            SpecialAttackState = new SpecialAttackState(this);
            TakingDamageState = new TakingDamageState(this);
            ChargingState = new ChargingState(this);
            MovingState = new MovingState(this);
            DeadState = new DeadState(this);
            DodgeState = new DodgeState(this);
            // This must run after IdleState is built, or CurrentState would be null. A new
            // character therefore starts idle.
            CurrentState = IdleState;
        }

    }
}
