/*
 * Keeps validation rules for objects of type T, with at most one rule per property name when rules
 * are added through AddCustom, which replaces any existing rule of that name. AddRange builds
 * bounds checks on top of AddCustom. Apply evaluates rules against an object and yields the error
 * texts of the ones that fail.
 */
using System.Collections.ObjectModel;

namespace GeneralModuleUi.Dto.Validation;

public sealed class RuleCollection<T> : Collection<Rule<T>>
{
	private object _lock = new object();

	public void AddCustom(string propertyName, Func<T, string> error, Func<T, bool> rule)
	{
		lock (_lock)
		{
			//remove any rule with particular name
			Rule<T> rulePrevious = this.SingleOrDefault(r => r.PropertyName == propertyName);
			if (rulePrevious != null)
			{
				Remove(rulePrevious);
			}

			//add the rule then
			Add(new DelegateRule<T>(propertyName, error, rule));
		}
	}

	public void AddRange(string propertyName, string propertyNameLocalized, Func<T, double> getFrom, Func<T, double> getTo, Func<T, float> getProperty, bool isLeftStrict = true, bool isRightStrict = true)
	{
		// Fails for NaN, and a true strict flag makes that bound inclusive. With from 0, to 10 and
		// both flags true, 10 passes and 10.5 fails; with isRightStrict false, 10 fails too.
		bool IsValid(T x)
			=> !float.IsNaN(getProperty(x)) &&
			   ((isLeftStrict && getProperty(x) >= (float)getFrom(x)) ||
			   (!isLeftStrict && getProperty(x) > (float)getFrom(x))) &&
			   ((isRightStrict && getProperty(x) <= (float)getTo(x)) ||
			    (!isRightStrict && getProperty(x) < (float)getTo(x)));

		AddCustom(propertyName, instance => $"{propertyNameLocalized} {Resources.Localization.ValidationRule_Range_Body} {(isLeftStrict ? "<" : "(")} {getFrom(instance)}; {getTo(instance)} {(isRightStrict ? ">" : ")")}", IsValid);
	}

	public void AddRange(string propertyName,
		string propertyNameLocalized,
		double from,
		double to, Func<T, float> getProperty,
		bool isLeftStrict = true,
		bool isRightStrict = true)
		=> AddRange(propertyName, propertyNameLocalized, x => from, x => to, getProperty, isLeftStrict, isRightStrict);


	/// <summary>
	/// The lock only guards taking the snapshot when enumeration starts, so rules added or removed
	/// afterwards do not affect it. An empty or null propertyName applies every rule.
	/// </summary>
	public IEnumerable<string> Apply(T obj, string propertyName)
	{
		//make it thread safe
		List<Rule<T>> rulesSnapshot;

		lock (_lock)
		{
			if (Count == 0)
				yield break;

			rulesSnapshot = this.ToList();
		}

		//iterate over the copy
		foreach (var rule in rulesSnapshot)
		{
			if (string.IsNullOrEmpty(propertyName) || (rule != null && rule.PropertyName == propertyName))
			{
				//evaluate the rule
				if (!rule.Apply(obj))
				{
					//if it doesn't hold true return the error text
					yield return rule.Error(obj);
				}
			}
		}
	}
}
