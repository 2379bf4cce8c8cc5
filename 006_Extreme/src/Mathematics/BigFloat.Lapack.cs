namespace Extreme.Mathematics
{
    public sealed partial class BigFloat
    {
        /// <summary>The accuracy goal the machine constants of the rational type are derived from: <see cref="DefaultAccuracyGoal"/>.</summary>
        internal static class TV
        {
            internal static readonly AccuracyGoalSetting O = new AccuracyGoalSetting();
        }

        internal sealed class AccuracyGoalSetting
        {
            internal AccuracyGoal V { get { return DefaultAccuracyGoal; } }
        }
    }
}
