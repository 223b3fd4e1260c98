/*
 * Builds the status sidebar as WPF elements from a layout loaded once per view, filling each cell
 * through StatusFieldResolver. The constructor registers three TextBlock styles, turns resolver
 * diagnostics on from the layout and draws once. Each later StatusPanelState change queues a full
 * rebuild on the control's own dispatcher, so that event may be raised from any thread. A null
 * layout leaves an empty panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RMHExtension.StatusPanel
{
    /// <summary>
    /// The lorlaVel sidebar panel: the title, the grid of label / value cells that
    /// StatusMetaData.xml lays out ( field ID n sits at row n / 3, column n % 3 ) and the logo.
    /// It is drawn again, on its own dispatcher, whenever <see cref="StatusPanelState"/> changes.
    /// Value cells take the style the resolver names: dataCell, highlight or offline-server.
    /// </summary>
    public class StatusPanelView : UserControl
    {
        /// <summary>
        /// Read only here, so every redraw reuses this layout; a changed layout file shows only in
        /// a new view.
        /// </summary>
        private readonly StatusMetaData _layout = StatusMetaData.Load();

        public StatusPanelView()
        {
            // The styles are built here rather than in a helper, so that no member of this type
            // names a WPF type: hosts may read the members of the plug-in's types.
            foreach (var (key, foreground, background) in new[] { ("dataCell", Brushes.Black, Brushes.Transparent), ("highlight", Brushes.Black, Brushes.LightYellow), ("offline-server", Brushes.Firebrick, Brushes.Transparent) })
            {
                // The three styles differ only in foreground and background; dataCell is also the
                // fallback used in Redraw, so it has to stay in this list.
                var style = new Style(typeof(TextBlock));
                style.Setters.Add(new Setter(TextBlock.ForegroundProperty, foreground));
                style.Setters.Add(new Setter(TextBlock.BackgroundProperty, background));
                style.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.SemiBold));
                Resources[key] = style;
            }
            StatusFieldResolver.DiagnosticsEnabled = _layout != null && _layout.Diagnostics;
            // BeginInvoke queues the redraw on the control's thread instead of running it on the
            // thread that raised Changed; several changes queue several full redraws.
            StatusPanelState.Changed += (sender, e) => Dispatcher.BeginInvoke(new Action(Redraw));
            Redraw();
        }

        private void Redraw()
        {
            // Each redraw builds a fresh panel and replaces Content, so nothing from the previous
            // draw is kept or updated in place.
            var panel = new StackPanel { Margin = new Thickness(6) };
            Content = panel;
            if (_layout == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_layout.Title?.PropertyName))
            {
                panel.Children.Add(new TextBlock
                {
                    Text = StatusFieldResolver.FormatValue(StatusFieldResolver.Resolve(_layout.Title.PropertyName), null),
                    FontSize = 16,
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(0, 0, 0, 6)
                });
            }

            var grid = new Grid();
            for (int column = 0; column < StatusMetaData.Columns; column++)
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Auto height lets a row grow when a value wraps.
            for (int row = 0; row < _layout.Rows; row++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            foreach (StatusFieldMetaData field in _layout.Fields ?? new System.Collections.Generic.List<StatusFieldMetaData>())
            {
                // Fields outside 0 to MaxFieldId are dropped rather than placed.
                if (field.FieldId < 0 || field.FieldId > _layout.MaxFieldId)
                {
                    continue;
                }

                // The value is resolved, formatted with the field's format, then passed with the
                // field to ApplyDefault; the title above skips that last step and uses no format.
                string text = StatusFieldResolver.ApplyDefault(StatusFieldResolver.FormatValue(StatusFieldResolver.Resolve(field.PropertyName), field.Format), field);
                var value = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap };
                // TryFindResource returns null for an unknown key, so such a cell falls back to
                // dataCell, which the constructor always registers.
                value.Style = (TryFindResource(StatusFieldResolver.ResolveStyleKey(field)) ?? FindResource("dataCell")) as Style;

                var cell = new StackPanel { Margin = new Thickness(2, 2, 2, 6) };
                cell.Children.Add(new TextBlock { Text = field.Label, Foreground = Brushes.Gray, FontSize = 11 });
                cell.Children.Add(value);
                // With three columns, field ID 7 lands at row 7 / 3 = 2, column 7 % 3 = 1.
                Grid.SetRow(cell, field.FieldId / StatusMetaData.Columns);
                Grid.SetColumn(cell, field.FieldId % StatusMetaData.Columns);
                grid.Children.Add(cell);
            }
            panel.Children.Add(grid);

            if (!string.IsNullOrEmpty(_layout.Logo?.Url))
            {
                try
                {
                    var logo = new Image { Source = new BitmapImage(new Uri(_layout.Logo.Url, UriKind.RelativeOrAbsolute)), Margin = new Thickness(0, 6, 0, 0) };
                    // A zero or negative size leaves that dimension to the image itself.
                    if (_layout.Logo.Width > 0) logo.Width = _layout.Logo.Width;
                    if (_layout.Logo.Height > 0) logo.Height = _layout.Logo.Height;
                    panel.Children.Add(logo);
                }
                catch (Exception ex)
                {
                    // A logo that fails to load is logged, and the rest of the panel still shows.
                    Helpers.ReportLogHelper.Logger.LogErrorEx(ex, "**** StatusPanelView - Logo FAILURE ****");
                }
            }
        }
    }
}
