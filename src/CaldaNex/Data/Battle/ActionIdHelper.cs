/*
 * Classifies integer battle action IDs into phases by fixed ID sets. Each ID is tested by a switch
 * or an equality chain, with no lookup table. Consecutive IDs often form a pre-attack, attack and
 * special-defend triple: for example 39, 40 and 41. IsPreAttack, IsPostAttack, IsPostDefend,
 * IsDestroyed and IsDodge are extension methods (`id.IsPreAttack()`). The others must be called as
 * `ActionIdHelper.IsAttack(id)`.
 */
namespace CaldaNex.Data.Battle
{
    public static class ActionIdHelper
    {
        public static bool IsPreAttack(this int actionId)
        {
            switch (actionId)
            {
                case 10:
                case 39:
                case 42:
                case 51:
                case 16:
                case 21:
                case 24:
                case 27:
                case 33:
                case 36:
                case 45:
                case 48:
                case 60:
                case 30:
                case 54:
                case 57:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false for every ID, so no action is ever classed as pre-defend.
        /// </summary>
        public static bool IsPreDefend(int actionId)
        {
            return false;
        }

        /// <summary>
        /// Attack IDs include 1 and 7, which have no pre-attack partner. For example, IsAttack(40)
        /// is true and IsPreAttack(40) is false.
        /// </summary>
        public static bool IsAttack(int actionId)
        {
            switch (actionId)
            {
                case 1:
                case 7:
                case 40:
                case 43:
                case 52:
                case 17:
                case 22:
                case 25:
                case 28:
                case 34:
                case 37:
                case 46:
                case 49:
                case 61:
                case 31:
                case 55:
                case 58:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// This set is IsDefendAgainstSpecialAttack's set plus 5 and 2. So IsDefend(5) is true
        /// while IsDefendAgainstSpecialAttack(5) is false.
        /// </summary>
        public static bool IsDefend(int actionId)
        {
            return (actionId == 5 || actionId == 2 || actionId == 8 || actionId == 41 || actionId == 44 || actionId == 53 || actionId == 18 || actionId == 23 || actionId == 26 || actionId == 29 || actionId == 35 || actionId == 38 || actionId == 47 || actionId == 50 || actionId == 62 || actionId == 32 || actionId == 56 || actionId == 59);
        }

        public static bool IsPostAttack(this int actionId)
        {
            return (actionId == 3 || actionId == 11);
        }

        /// <summary>
        /// ID 9 also satisfies IsDestroyed, so a destroyed action counts as post-defend too.
        /// </summary>
        public static bool IsPostDefend(this int actionId)
        {
            return (actionId == 4 || actionId == 9);
        }


        public static bool IsDestroyed(this int actionId)
        {
            return (actionId == 9);
        }
        public static bool IsDodge(this int actionId)
        {
            return (actionId == ActionId.Evade);
        }

        /// <summary>
        /// Every ID here also passes IsDefend. Changing one set without the other breaks that
        /// subset relation.
        /// </summary>
        public static bool IsDefendAgainstSpecialAttack(int actionId)
        {
            switch (actionId)
            {
                case 8:
                case 41:
                case 44:
                case 53:
                case 18:
                case 23:
                case 26:
                case 29:
                case 35:
                case 38:
                case 47:
                case 50:
                case 62:
                case 32:
                case 56:
                case 59:
                    return true;

                default:
                    return false;
            }

        }
        public static bool IsStandardAttack(int actionId)
        {
            return (actionId == ActionId.Basic_Attack);
        }
    }
}
