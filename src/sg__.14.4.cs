internal sealed partial class sg_羒 : ka
{
    /// <summary>
    /// Builds a fresh state from efx, sets its options and limits, lets source fill it through 裦,
    /// then returns its ejz and ejh members as the two references.
    /// </summary>
    private void 쐲(sg_桀.ur source, bool firstOption, bool secondOption, bool useLegacyLimits, out sg_桀.徳.욇 firstReference, out sg_桀.徳.욇 secondReference)
    {
        var state = efx();
        state.ehj.eka = secondOption;
        state.ehj.ejz.쐲(firstOption);
        // Legacy mode sets the smaller values, 65535 and 255, for dme and dmf.
        if (!useLegacyLimits)
        {
            state.ehj.ejz.dme = 1048575;
            state.ehj.ejz.dmf = 16383;
        }
        else
        {
            state.ehj.ejz.dme = 65535;
            state.ehj.ejz.dmf = 255;
        }

        state.ehj.ejh.쐲(false);
        state.ehj.eju.정(0);
        if (source.Ↄ())
        {
            state.ehj.ejz.쐲(sg_桀.徳.쓹.힡);
            state.ehj.ejz.쓹(1);
            state.ehj.ejz.읎(2);
        }

        // Runs after every preset above, so source.裦 sees the chosen limits and options.
        source.裦(ref state.ehj);
        firstReference = state.ehj.ejz;
        secondReference = state.ehj.ejh;
    }
}
