/*
 * Marketing and catalog data for a service. It holds descriptions, a category, a logo, a help
 * video title and URL, a product code, an optional trial length in days, and engagement type codes
 * for activate, deactivate and provision.
 */
using lorlaVel.Commands;
using System;

namespace lorlaVel.Entities.ServiceIntegration
{
	public class ServiceMarketingInfo : IServiceMarketingInfo
	{
		public ServiceMarketingInfo()
		{
		}

		public Guid Uid { get; set; }

		public string ShortDescription { get; set; }

		public string LongDescription { get; set; }

		public string Category { get; set; }

		public string LogoUrl { get; set; }

		public string ProvisioningHelpVideoTitle { get; set; }
		public string ProvisioningHelpVideoUrl { get; set; }

		public string ProductCode { get; set; }

		/// <summary>
		/// Nullable, so an unset trial length stays distinct from zero days.
		/// </summary>
		public int? SubscriptionTrialDays { get; set; }

		public string ActivateEngagementTypeCode { get; set; }
		public string DeactivateEngagementTypeCode { get; set; }
		public string ProvisionEngagementTypeCode { get; set; }
	}
}
