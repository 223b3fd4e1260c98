using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using RetailHero.POS.Core.Shared.Contracts.Extensions;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RMHExtension.Helpers;

namespace RMHExtension.StatusPanel
{
    /// <summary>
    /// The lorlaVel "Status" sidebar panel. <see cref="InfoPanelContent"/> is built on first use and reused
    /// afterwards, and <see cref="IsVisible"/> tells the host whether the panel is shown.
    /// </summary>
    [Export(typeof(ICustomInfoPanelContent))]
    [Export(typeof(ICustomInfoExtendPanelContent))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LorlaVelStatusPanel : ICustomInfoPanelContent, ICustomInfoExtendPanelContent
    {
        /// <summary>The panel title - lorlaVel's panel identity.</summary>
        public const string PanelTitle = "lorlaVel";

        // Built once and reused.
        private UIElement _content;

        /// <summary>
        /// Visible by default; only the host flips this flag.
        /// </summary>
        private bool _isVisible = true;

        /// <see cref="ICustomInfoPanelContent.Title"/>
        public string Title => PanelTitle;

        /// <summary>
        /// Makes the lorlaVel panel the transaction's selected sidebar panel.
        ///
        /// Kept tolerant on purpose: <c>SelectedInfoPanelTitle</c> is not part of the view model contract, so it is
        /// set by reflection - and a missing or read-only property must not break the rest of the extension.
        /// </summary>
        public static void MakeDefaultPanel(ITransactionViewModel transactionViewModel)
        {
            // A null view model is a silent no-op, with nothing logged.
            if (transactionViewModel == null) return;

            try
            {
                // Guard on CanWrite so a rename, removal or missing setter is a logged no-op.
                PropertyInfo selectedPanelProperty = transactionViewModel.GetType()
                                                                         .GetProperty("SelectedInfoPanelTitle");

                // A missing property or one without a setter is logged at info level and skipped,
                // so the host keeps its own panel selection.
                if (selectedPanelProperty == null || !selectedPanelProperty.CanWrite)
                {
                    ReportLogHelper.Logger.LogInfo(
                        "lorlaVel status panel could not be made the default - SelectedInfoPanelTitle is not settable on "
                        + transactionViewModel.GetType().FullName);
                    return;
                }

                // The title is the value written, so the host picks this panel by matching its
                // Title.
                selectedPanelProperty.SetValue(transactionViewModel, PanelTitle, null);
            }
            catch (Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** LorlaVelStatusPanel - MakeDefaultPanel FAILURE ****");
            }
        }

        // -----------------------------------------------------------------------------------------
        // ICustomInfoPanelContent

        /// <see cref="ICustomInfoPanelContent.InfoPanelContent"/>
        public UIElement InfoPanelContent
        {
            get
            {
                try
                {
                    // The view is built on the first read and the same instance is handed back on
                    // every later read; if construction throws, null is returned and the next read
                    // tries again.
                    return _content ?? (_content = new StatusPanelView());
                }
                catch (Exception ex)
                {
                    ReportLogHelper.Logger.LogErrorEx(ex, "**** LorlaVelStatusPanel - InfoPanelContent FAILURE ****");

                    return null;
                }
            }
        }

        /// <see cref="ICustomInfoPanelContent.IsVisible"/>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
    }
}
