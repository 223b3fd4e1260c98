/*
 * Holds a service's marketing details: product code, optional trial days, engagement type codes
 * for activate, deactivate and provision, descriptions, category, logo and help video.
 */
using System;

namespace lorlaVel.Entities.ServiceIntegration
{
	public interface IServiceMarketingInfo
	{
		Guid Uid { get; set; }
		String ProductCode { get; set; }
		Int32? SubscriptionTrialDays { get; set; }
		String ActivateEngagementTypeCode { get; set; }
		String DeactivateEngagementTypeCode { get; set; }
		String ProvisionEngagementTypeCode { get; set; }
		String ShortDescription { get; set; }
		String LongDescription { get; set; }
		String Category { get; set; }
		String LogoUrl { get; set; }
		String ProvisioningHelpVideoTitle { get; set; }
		String ProvisioningHelpVideoUrl { get; set; }
	}
}
