using Argon.Enumerations;
using System.Collections.Generic;

namespace Argon.Utilities
{
    /// <summary>
    /// Severity follows the numeric order of RiskStateEnum: a larger underlying value counts as
    /// more severe, so reordering the enum members changes every result here.
    /// </summary>
    public static class RiskStateHelper
    {
        #region Static Methods

        /// <summary>
        /// Gets the state that is more severe.
        /// </summary>
        /// <param name="stateA">The state a.</param>
        /// <param name="stateB">The state b.</param>
        /// <returns></returns>
        public static RiskStateEnum GetHighestState(RiskStateEnum stateA, RiskStateEnum stateB)
        {
            // On equal states stateA is returned, which is the same value either way.
            if (stateA < stateB)
                return stateB;
            return stateA;
        }

        /// <summary>
        /// Gets the state that is less severe.
        /// </summary>
        /// <param name="stateA"></param>
        /// <param name="stateB"></param>
        /// <returns></returns>
        public static RiskStateEnum GetLowestState(RiskStateEnum stateA, RiskStateEnum stateB)
        {
            // Ties fall through to stateA, matching the two-state GetHighestState.
            if (stateA > stateB)
                return stateB;
            return stateA;
        }

        /// <summary>
        /// Gets the state that is the more severe.
        /// </summary>
        /// <param name="states"></param>
        /// <returns></returns>
        public static RiskStateEnum GetHighestState(List<RiskStateEnum> states)
        {
            // Seeding with NotAssigned means a null or empty list returns NotAssigned, and
            // NotAssigned also takes part in every comparison below.
            RiskStateEnum result = RiskStateEnum.NotAssigned;
            if (states != null)
            {
                foreach (RiskStateEnum state in states)
                {
                    result = GetHighestState(result, state);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the state that is the less severe of the provided states.
        /// </summary>
        /// <param name="states"></param>
        /// <returns></returns>
        public static RiskStateEnum GetLowestState(List<RiskStateEnum> states)
        {
            // A null or empty list returns NotAssigned; otherwise the first listed state
            // seeds the minimum, so only listed states take part in the comparison.
            RiskStateEnum result = RiskStateEnum.NotAssigned;
            if (states != null && states.Count > 0)
            {
                result = states[0];
                foreach (RiskStateEnum state in states)
                {
                    result = GetLowestState(result, state);
                }
            }
            return result;
        }

        #endregion Static Methods
    }
}
