namespace Extreme.Statistics.Multivariate
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// A collection of <see cref="PrincipalComponent"/>.
    /// </summary>
	public class PrincipalComponentCollection : ReadOnlyCollection<PrincipalComponent>
	{
		/// <summary>
		/// The array is wrapped rather than copied, so later changes to it show through the
		/// collection.
		/// </summary>
		internal PrincipalComponentCollection(PrincipalComponent[] pcs) : base(pcs)
		{ }
	}
}
