/*
 * Holds one change as a record of fields: the workbook set, workbook, sheet, range, window infos
 * and chart involved, plus a change kind and several state values. Apart from two derived checks
 * and the owner handling, each member reads or writes a single field. 査 and 栌 derive booleans from
 * the change kind and its detail values. A separate flag keeps 梥 returning null until an owner has
 * been assigned. sg_橎 uses 梥 to skip one listener when it forwards a change.
 */
using System.Runtime.CompilerServices;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal class sg_樽
{
    private sg_槨 owner;

    private SpreadsheetGear.IWorkbookSet workbookSet;

    private SpreadsheetGear.IWorkbook workbook;

    private ISheet sheet;

    private IRange range;

    private IWorkbookWindowInfo workbookWindowInfo;

    private IWorksheetWindowInfo worksheetWindowInfo;

    private IChart chart;
    
    private sg_澍 paneState;

    private sg_灈 viewState;

    private sg_棺 changeKind;

    private sg_瓿 changeScope;
    
    private sg_瓝 structureChange;

    private sg_甐 selectionState;

    private sg_甡 sheetChange;

    private sg_瓌 cellState;

    private sg_璪 splitState;

    private sg_璻 windowState;

    private sg_璙 displayState;

    private sg_璈 outlineState;

    /// <summary>
    /// Set only by 査(sg_槨). Once any owner has been assigned, including null, it stays true.
    /// </summary>
    private bool hasOwner;

    private sg_瘱 position;


    [SpecialName]
    internal bool 査()
    {
        // True for kind 梶, or for kind 梥 when structureChange is 査. Every other combination gives
        // false.
        return changeKind == sg_棺.梶
            || (changeKind == sg_棺.梥 && structureChange == sg_瓝.査);
    }
    
    [SpecialName]
    internal bool 栌()
    {
        // The seven kinds listed first always give false. 棺 gives false only when sheetChange is
        // the zero value, and 梥 only when structureChange is. For example, kind 梥 with a zero
        // structureChange gives false, while 梥 with a nonzero one gives true, as does any unlisted
        // kind.
        switch (栝())
        {
            case sg_棺.栮:
            case sg_棺.栿:
            case sg_棺.梶:
            case sg_棺.検:
            case sg_棺.椾:
            case sg_棺.榵:
            case sg_棺.槗:
                return false;
            case sg_棺.棺:
                if (梃() == 0)
                {
                    return false;
                }
                break;
            case sg_棺.梥:
                if (梔() == 0)
                {
                    return false;
                }
                break;
        }
        return true;
    }
    
    [SpecialName]
    internal sg_棺 栝()
    {
        return changeKind;
    }
    
    [SpecialName]
    internal void 査(sg_棺 A_0)
    {
        changeKind = A_0;
    }
    
    [SpecialName]
    internal void 査(sg_璈 A_0)
    {
        outlineState = A_0;
    }
    
    [SpecialName]
    internal void 査(IChart A_0)
    {
        chart = A_0;
    }
    
    [SpecialName]
    internal void 査(sg_璙 A_0)
    {
        displayState = A_0;
    }
    
    [SpecialName]
    internal void 査(sg_瘱 A_0)
    {
        position = A_0;
    }

    /// <summary>
    /// Updates the existing position object in place rather than replacing it, so a position must
    /// already have been set through 査(sg_瘱).
    /// </summary>
    internal void 査(int A_0, int A_1)
    {
        position.栝(A_0);
        position.栮(A_1);
    }
    
    [SpecialName]
    internal IRange 栮()
    {
        return range;
    }
    
    [SpecialName]
    internal void 査(IRange A_0)
    {
        range = A_0;
    }
    
    [SpecialName]
    internal sg_璪 栿()
    {
        return splitState;
    }
    
    [SpecialName]
    internal void 査(sg_璪 A_0)
    {
        splitState = A_0;
    }
    
    [SpecialName]
    internal void 査(sg_灈 A_0)
    {
        viewState = A_0;
    }
    
    [SpecialName]
    internal sg_澍 桐()
    {
        return paneState;
    }
    
    [SpecialName]
    internal void 査(sg_澍 A_0)
    {
        paneState = A_0;
    }
    
    [SpecialName]
    internal sg_璻 桡()
    {
        return windowState;
    }
    
    [SpecialName]
    internal void 査(sg_璻 A_0)
    {
        windowState = A_0;
    }
    
    [SpecialName]
    internal void 査(ISheet A_0)
    {
        sheet = A_0;
    }
    
    [SpecialName]
    internal sg_瓌 桲()
    {
        return cellState;
    }
    
    [SpecialName]
    internal void 査(sg_瓌 A_0)
    {
        cellState = A_0;
    }
    
    [SpecialName]
    internal void 査(IWorksheetWindowInfo A_0)
    {
        worksheetWindowInfo = A_0;
    }
    
    [SpecialName]
    internal sg_甡 梃()
    {
        return sheetChange;
    }
    
    [SpecialName]
    internal void 査(sg_甡 A_0)
    {
        sheetChange = A_0;
    }
    
    [SpecialName]
    internal void 査(IWorkbook A_0)
    {
        workbook = A_0;
    }
    
    [SpecialName]
    internal sg_瓝 梔()
    {
        return structureChange;
    }
    
    [SpecialName]
    internal void 査(sg_瓝 A_0)
    {
        structureChange = A_0;
    }
    
    [SpecialName]
    internal void 査(IWorkbookWindowInfo A_0)
    {
        workbookWindowInfo = A_0;
    }
    
    [SpecialName]
    internal void 査(sg_甐 A_0)
    {
        selectionState = A_0;
    }
    
    [SpecialName]
    internal void 査(IWorkbookSet A_0)
    {
        workbookSet = A_0;
    }
    
    [SpecialName]
    internal void 査(sg_瓿 A_0)
    {
        changeScope = A_0;
    }
    
    [SpecialName]
    internal sg_槨 梥()
    {
        // Returning null here lets a caller compare against 梥 without knowing whether an owner was
        // ever set.
        if (!hasOwner)
        {
            return null;
        }
        return owner;
    }

    internal void 査(sg_槨 A_0)
    {
        owner = A_0;
        hasOwner = true;
    }
}
