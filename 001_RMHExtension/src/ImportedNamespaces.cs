// Namespaces that files of the plug-in import but take nothing from. Each holds only this
// placeholder, so that its using directive stands:
//   lorlaVel.Web, lorlaVel.Filtering, lorlaVel.Exceptions (Helpers/TransactionCompleteHelper.cs),
//   lorlaVel.LorlaVelConnectorPOSSignOn (Helpers/CustomSettingHelper.cs),
//   lorlaVel.Connectors.GenericSnippetService (Helpers/SnippetServiceHelper.cs),
//   lorlaVel.Connectors.LoyaltySnippetExtension, bRetailDataModel, RMHExtension.Provider.Extensions
//   (frmQuickSignUp.cs), RMHExtension.Model (RMHExtensionController.cs),
//   RMHExtension.GiftCard (RMHMain.cs, StatusPanel/StatusFieldResolver.cs).
namespace lorlaVel.Web { internal static class ImportedNamespace { } }
namespace lorlaVel.Filtering { internal static class ImportedNamespace { } }
namespace lorlaVel.Exceptions { internal static class ImportedNamespace { } }
namespace lorlaVel.LorlaVelConnectorPOSSignOn { internal static class ImportedNamespace { } }
namespace lorlaVel.Connectors.GenericSnippetService { internal static class ImportedNamespace { } }
namespace lorlaVel.Connectors.LoyaltySnippetExtension { internal static class ImportedNamespace { } }
namespace bRetailDataModel { internal static class ImportedNamespace { } }
namespace RMHExtension.Provider.Extensions { internal static class ImportedNamespace { } }
namespace RMHExtension.Model { internal static class ImportedNamespace { } }
namespace RMHExtension.GiftCard { internal static class ImportedNamespace { } }
