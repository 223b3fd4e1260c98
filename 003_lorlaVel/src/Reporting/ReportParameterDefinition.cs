using System;
using System.Collections.Generic;

namespace lorlaVel.Reporting
{
	/// <summary>
	/// This POCO (Plain Old CLR Object) entity is BACKED by the ReportParameter
	/// attribute but used as an entity in a ReportDefinition.  This entity is created based on the attribute values prior
	/// to usage.  It contains a ValidValues propoerty that is filled in by executing the custom values class (if specified)
	/// as part of the process to fill in the full definition.  For list parameter types, the client will choose from one
	/// or many of these values and provide one or more into the ReportParameter.Value parameter.
	/// </summary>
	public class ReportParameterDefinition : lorlaVelReferenceEntity
	{
		public ParameterType ParameterType { get; set; }
		public Int32 Order { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public String HelperText { get; set; }
		public bool IsRequired { get; set; }
		public bool IsInternal { get; set; }
		public object DefaultValue { get; set; }
		public IList<KeyValuePair<Int32, String>> ValidValues { get; set; }
		public IList<KeyValuePair<Int32, String>> DefaultValues { get; set; }

		/// <summary>
		/// ValidValues and DefaultValues stay null until they are filled from a custom values
		/// class. Order starts at 1.
		/// </summary>
		public ReportParameterDefinition()
		{
			DefaultValue = null;
			ValidValues = null;
			DefaultValues = null;
			Order = 1;
		}
	}
}
