/*
 * Marks a class with client ids; AllowMultiple lets one class carry several, and the parameterless
 * form leaves ClientId at zero.
 */
using System;

namespace lorlaVel.Reporting
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CustomReportAttribute : Attribute
    {
        public int ClientId;

	    public CustomReportAttribute()
	    {
	    }

	    public CustomReportAttribute(int clientId)
	    {
		    ClientId = clientId;
	    }
    }
}
