/*
 * Wraps one rule description, set in the constructor and read-only after that.
 */
namespace lorlaVel.Entities.ModelFramework
{
	public class BusinessRule
	{
		private string _ruleDescription;

		public BusinessRule(string ruleDescription)
		{
			this._ruleDescription = ruleDescription;
		}

		public string RuleDescription
		{
			get { return this._ruleDescription; }
		}
	}
}
