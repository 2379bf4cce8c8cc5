/*
 * Holds the fixed abscissa and weight tables of a 51-point Gauss-Kronrod rule as static arrays and
 * hands them out through the O, V and Z overrides, with Order reporting 51. Each table is built
 * once and shared by every instance. The class has no state of its own.
 */
namespace Extreme
{
    /// <summary>
    /// Provides the tables of the 51-point Gauss-Kronrod rule.
    /// </summary>
    internal sealed class HBB : CBB
    {
		#region Tables
		/// <summary>
		/// Only the nonnegative half of the abscissas is stored: 26 values in descending order,
		/// ending at the center 0. Mirroring the 25 positive nodes of the symmetric rule gives the
		/// 51 points that Order reports. Entries must stay in step by index with blf.
		/// </summary>
		private readonly static double[] bld = new double[]{
																.9992621049926098,
																.9955569697904981,
																.9880357945340772,
																.9766639214595175,
																.9616149864258425,
																.9429745712289743,
																.9207471152817016,
																.8949919978782753,
																.8658470652932756,
																.833442628760834,
																.7978737979985001,
																.7592592630373576,
																.7177664068130843,
																.6735663684734684,
																.6268100990103174,
																.577662930241223,
																.5263252843347191,
																.473002731445715,
																.4178853821930377,
																.36117230580938786,
																.30308953893110785,
																.24386688372098844,
																.1837189394210489,
																.1228646926107104,
																.06154448300568508,
																0.0
		};

		/// <summary>
		/// Holds 13 weights, one for each nonnegative node of the 25-point Gauss rule embedded in
		/// the Kronrod rule, center included, which is why it is half the length of bld and blf.
		/// </summary>
		private readonly static double[] ble = new double[]{
															   .011393798501026288,
															   .026354986615032137,
															   .040939156701306316,
															   .054904695975835194,
															   .06803833381235691,
															   .08014070033500102,
															   .09102826198296365,
															   .10053594906705064,
															   .10851962447426365,
															   .11485825914571164,
															   .11945576353578477,
															   .12224244299031004,
															   .12317605372671545	};
		/// <summary>
		/// Holds one Kronrod weight per entry of bld, 26 in all, the last belonging to the center
		/// node 0.
		/// </summary>
		private readonly static double[] blf = new double[]{
															   .001987383892330316,
															   .005561932135356714,
															   .009473973386174152,
															   .013236229195571676,
															   .0168478177091283,
															   .020435371145882834,
															   .024009945606953215,
															   .02747531758785174,
															   .030792300167387487,
															   .034002130274329335,
															   .03711627148341554,
															   .04008382550403238,
															   .04287284502017005,
															   .04550291304992179,
															   .04798253713883671,
															   .05027767908071567,
															   .05236288580640747,
															   .05425112988854549,
															   .055950811220412316,
															   .057437116361567835,
															   .058689680022394206,
															   .05972034032417406,
															   .06053945537604586,
															   .061128509717053046,
															   .061471189871425316,
															   .061580818067832936		};
		#endregion

		#region Methods
		public override int Order
		{
			// Counts every node once the stored half is mirrored: 25 positive, 25 negative and the
			// center.
			get { return 51; }
		}
		/// <summary>
		/// Gets the abscissas of the rule.
		/// </summary>
		protected override double[] O()
		{
			// Returns the static array itself rather than a copy, so a write through the result
			// changes the table for every instance.
			return bld;
		}
		/// <summary>
		/// Gets the weights of the Gauss rule.
		/// </summary>
		protected override double[] V()
		{
			// Shares its array the same way as O.
			return ble;
		}
		/// <summary>
		/// Gets the weights of the Kronrod rule.
		/// </summary>
		protected override double[] Z()
		{
			return blf;
		}
		#endregion
	}
}
