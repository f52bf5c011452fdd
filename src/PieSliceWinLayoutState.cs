/*
 * Stores layout values as value-type records: a rectangle set as four integers, a start angle, a
 * sweep angle and an integer label position. VecPieSliceWinLayoutState keeps these records in a
 * list. Reset clears the list and sizes its capacity, and Add appends one filled record per call.
 */
using System.Collections.Generic;

internal struct PieSliceWinLayoutState
{
    internal static readonly PieSliceWinLayoutState neEmpty;

    private 헹 _MainPieBounds;

    private float _sweepAngle;
    private float _startAngle;

    private int _labelPosition;

    internal int GetMainPieBoundsX()
    {
        return _MainPieBounds.裷();
    }

    internal int GetMainPieBoundsY()
    {
        return _MainPieBounds.親();
    }

    internal int GetMainPieBoundsWidth()
    {
        return _MainPieBounds.詝();
    }

    internal int GetMainPieBoundsHeight()
    {
        return _MainPieBounds.謐();
    }

    internal int GetLabelPosition()
    {
        return _labelPosition;
    }

    internal float GetStartAngle()
    {
        return _startAngle;
    }

    internal float GetSweepAngle()
    {
        return _sweepAngle;
    }

    /// <summary>
    /// Writes every field, so the value the struct started from has no effect on the result.
    /// </summary>
    internal void Set(int mainPieBoundsX, int mainPieBoundsY, int mainPieBoundsWidth, int mainPieBoundsHeight, float startAngle, float sweepAngle, int labelPosition)
    {
        _MainPieBounds.裷(mainPieBoundsX);
        _MainPieBounds.親(mainPieBoundsY);
        _MainPieBounds.詝(mainPieBoundsWidth);
        _MainPieBounds.謐(mainPieBoundsHeight);

        _startAngle = startAngle;
        _sweepAngle = sweepAngle;

        _labelPosition = labelPosition;
    }

    internal class VecPieSliceWinLayoutState
    {
        private readonly sg_鬡.agv _owner;
        private readonly List<PieSliceWinLayoutState> _pieSliceWinLayoutStates;

        internal void Add(int mainPieBoundsX, int mainPieBoundsY, int mainPieBoundsWidth, int mainPieBoundsHeight, float startAngle, float sweepAngle, int labelPosition)
        {
            // Each record is a copy of neEmpty filled by Set; because Set writes every field,
            // nothing from an earlier value carries over.
            PieSliceWinLayoutState pieSliceWinLayoutState = PieSliceWinLayoutState.neEmpty;
            pieSliceWinLayoutState.Set(mainPieBoundsX, mainPieBoundsY, mainPieBoundsWidth, mainPieBoundsHeight, startAngle, sweepAngle, labelPosition);
            this._pieSliceWinLayoutStates.Add(pieSliceWinLayoutState);
        }

        internal VecPieSliceWinLayoutState(sg_鬡.agv owner)
        {
            this._owner = owner;
            this._pieSliceWinLayoutStates = new List<PieSliceWinLayoutState>();
        }

        internal void Clear()
        {
            this._pieSliceWinLayoutStates.Clear();
        }

        internal void Reset(int capacity)
        {
            this.Clear();
            this._pieSliceWinLayoutStates.Capacity = capacity;
        }
    }
}
