/*
 * A wallet pass profile, identified by Code, built as a tree of sections: shared brand, colors,
 * barcode and links, then Apple and Google image sets and options. Every nested section is created
 * by its property initializer, so a new profile can be read down to any leaf without null checks;
 * a setter can still replace a section with null. All types are sealed and hold data only.
 */
using System;

namespace lorlaVel.Entities.Loyalty
{
	public sealed class WalletProfile : IEntity, IReferenceEntity
	{
		public Guid Uid { get; set; }

		public string Code { get; set; }

		public bool IsDefault { get; set; }

		/// <summary>
		/// Defaults to "1.0" unless the caller sets another schema version.
		/// </summary>
		public string SchemaVersion { get; set; } = "1.0";

		public CommonSection Common { get; set; } = new CommonSection();

		public AppleSection Apple { get; set; } = new AppleSection();

		public GoogleSection Google { get; set; } = new GoogleSection();
	}

	public sealed class CommonSection
	{
		public string Brand { get; set; }

		public Colors Colors { get; set; } = new Colors();

		public BarcodeDefinition Barcode { get; set; } = new BarcodeDefinition();

		public Links Links { get; set; } = new Links();
	}

	public sealed class Colors
	{
		/// <summary>
		/// Defaults are hex RGB strings: black foreground, white background and dark gray label
		/// text.
		/// </summary>
		public string Foreground { get; set; } = "#000000";

		public string Background { get; set; } = "#FFFFFF";

		public string Label { get; set; } = "#333333";
	}

	public sealed class BarcodeDefinition
	{
		public BarcodeFormat Format { get; set; }

		/// <summary>
		/// Encoding defaults to UTF-8; Format has no initializer, so it holds the enum's default
		/// value.
		/// </summary>
		public string Encoding { get; set; } = "UTF-8";
	}

	public sealed class Links
	{
		public string TermsUrl { get; set; }

		public string SupportUrl { get; set; }

		public string PrivacyUrl { get; set; }
	}

	public sealed class AppleSection
	{
		public AppleImages Images { get; set; } = new AppleImages();

		public bool AllowSharing { get; set; }
	}

	public sealed class AppleImages
	{
		public string Icon { get; set; }

		public string Icon2x { get; set; }

		public string Logo { get; set; }

		public string Thumbnail { get; set; }

		public string Footer { get; set; }

		public string Strip { get; set; }

		public string Background { get; set; }

	}

	public sealed class GoogleSection
	{
		public string IssuerName { get; set; }

		public string ProviderName { get; set; }

		public string OfferTitle { get; set; }

		public GoogleImages Images { get; set; } = new GoogleImages();

		public bool SmartTapEnabled { get; set; }

	}

	public sealed class GoogleImages
	{
		public string LogoUri { get; set; }

		public string HeroUri { get; set; }

	}
}
