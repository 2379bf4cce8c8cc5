/*
 * Extends the widget wrapper state with the UserControl that renders it, so a wrapper's data and
 * its view move together.
 */
using System.Windows;
using System.Windows.Controls;
using GeneralModuleUi.Dto;
using BelnoVia.Dto;
using BelnoVia.Redux.State;

namespace BelnoVia.Mvvm.Models
{
	public class WidgetWrapperModel : WidgetWrapperState
	{
		public UserControl Ui { get; }

		public WidgetWrapperModel(
			WidgetWrapperId wrapperId,
			string originalLabel,
			int left,
			int top,
			int zIndex,
			double width,
			double height,
			WidgetContentState content,
			SystemState relatedSystem,
			UserControl ui)
			: base(wrapperId, originalLabel, left, top, zIndex, width, height, content, relatedSystem)
		{
			Ui = ui;
		}

		/// <summary>
		/// Copies every field of an existing wrapper state, with WidgetZIndex going to zIndex, and
		/// attaches ui. The chained constructor then passes all of them to the base.
		/// </summary>
		public WidgetWrapperModel(WidgetWrapperState wrapperState, UserControl ui) : this(wrapperState.WidgetWrapperId,
			wrapperState.OriginalLabel, wrapperState.Left, wrapperState.Top, wrapperState.WidgetZIndex,
			wrapperState.Width, wrapperState.Height, wrapperState.Content, wrapperState.RelatedSystem, ui)
		{ }
	}
}
