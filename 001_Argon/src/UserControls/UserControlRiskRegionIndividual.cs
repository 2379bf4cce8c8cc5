/*
 * Positions a pointer panel along a horizontal risk scale according to a probability of fatality,
 * and labels it with that value. Initialise and the resize handler derive the pixel bounds of the
 * middle region from the current control widths. UpdateRiskRegionIndividual asks the calculator
 * for a risk state, moves the panel and optionally highlights the end images. It also stores the
 * value so that a resize can redraw it, until DisableResultsIndividual hides the results again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Argon.CalculatorDataStructures;
using Argon.Enumerations;
using Argon.Utilities;

namespace Argon.UserControls
{
	public partial class UserControlRiskRegionIndividual : UserControl
	{
		private const int ArrowPositionGood = 27;
		private const int ArrowPositionMin = 45;
		private int myArrowPositionMax;
		private int myArrowPositionBad;
		private double myProbabilityFatality;
		private bool myResultsShown;

		public bool AllowHighlighting { get; set; }

		public UserControlRiskRegionIndividual()
		{
			InitializeComponent();
			myArrowPositionMax = 0;
			myArrowPositionBad = 0;
			myProbabilityFatality = 0;
			AllowHighlighting = true;
		}

		public void Initialise()
		{
			UpdateRiskRangeArrowPointerLocations();
		}

		private void UpdateRiskRangeArrowPointerLocations()
		{
			// The middle region starts at ArrowPositionMin and spans its panel width less 2
			// pixels; for example, a width of 200 gives a maximum of 243.
			myArrowPositionMax = ArrowPositionMin + panelAlaraRegion.Width - 2;
			// The intolerable position sits one pixel past the maximum plus half the intolerable
			// image width, roughly centring the pointer on that image.
			myArrowPositionBad = myArrowPositionMax + 1 + pictureBoxRiskIntolerable.Width / 2;
		}

		public void DisableResultsIndividual()
		{
			labelMinTargetRange.Visible = false;
			labelMaxTargetRange.Visible = false;
			panelDesignProbabilityFatality.Visible = false;
			myResultsShown = false;
		}

		/// <summary>
		/// Populates the risk pointer box with the risk associated with the probability of fatality
		/// </summary>
		/// <param name="probabilityFatality">Probability of fatality</param>
		public RiskStateEnum UpdateRiskRegionIndividual(double probabilityFatality)
		{
			myProbabilityFatality = probabilityFatality;
			myResultsShown = true;
			var riskState = ArgonCalculator.DetermineRiskStateIndividual(probabilityFatality);

			labelMinTargetRange.Visible = true;
			labelMaxTargetRange.Visible = true;
			labelMinTargetRange.Text = 1e-06.ToString("#.#e+0");
			labelMaxTargetRange.Text = 0.0001.ToString("#.#e+0");

			if (AllowHighlighting)
			{
				// Both highlights are cleared first so that a colour from an earlier state does
				// not persist.
				highlighter1.SetHighlightColor(pictureBoxRiskNegligible, DevComponents.DotNetBar.Validator.eHighlightColor.None);
				highlighter1.SetHighlightColor(pictureBoxRiskIntolerable, DevComponents.DotNetBar.Validator.eHighlightColor.None);
			}

			Point newArrowPosition = new Point(pictureBoxArrow.Location.X, pictureBoxArrow.Location.Y);
			switch (riskState)
			{
				case RiskStateEnum.Negligible:
					newArrowPosition.X = ArrowPositionGood;


					if (AllowHighlighting)
					{
						highlighter1.SetHighlightColor(pictureBoxRiskNegligible, DevComponents.DotNetBar.Validator.eHighlightColor.Green);
					}

					break;

				case RiskStateEnum.ALARP:
					// Maps log10 of the value across the two decades from 1e-6 to 1e-4 onto 0..1;
					// for example, 1e-5 gives 0.5, which with a maximum of 243 places X at 45 + 99
					// = 144.
					double alaraRegionRatio = Math.Log10(myProbabilityFatality / 1e-06) / 2d;
					newArrowPosition.X = ArrowPositionMin + (int)((myArrowPositionMax - ArrowPositionMin) * alaraRegionRatio);

					break;

				case RiskStateEnum.Intolerable:
					newArrowPosition.X = myArrowPositionBad;

					if (AllowHighlighting)
					{
						highlighter1.SetHighlightColor(pictureBoxRiskIntolerable, DevComponents.DotNetBar.Validator.eHighlightColor.Red);
					}

					break;
			}
			// Only X moves; the panel keeps its own vertical position.
			newArrowPosition.Y = panelDesignProbabilityFatality.Location.Y;
			panelDesignProbabilityFatality.Location = newArrowPosition;
			string probabilityFatalityText = myProbabilityFatality.ToString("#.#e+0");
			// A value slightly above 1e-6, such as 1.04e-6, formats to the same text as the lower
			// bound, so it is prefixed with ">".
			if ((probabilityFatalityText == 1e-06.ToString("#.#e+0")) && (myProbabilityFatality > 1e-06))
			{
				probabilityFatalityText = ">" + probabilityFatalityText;
			}
			labelDesignFatality.Text = probabilityFatalityText;
			panelDesignProbabilityFatality.Visible = true;
			return riskState;
		}

		private void UserControlRiskRegion_Resize(object sender, System.EventArgs e)
		{
			UpdateRiskRangeArrowPointerLocations();
			// The redraw is skipped after results are disabled, because UpdateRiskRegionIndividual
			// would make the pointer visible again.
			if (myResultsShown)
			{
				UpdateRiskRegionIndividual(myProbabilityFatality);
			}
		}

		public void ReverseControlsZOrder()
		{
			this.Controls.ZOrderControls();
			this.Controls.ReverseZOrderControls();
		}
	}
}
