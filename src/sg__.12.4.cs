internal sealed partial class sg_煎 : sg_鿼
{
    /// <summary>
    /// Builds the range and forward entries for an argument, using either the
    /// current or the legacy row and column limits.
    /// </summary>
    private void InitializeEntries(sg_啌.ArgumentInfo
      pData,
      bool pProc,
      bool pResetIfF,
      bool pLegacyLimits,
      out sg_啌.䬇.龻 pEntry, out sg_啌.䬇.龻 pForward)
    {
        sg_煎.Context context = 뜒();
        context.eao.edf = pResetIfF;
        context.eao.ede.鳮(pProc);

        // Limits are zero-based maximum indexes: 1048575 and 16383 give 1,048,576 rows and 16,384
        // columns in the modern format.
        if (!pLegacyLimits)
        {
            context.eao.ede.dhz = 1048575u;
            context.eao.ede.dia = 16383u;
        }
        else
        {
            // Legacy limits are 65535 and 255, giving 65,536 rows and 256 columns.
            context.eao.ede.dhz = ushort.MaxValue;
            context.eao.ede.dia = byte.MaxValue;
        }

        context.eao.ecm.鳮(false);
        context.eao.ecz.ꆙ(0);
        if (pData.셗())
        {
            context.eao.ede.鳮(sg_啌.䬇.鷝.둅);
            context.eao.ede.鷝(1u);
            context.eao.ede.ꂪ(2u);
        }
        // Runs after all defaults are set, so values written by 粂 override them.
        pData.粂(ref context.eao);
        pEntry = context.eao.ede;
        pForward = context.eao.ecm;
    }
}
