/*
 * Builds the grid and secondary settings sections from a fresh state: grid size and flag defaults
 * come first, then an optional override, and the source gets the last say before both sections are
 * returned.
 */
namespace SpreadsheetGear
{
	internal sealed partial class WorkbookInitializer : WorkbookInitializerBase
	{
        #region Private Methods

        private void CreateSettings(WorkbookModel.SettingsSource source, bool gridFlag, bool enableOptions, bool useLegacyLimits, out WorkbookModel.Settings.Section gridSettings, out WorkbookModel.Settings.Section secondarySettings)
        {
            State state = this.CreateState();
            state.Options.Enabled = enableOptions;
            state.Options.Grid.SetFlag(gridFlag);
            // The useLegacyLimits flag only chooses between the two grid sizes.
            if (!useLegacyLimits)
            {
                // Last row and column index of the larger grid.
                state.Options.Grid.LastRow = 1048575;
                state.Options.Grid.LastColumn = 16383;
            }
            else
            {
                // Last row and column index of the legacy grid.
                state.Options.Grid.LastRow = 65535;
                state.Options.Grid.LastColumn = 255;
            }
            state.Options.Secondary.SetFlag(false);
            state.Options.Extra.SetValue(0);
            // These override values are set before ApplyTo, so the source can still change them.
            if (source.IsOverrideEnabled())
            {
                state.Options.Grid.SetMode(WorkbookModel.Settings.Mode.Override);
                state.Options.Grid.SetPrimaryValue(1);
                state.Options.Grid.SetSecondaryValue(2);
            }
            source.ApplyTo(ref state.Options);
            // Both sections are read after ApplyTo, so they carry its changes.
            gridSettings = state.Options.Grid;
            secondarySettings = state.Options.Secondary;
        }

        #endregion
    }
}
