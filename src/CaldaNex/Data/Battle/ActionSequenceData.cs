/*
 * Bundles one attacker, its defenders, an action list, an action id and shot data for a single
 * action sequence. Its lookups return the first action whose id ActionIdHelper classifies as
 * attack, defend or destroyed.
 */
using System.Collections.Generic;
using System.Linq;

namespace CaldaNex.Data.Battle
{
    public struct ActionSequenceData
    {
        public Character.GuardObject Attacker;
        public List<Character.GuardObject> Defenders;
        public List<Action> Actions;
        public int ActionId;
        public ShotData ShotData;


        public ActionSequenceData(Character.GuardObject attacker, List<Character.GuardObject> defenders, List<Action> actions, int actionId, ShotData shotData)
        {
            this.Attacker = attacker;
            this.Defenders = defenders;
            this.Actions = actions;
            this.ActionId = actionId;
            this.ShotData = shotData;
        }

        /// <summary>
        /// FirstOrDefault returns null when no action matches. A default struct has a null Actions
        /// list, which makes these lookups throw, and an action with null Data throws when its Id
        /// is read.
        /// </summary>
        public Action GetAttackAction()
        {
            return Actions.FirstOrDefault(x => ActionIdHelper.IsAttack(x.Data.Id));
        }

        public Action GetDefendAction()
        {
            return Actions.FirstOrDefault(x => ActionIdHelper.IsDefend(x.Data.Id));
        }

        public Action GetDestroyAction()
        {
            return Actions.FirstOrDefault(x => ActionIdHelper.IsDestroyed(x.Data.Id));
        }
    }
}
